/*
 * Drives the title bar shown over menu screens, setting its title and store button from the string
 * passed on entry. While the overlay is entered it listens for REQUEST_BLUR and slides its form up
 * or back.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class TopMenuOverlayHandler : MonoBehaviour, IUIOverlay, IHandlerBase {

	public Camera cam;
	public GameObject store;
	public TextMesh title;
	public Transform form;

	public void DoDataExchange(){}
	public void OnEnterUIOveray(object param){
		Messenger<bool>.AddListener("REQUEST_BLUR", OnRequestBlur);
		SetUI(param as string);
	}

	public void OnLeaveUIOveray(){
		Messenger<bool>.RemoveListener("REQUEST_BLUR", OnRequestBlur);
	}

	void OnClick_Form_TopMenu_store(){
		Sound.Play("sfx3-btn-next", 1f, 1.0f);
		Scene.ShowPopup ("StorePopup");
	}

	void OnClick_Form_TopMenu_back(){
		Sound.Play ("sfx3-btn-next", 1f, 1.0f);
		Scene.Back();
	}

	void SetUI(string newTitle){
		if (newTitle != null) {
			title.text = newTitle;
		}
		// About and Achievement hide the store button, and titles containing Packages leave it as
		// it was.
		if (newTitle == "About" || newTitle == "Achievement") {
			store.SetActive (false);
		}
		else if (newTitle != null && newTitle.Contains ("Packages")) {

			// The mode is the text before the first line break: "Branch\nPackages" gives "Branch",
			// and the title becomes "<color=#3559aeff>Branch</color>\nPackages".
			string mode = newTitle.Split ('\n') [0];

			if ( newTitle!= "Packages") {
				title.text = string.Format ("<color={0}>{1}</color>\nPackages", GetColorByMode(mode), mode);
			}
		} else {
			store.SetActive (true);
		}
	}

	void OnRequestBlur(bool enable){

		// Any running tween on the form is killed first so the new slide does not compete with it;
		// the false flag makes the position absolute.
		HOTween.Kill (form);

		if (enable) {
			TweenParms parms = new TweenParms ()
				.Prop ("localPosition", new Vector3 (0, 4, 0), false)
					.Ease (EaseType.EaseInBack, 1f);
		
			HOTween.To (form, 0.2f, parms);
		} else {
			TweenParms parms = new TweenParms ()
				.Prop ("localPosition", new Vector3 (0, 0, 0), false)
					.Ease (EaseType.EaseOutBack, 1f);
		
			HOTween.To (form, 0.2f, parms);
		}
	}

	string GetColorByMode(string mode){

		// Unknown modes fall back to the Classic color.
		string result = "#ed4d60ff";

		if (mode == "Classic") {
			result = "#ed4d60ff";

		} else if (mode == "Branch") {
			result = "#3559aeff";

		} else if (mode == "Jump") {
			result = "#c661dcff";
		}

		return result;
	}
}
