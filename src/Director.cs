/*
 * Starts the app. Awake tags the install once in PlayerPrefs as new or existing, uses that tag to
 * choose the data set and the analytics prefix, initialises the platform, package and stats
 * services, and listens for the Firebase messaging token. Start then asks Korean-language users
 * for terms consent, fixes frame rate, scene and input settings, switches to the intro scene,
 * applies the saved sound option and starts ads for non-paying users. Ad state is kept in public
 * static flags, and the item-change handler stops ads once the player has paid.
 */
using UnityEngine;
using Firebase.Messaging;
using PriveLio.Promotion;

public class Director : MonoBehaviour
{
    public static bool isApplyAd = false;
    //인벤토리상의 광고 제거 구매 여부
    public static bool isVaildRemoveAds = false;

    //배너 광고
    public static Banner banner;
    private static bool sendTokenToAppsFlyer = false;

    //파이어베이스 메세징 정보를 받으면 호출
    private static void OnFIRTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        // Logs the new messaging token, records it as an analytics event and passes it on as the
        // uninstall-tracking token.
        PriveLio.Diagnostics.Debugger.Log("devicetoken:" + token.Token);
        DWATTHelper.logEvent("devicetoken", token.Token );

        AppsFlyer.updateServerUninstallToken( token.Token );
    }

    void Awake()
    {
        UnityEngine.Screen.fullScreen = false;

        // Set a flag here for receiving the registration token.
        FirebaseMessaging.TokenReceived += OnFIRTokenReceived;

        // The DataSet key is written only when absent: a device with no saved options counts as
        // NEW, one with options as OLD, and later launches keep the stored value.
        if( !PlayerPrefs.HasKey( "DataSet" ) )
        {
            if( !PlayerPrefs.HasKey( "options" ) )
            {
                //신규 유저면 "NEW" 기존 유저면 "OLD"
                //최초 한번만 실행됩니다
                PlayerPrefs.SetString( "DataSet", "NEW" );
            }
            else
            {
                PlayerPrefs.SetString( "DataSet", "OLD" );
            }
        }
        PriveLio.Platform.Init();

        // The tag becomes the data container's postfix and, with a leading dot, the analytics
        // prefix, e.g. .NEW.
        DataContainer<Data.Root>.SetPostfix( PlayerPrefs.GetString( "DataSet" ) );
        DWATTHelper.Prefix = "." + PlayerPrefs.GetString( "DataSet" );

        PackageHelper.Init( PriveLio.Context.BMPlatform.appID  );

        string key = "_private";
        string url = "http://playtomic.example:3000/";
        Playtomic.Initialize(PriveLio.Context.BMPlatform.appID, PriveLio.Context.BMPlatform.appID + key, url );
    }

    void Start()
    {
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            //한글일 경우에만 약관동의가 필요하다.
            if (false == BMTerms.IsTermsAgree())
            {
                BMTerms.ShowTerms();
            }
        }

        Application.targetFrameRate = 60;
        isVaildRemoveAds = false;

        isApplyAd = IncrementalUpdate.IsActive("applyAd", 10);

        // NormalLevel 씬의 Transition 기능을 사용하려면 allowOverLap을 true로 하고 
        // 프로젝트별로 SceneChangeTime과 SceneTransitionTime을 적당한 값(초단위)으로 설정
        Scene.allowOverLap = false;  
        Scene.SceneChangeTime = 0.5f;
        Input.multiTouchEnabled = false;
        Scene.EnableAndroidEscapeEvent = true;

        PriveLio.Wallet.itemChangedCallback += OnMsgItemChange;

        //다음 씬으로 넘어간다
        Scene.ChangeTo("IntroScene", null);

        //최초 실행시 사운드를 세팅
        AudioListener.volume = DataContainer<Data.Root>.Data.options.record.sfx ? 1.0f : 0.0f;

        // Ads run only for players who have not paid.
        ShowBanner();

        //최초 실행시에는 3분동안 보여주지 않습니다
        if (PriveLio.Context.BMPlatform.isFirstRun)
        {
            PriveLio.Context.AdManager.SkipInterstitial(180);
        }
        //유료 구매자가 아니고 최초 실행이라면 3분동안 보여주지 않습니다
        if (false == PriveLio.Store.UncleBill.IsRich && PriveLio.Context.BMPlatform.isFirstRun)
        {
            PriveLio.Context.AdManager.SkipInterstitial(180);
        }
        WriteHintDwattLog();

        Handheld.StopActivityIndicator();

        // Records the seconds since startup at the moment Start finishes.
        DWATTLight.logEvent("LoadCompleteTime", new object[]
        {
            Time.realtimeSinceStartup.ToString(),
            "OUT"
        });
    }

    private void ShowBanner()
    {
        if (false == PriveLio.Store.UncleBill.IsRich)
        {
            PriveLio.Context.AdManager.Run(17);
            // Each shown ad then reaches OpenedInterstital, which reads the impression count.
            PriveLio.Context.AdManager.OnShown += OpenedInterstital;
        }
    }

    private void OnMsgItemChange(PriveLio.InventoryItem item, int count)
    {
        // After any inventory change, ads stop once the player counts as a paying user.
        if (true == PriveLio.Store.UncleBill.IsRich)
        {
            PriveLio.Context.AdManager.Stop();
        }
    }

    void OpenedInterstital(AdManager.AdType adType)
    {
        // The flag is set only once, on the first counted impression.
        if (PriveLio.Context.AdManager.ImpressionCount == 1 && isVaildRemoveAds == false)
        {
            isVaildRemoveAds = true;
        }
    }

    void WriteHintDwattLog()
    {
        int hint = PriveLio.Wallet.GetItemCount("Hint");
        DWATTHelper.logEvent("HaveHint", hint.ToString(), string.Empty );
    }

    void OnApplicationQuit()
    {
        // Removes the handler from the static token event when the app quits.
        FirebaseMessaging.TokenReceived -= OnFIRTokenReceived;
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Flushes pending graphics commands before the app is paused.
            GL.Flush();
        }
    }

}
