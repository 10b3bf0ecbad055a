// Plain stand-ins for the services the start calls: Firebase messaging, AppsFlyer, Playtomic,
// analytics (DWATTHelper, DWATTLight), terms (BMTerms) and staged roll-out (IncrementalUpdate). They
// connect nowhere: each writes what it is given to the console, or keeps it.
using System;
using UnityEngine;

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token;
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

        // The host hands the app a token, as the messaging service would
        public static void ReceiveToken(string token)
        {
            if (TokenReceived != null)
                TokenReceived(null, new TokenReceivedEventArgs { Token = token });
        }
    }
}

public static class AppsFlyer
{
    public static string uninstallToken;

    public static void updateServerUninstallToken(string token) { uninstallToken = token; }
}

public static class Playtomic
{
    public static void Initialize(string gameid, string privatekey, string apiurl)
    {
        Debug.Log("Playtomic " + gameid + " " + apiurl);
    }
}

public static class DWATTHelper
{
    public static string Prefix = string.Empty;

    public static void logEvent(string name, string value) { Debug.Log("DWATT" + Prefix + " " + name + " " + value); }
    public static void logEvent(string name, string value, string value2) { Debug.Log("DWATT" + Prefix + " " + name + " " + value + " " + value2); }
}

public static class DWATTLight
{
    public static void logEvent(string name, object[] values) { Debug.Log("DWATTLight " + name + " " + string.Join(" ", values)); }
}

public static class BMTerms
{
    public static bool IsTermsAgree() { return PlayerPrefs.HasKey("BMTerms"); }
    public static void ShowTerms() { Debug.Log("BMTerms ShowTerms"); }

    // The player agrees in the terms window
    public static void Agree() { PlayerPrefs.SetString("BMTerms", "agree"); }
}

public static class IncrementalUpdate
{
    // Each key rolls once per install: active for that share of installs
    public static bool IsActive(string key, int percent)
    {
        key = "IncrementalUpdate." + key;
        if (!PlayerPrefs.HasKey(key))
            PlayerPrefs.SetString(key, UnityEngine.Random.Range(0, 100).ToString());
        return int.Parse(PlayerPrefs.GetString(key)) < percent;
    }
}
