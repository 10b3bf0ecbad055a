/*
 * Runs the same four-state Facebook connect popup as its counterpart, but closes itself under the
 * name "FacebookConnectPopup". The state passed to OnEnterPopup sets the texts and later picks
 * OnClickOK's action. Login goes through the read-permission login, then FacebookSync.LogIn, then
 * RunSync. Logout signs out of both layers. Closes with false follow cancelling or failure, and
 * closes with true follow a finished sync or logout.
 */
using UnityEngine;
using PriveLio;
using Data;
using Facebook.Unity;

public class FacebookConnectPopupHandler : MonoBehaviour, IPopupWnd
{

	public TextMesh message;

	public TextMesh title;

	public TextMesh buttonText;

	public GameObject closeBtn;

	public GameObject button;



	/// <summary>
	/// Written on entry and read by OnClickOK, so a click always acts on the state the popup was
	/// opened with.
	/// </summary>
	FacebookConnectState facebookState;



	public void DoDataExchange()
	{



	}



	public void OnEnterPopup(object param)
	{
		Messenger<bool>.Broadcast("REQUEST_BLUR", true);

		facebookState = (FacebookConnectState)param;
		// Re-enabled here because OnClickOK turns it off after each press.
		button.GetComponent<BoxCollider>().enabled = true;

		switch (facebookState)
		{
		case FacebookConnectState.LOGIN_STEP1:
			// STEP1 states ask for confirmation and show the close button; STEP2 states only
			// acknowledge and hide it.
			message.text = string.Concat("Would you like to play the same\n", Context.BMPlatform.appID, " game on all\ndevices?");
			title.text = "Facebook Connect";
			buttonText.text = "Connect!";
			closeBtn.SetActive(true);
			break;

		case FacebookConnectState.LOGIN_STEP2:
			message.text = "Successfully connected to Facebook!\nAll game progress is now\nsynchronized with your account.";
			title.text = "Success!";
			buttonText.text = "OK";
			closeBtn.SetActive(false);
			break;

		case FacebookConnectState.LOGOUT_STEP1:
			message.text = "If you Facebook log out will \nno longer be synchronized.\nDo you want to log out?";
			title.text = "Facebook Log out";
			buttonText.text = "Log out";
			closeBtn.SetActive(true);
			break;

		case FacebookConnectState.LOGOUT_STEP2:
			message.text = string.Concat("Your ", Context.BMPlatform.appID, " game\nprogress will still be synced if you\nconnect to Facebook again.");
			title.text = "Log out!";
			buttonText.text = "OK";
			closeBtn.SetActive(false);
			break;
		}
	}

	public void OnLeavePopup()
	{
		Messenger<bool>.Broadcast("REQUEST_BLUR", false);

	}



	private void OnEscape()
	{
		Sound.Play("sfx3-btn-next");
        Scene.ClosePopup("FacebookConnectPopup", false);
	}

	private void OnClickClose(tk2dUIItem item)
	{
		Sound.Play("sfx3-btn-next");
        Scene.ClosePopup("FacebookConnectPopup", false);
	}

	private void OnClickOK(tk2dUIItem item)
	{
		Sound.Play("sfx3-btn-next");

		// Blocks repeat presses until the popup is entered again, since login and sync finish
		// asynchronously.
		button.GetComponent<BoxCollider>().enabled = false;

		switch (facebookState)
		{
		case FacebookConnectState.LOGIN_STEP1:
			LogIn();
			break;

		case FacebookConnectState.LOGIN_STEP2:
            Scene.ClosePopup("FacebookConnectPopup");
			break;

		case FacebookConnectState.LOGOUT_STEP1:
			LogOut();
			break;

		case FacebookConnectState.LOGOUT_STEP2:
            Scene.ClosePopup("FacebookConnectPopup");
			break;
		}
	}


	/// <summary>
	/// An unreachable network ends with an alert and a close with false. A user who is already
	/// logged in closes with false and no sync.
	/// </summary>
	private void LogIn()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			NativeInterface.ShowAlert("error", "check_network", "ok", delegate(bool close)
			{

			});
            Scene.ClosePopup("FacebookConnectPopup",false);
			return;
		}

		if (!FB.IsLoggedIn)
		{
			if (Scene.IsLocked == false)
			{
				// Locks only when unlocked; the login callback unlocks again before RunSync may
				// lock anew.
				Scene.Lock("Loading");
			}

			FB.LogInWithReadPermissions(new System.Collections.Generic.List<string>() { "public_profile", "email", "user_friends" }, delegate(Facebook.Unity.ILoginResult result)
			{
				if (Scene.IsLocked == true)
				{
					Scene.Unlock();
				}
				// RunSync runs for either success value; it decides by FacebookSync.IsLogin.
				FacebookSync.LogIn(delegate(bool success)
				{
					RunSync();
				});

				
			});
		}
		else
		{
            Scene.ClosePopup("FacebookConnectPopup",false);
		}

	}

	private void RunSync()
	{
		if (FacebookSync.IsLogin())
		{
			if (Scene.IsLocked == false)
			{
				Scene.Lock("Loading");
			}

			FacebookSync.SyncAllPackageLevelClearInfo(delegate (SYNC_MESSAGE sync, Data.Package package, bool isFinish)
			{
				// SUCCESS_CHANGED zeroes the total stars before saving; SUCCESS_NOTCHANGED only
				// saves; other messages save nothing.
				if (sync == SYNC_MESSAGE.SUCCESS_CHANGED)
				{
					DataContainer<Data.Root>.Data.SetTotalStars(0);
					FacebookSync.SavePackageLevelClearInfo(package);

				}
				else if (sync == SYNC_MESSAGE.SUCCESS_NOTCHANGED)
				{
					FacebookSync.SavePackageLevelClearInfo(package);
				}
			});

			FacebookSync.SyncAllTrialPackageClearInfo(delegate (bool sync)
			{
				if (sync)
				{
					FacebookSync.SaveAllTrialPackageClearInfo();
				}
			});

			// This callback is the only place that unlocks the scene and closes the popup with
			// true.
			FacebookSync.SyncPurchasedInfo(delegate (bool sync)
			{
				if (sync)
				{
					FacebookSync.SavePurchasedInfo();
				}
                Scene.Unlock();
                Scene.ClosePopup("FacebookConnectPopup", true);
			});
		}
		else
		{
            Scene.ClosePopup("FacebookConnectPopup", false);
		}
	}

	/// <summary>
	/// Same network check as LogIn. Otherwise both logout calls run and the popup closes with true.
	/// </summary>
	private void LogOut()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			NativeInterface.ShowAlert("error", "check_network", "ok", delegate(bool close)
			{

			});
            Scene.ClosePopup("FacebookConnectPopup", false);
			return;
		}

		FB.LogOut();
		FacebookSync.Logout();
        Scene.ClosePopup("FacebookConnectPopup", true);
	}

}
