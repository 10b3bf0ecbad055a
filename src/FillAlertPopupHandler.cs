/*
 * Closes the fill alert with a result string: escape and the keep-going button return "KeepGoing",
 * and the hint button returns "Hint".
 */
using UnityEngine;

public class FillAlertPopupHandler : MonoBehaviour, IPopupWnd {




	public void DoDataExchange()
	{



	}



	public void OnEnterPopup(object param)
	{
		



	}

	public void OnLeavePopup()
	{
		

	}



	private void OnEscape()
	{
		Sound.Play("sfx3-btn-next");
        Scene.ClosePopup("FillAlertPopup" , "KeepGoing");
	}

	private void OnClickKeepGoing()
	{
		Sound.Play("sfx3-btn-next");
		Scene.ClosePopup("FillAlertPopup", "KeepGoing");
	}

	private void OnClickHint()
	{
		Sound.Play("sfx3-btn-next");
		Scene.ClosePopup("FillAlertPopup", "Hint");
	}
}
