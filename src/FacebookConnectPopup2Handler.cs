/*
 * Drives a four-state Facebook connect popup. OnEnterPopup reads the state from its parameter and
 * sets the texts to match. OnClickOK then either closes the popup or starts the login or logout
 * flow for that same stored state. Login chains the read-permission login, FacebookSync.LogIn and
 * RunSync, and RunSync's three sync calls end in a close. The scene lock is taken and released
 * around these asynchronous steps, and the popup is closed by name as "FacebookConnect2Popup".
 */
using UnityEngine;
using PriveLio;
using Data;
using Facebook.Unity;

public class FacebookConnectPopup2Handler : MonoBehaviour, IPopupWnd
{

	public TextMesh message;

	public TextMesh title;

	public TextMesh buttonText;

	public GameObject closeBtn;

	public GameObject button;



	/// <summary>
	/// Set by each OnEnterPopup; it picks both the shown texts and what OnClickOK does.
	/// </summary>
	FacebookConnectState facebookState;



	public void DoDataExchange()
	{



	}



	/// <summary>
	/// The parameter must be a FacebookConnectState; any other type makes the cast throw.
	/// </summary>
	public void OnEnterPopup(object param)
	{
		Messenger<bool>.Broadcast("REQUEST_BLUR", true);

		facebookState = (FacebookConnectState)param;
		// OnClickOK disables this collider, so it is re-enabled on every entry.
		button.GetComponent<BoxCollider>().enabled = true;

		switch (facebookState)
		{
		case FacebookConnectState.LOGIN_STEP1:
			message.text = string.Concat("Would you like to play the same\n", Context.BMPlatform.appID, " game on all\ndevices?");
			title.text = "Facebook Connect";
			buttonText.text = "Connect!";
			// The close button shows only on the two STEP1 states, which ask a question; STEP2
			// states just confirm.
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
        Scene.ClosePopup("FacebookConnect2Popup", false);
	}

	private void OnClickClose(tk2dUIItem item)
	{
		Sound.Play("sfx3-btn-next");
        Scene.ClosePopup("FacebookConnect2Popup", false);
	}

	private void OnClickOK(tk2dUIItem item)
	{
		Sound.Play("sfx3-btn-next");

		// Disabled before acting, so further taps are ignored while the asynchronous login or
		// logout runs and until the next entry.
		button.GetComponent<BoxCollider>().enabled = false;

		switch (facebookState)
		{
		case FacebookConnectState.LOGIN_STEP1:
			LogIn();
			break;

		case FacebookConnectState.LOGIN_STEP2:
            Scene.ClosePopup("FacebookConnect2Popup");
			break;

		case FacebookConnectState.LOGOUT_STEP1:
			LogOut();
			break;

		case FacebookConnectState.LOGOUT_STEP2:
            Scene.ClosePopup("FacebookConnect2Popup");
			break;
		}
	}


	/// <summary>
	/// With no network, shows an alert and closes with false. If already logged in, it closes with
	/// false without syncing.
	/// </summary>
	private void LogIn()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			NativeInterface.ShowAlert("error", "check_network", "ok", delegate(bool close)
			{

			});
            Scene.ClosePopup("FacebookConnect2Popup", false);
			return;
		}

		if (!FB.IsLoggedIn)
		{
			if (Scene.IsLocked == false)
			{
				// The lock is taken only if none is held, and the login callback releases it
				// before the sync lock is taken.
				Scene.Lock("Loading");
			}

			FB.LogInWithReadPermissions(new System.Collections.Generic.List<string>() { "public_profile", "email", "user_friends" }, delegate(Facebook.Unity.ILoginResult result)
			{
				if (Scene.IsLocked == true)
				{
					Scene.Unlock();
				}
				// RunSync is reached whatever success value FacebookSync.LogIn reports, and
				// RunSync itself re-checks IsLogin.
				FacebookSync.LogIn(delegate(bool success)
				{
					RunSync();
				});

				
			});
		}
		else
		{
            Scene.ClosePopup("FacebookConnect2Popup", false);
		}

	}

	/// <summary>
	/// Pulls package, trial-package and purchase data, saving each when its callback reports a
	/// sync.
	/// </summary>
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
				// A changed package resets the total star count to 0 before the package info is
				// saved.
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

			// Unlocking and closing with true happen only in this purchased-info callback.
			FacebookSync.SyncPurchasedInfo(delegate (bool sync)
			{
				if (sync)
				{
					FacebookSync.SavePurchasedInfo();
				}
                Scene.Unlock();
                Scene.ClosePopup("FacebookConnect2Popup", true);
			});
		}
		else
		{
            Scene.ClosePopup("FacebookConnect2Popup", false);
		}
	}

	/// <summary>
	/// Logs out of both the SDK and FacebookSync, then closes with true; with no network it closes
	/// with false instead.
	/// </summary>
	private void LogOut()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			NativeInterface.ShowAlert("error", "check_network", "ok", delegate(bool close)
			{

			});
            Scene.ClosePopup("FacebookConnect2Popup", false);
			return;
		}

		FB.LogOut();
		FacebookSync.Logout();
        Scene.ClosePopup("FacebookConnect2Popup", true);
	}

}
