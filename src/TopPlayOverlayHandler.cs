/*
 * Drives the header shown during play, with a level, two counters and a row of progress stars. On
 * entry the scene name picks puzzle labels (Move and Cover, progress stars shown) or time-attack
 * labels (Flows and Clear, timer icon shown), and the palette follows the background's darkness.
 * Refresh reads counts from a dictionary and routes them by the current scene. In puzzle play the
 * fill percentage counts toward its target one step per frame in Update.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TopPlayOverlayHandler : MonoBehaviour, IUIOverlay, IHandlerBase {

	public Camera cam;
	public GameObject back;
	public GameObject store;
	public GameObject progressbar;
	public GameObject timeAttackIcon;
	public tk2dTextMesh level;
	public tk2dTextMesh levelText;

	public tk2dTextMesh moveOrFlowText;
	public tk2dTextMesh coverOrClearText;

	public TextMesh moveOrFlowCount;
	public TextMesh coverOrClearCount;

	public StarEffect[] stars;
	public Transform form;

	public ChangePlaySceneBG bg;

	/// <summary>
	/// Keeps BlinkCoverdText looping; clearing it ends the blink on the next tick.
	/// </summary>
	private bool showingFillAlert;

	/// <summary>
	/// The percentage being shown and the one it is moving toward.
	/// </summary>
	private int fillTarget;
	private int fillCurrent;

	public void DoDataExchange(){}
	public void OnEnterUIOveray(object param){
		Messenger<bool>.AddListener("REQUEST_BLUR", OnRequestBlur);

		if (param.ToString () == "PuzzlePlayScene") {
			// Entering puzzle play shows every star.
			ChangedProgress (stars.Length);
			progressbar.SetActive (true);
			timeAttackIcon.SetActive (false);

			moveOrFlowText.text = "Move";
			moveOrFlowText.Commit ();

			coverOrClearText.text = "Cover";
			coverOrClearText.Commit ();

		} else if (param.ToString () == "TimeAttackPlayScene") {
			progressbar.SetActive (false);
			timeAttackIcon.SetActive (true);

			moveOrFlowText.text = "Flows";
			moveOrFlowText.Commit ();

			coverOrClearText.text = "Clear";
			coverOrClearText.Commit ();
		}

		OnChangeBG ();
	}

	public void OnLeaveUIOveray(){
		Messenger<bool>.RemoveListener("REQUEST_BLUR", OnRequestBlur);
	}

	 /// <summary>
	 /// Shows all stars and snaps the percentage to 0 with no counting.
	 /// </summary>
	 void Reset(){
		ChangedProgress (stars.Length);
		fillTarget = fillCurrent = 0;
		coverOrClearCount.text = string.Format ("{0}<size=25>%</size>", fillCurrent);
	}

	void Refresh(System.Collections.Generic.Dictionary<string, int> dic){

		// A null dictionary leaves the display unchanged.
		if ( dic == null ) { return;}
		if (Scene.CurrentScene ().name == "PuzzlePlayScene") {
			PuzzlePlayRefresh(dic);
		} else if ( Scene.CurrentScene ().name == "TimeAttackPlayScene") {
			TimeAttackPlayRefresh(dic);
		}
	}

	void PuzzlePlayRefresh(System.Collections.Generic.Dictionary<string, int> dic){

		level.text = string.Format( "{0}", dic["level"]);
		level.Commit ();

		// The move count turns red once it passes the flow length, as in 12/10.
		if (dic ["flowLength"] < dic ["moveCount"]) {
			moveOrFlowCount.text = string.Format( "<color=#ff0000ff>{0}</color>/{1}", dic["moveCount"], dic["flowLength"]);
		} else {
			moveOrFlowCount.text = string.Format( "{0}/{1}", dic["moveCount"], dic["flowLength"]);
		}

		ChangeFillRate (dic ["fillrate"]);
	}
	void Update(){
		if (progressbar.activeSelf) {

			// Each frame moves the shown value one step toward the target, so going from 40 to 45
			// takes five frames.
			if (fillTarget != fillCurrent ){
				if (fillCurrent > fillTarget) {
					fillCurrent--;
				} else {
					fillCurrent++;
				}
				coverOrClearCount.text = string.Format("{0}<size=25>%</size>", fillCurrent);
			}


		}
	}

	void SetButtonEnable( bool enable){
		back.GetComponent<Collider>().enabled = enable;
		store.GetComponent<Collider>().enabled = enable;
	}

	void ChangeFillRate(int fillRate){
		fillTarget = fillRate;
	}

	void TimeAttackPlayRefresh(System.Collections.Generic.Dictionary<string, int> dic){

		moveOrFlowCount.text = string.Format( "{0}/{1}", dic["flowCount"], dic["flowLength"]);

		coverOrClearCount.text = string.Format( "{0}", dic["clearCount"]);
	}

	/// <summary>
	/// The first starCount stars are shown and the rest hidden; hiding an active star plays its
	/// falling animation.
	/// </summary>
	void ChangedProgress(int starCount){
		for (int i = 0; i< stars.Length; i++) {
			if (i < starCount) {
				stars [i].Visible = true;
			} else {
				stars [i].Visible = false;
			}
		}
	}

	void ShowNotFilledMark(bool show){

		showingFillAlert = show;
		// Turning the alert off restores the level's color, which follows the background palette.
		Color color = level.color;
		coverOrClearCount.color = show ? Color.red : color;
		// Each call starts a new blink coroutine, which ends with the renderer enabled.
		StartCoroutine (BlinkCoverdText ());
	}

	IEnumerator BlinkCoverdText(){

		while (showingFillAlert) {
			coverOrClearCount.GetComponent<Renderer> ().enabled = !coverOrClearCount.GetComponent<Renderer> ().enabled;
			yield return new WaitForSeconds(0.3f);
		}

		coverOrClearCount.GetComponent<Renderer> ().enabled = true;
	}

	void OnClickStore(){
		Sound.Play("sfx3-btn-next", 1f, 1.0f);
		Scene.ShowPopup ("StorePopup");
	}

	void OnClickBack(){
		// The time-attack scene is told to stop before the scene goes back.
		Scene.SendMessage<TimeAttackPlaySceneHandler> ("StopGame", null);
		Sound.Play ("sfx3-btn-next", 1f, 1.0f);
		Scene.Back();
	}

	void OnRequestBlur(bool enable){
		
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

	void OnChangeBG(){
		bg.Refresh ();

		// Dark backgrounds get white values and light grey labels; light backgrounds get dark navy
		// values and grey labels.
		if (bg.IsDark ()) {
			level.color = Color.white;
			moveOrFlowCount.color = Color.white;
			coverOrClearCount.color = Color.white;
			levelText.color = new Color (170f/255, 176f/255, 178f/255);
			moveOrFlowText.color = new Color (170f/255, 176f/255, 178f/255);
			coverOrClearText.color = new Color (170f/255, 176f/255, 178f/255);

		} else {
			level.color = new Color (1f/255, 30f/255, 50f/255);
			moveOrFlowCount.color = new Color (1f/255, 30f/255, 50f/255);
			coverOrClearCount.color = new Color (1f/255, 30f/255, 50f/255);
			levelText.color = new Color (100f/255, 107f/255, 112f/255);
			moveOrFlowText.color = new Color (100f/255, 107f/255, 112f/255);
			coverOrClearText.color = new Color (100f/255, 107f/255, 112f/255);
		}
	}
}
