// Stand-in for the account sync service. Its "server" is a file of its own in the persistent data
// folder, holding saved progress under its PlayerPrefs keys: Save... writes the local progress there,
// Sync... brings what it holds back into the local data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Facebook.Unity;
using UnityEngine;

public enum SYNC_MESSAGE { SUCCESS_CHANGED, SUCCESS_NOTCHANGED }

public static class FacebookSync
{
    static bool login;

    static string ServerFile { get { return Path.Combine(Application.persistentDataPath, "FacebookSync.json"); } }

    static Dictionary<string, string> Server()
    {
        return File.Exists(ServerFile) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(ServerFile)) : new Dictionary<string, string>();
    }

    // Takes the server's value of a key, and tells whether that changed it
    static bool Pull<R>(Dictionary<string, string> server, Data.Context<R> context) where R : class, new()
    {
        string value;
        if (!server.TryGetValue(context.key, out value) || value == PlayerPrefs.GetString(context.key))
            return false;
        PlayerPrefs.SetString(context.key, value);
        context.Reload();
        return true;
    }

    static void Push(IEnumerable<string> keys)
    {
        var server = Server();
        foreach (var key in keys)
            if (PlayerPrefs.HasKey(key))
                server[key] = PlayerPrefs.GetString(key);
        File.WriteAllText(ServerFile, JsonSerializer.Serialize(server));
    }

    static Data.Root Root { get { return DataContainer<Data.Root>.Data; } }

    public static void LogIn(Action<bool> callback)
    {
        login = FB.IsLoggedIn;
        callback(login);
    }

    public static bool IsLogin() { return login; }
    public static void Logout() { login = false; }

    public static void SyncAllPackageLevelClearInfo(Action<SYNC_MESSAGE, Data.Package, bool> callback)
    {
        var server = Server();
        var packages = Root.packageTables.packages;
        for (int i = 0; i < packages.Length; i++)
        {
            bool changed = Pull(server, packages[i]);
            foreach (var level in packages[i].levelTables.levels)
                changed |= Pull(server, level);
            callback(changed ? SYNC_MESSAGE.SUCCESS_CHANGED : SYNC_MESSAGE.SUCCESS_NOTCHANGED, packages[i], i == packages.Length - 1);
        }
    }

    public static void SavePackageLevelClearInfo(Data.Package package)
    {
        var keys = new List<string> { package.key };
        foreach (var level in package.levelTables.levels)
            keys.Add(level.key);
        Push(keys);
    }

    public static void SyncAllTrialPackageClearInfo(Action<bool> callback)
    {
        var server = Server();
        foreach (var trial in Root.packageTables.trialPackages)
            foreach (var timeAttack in trial.timeAttack)
                Pull(server, timeAttack);
        callback(true);
    }

    public static void SaveAllTrialPackageClearInfo()
    {
        var keys = new List<string>();
        foreach (var trial in Root.packageTables.trialPackages)
            foreach (var timeAttack in trial.timeAttack)
                keys.Add(timeAttack.key);
        Push(keys);
    }

    // Purchases are the Wallet's items
    public static void SyncPurchasedInfo(Action<bool> callback)
    {
        string value;
        if (Server().TryGetValue("Wallet", out value))
            PlayerPrefs.SetString("Wallet", value);
        callback(true);
    }

    public static void SavePurchasedInfo() { Push(new[] { "Wallet" }); }
}
