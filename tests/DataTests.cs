/*
 * Runs the game's start-up and save migration on fresh data folders and checks the saved keys,
 * wallet counts and side effects that follow. Start joins Director and DataMigration on one object
 * and runs a single frame, after which these tests find the start-up work done. Old saves are
 * written before Start, as XML files through TableRecord and as PlayerPrefs strings, and
 * afterwards read back as PlayerPrefs keys of the NEW group. The console output captured by
 * Build.NewFolder is searched for log lines that mark steps such as showing terms.
 */
using System.Collections.Generic;
using System.IO;
using Data;
using Firebase.Messaging;
using PriveLio;
using PriveLio.Promotion;
using UnityEngine;
using Xunit;

public class DataTests
{
    // The first scene's object, as the program joins it, run for its first frame
    static GameObject Start()
    {
        var go = new GameObject("Director");
        go.AddComponent<Director>();
        go.AddComponent<DataMigration>();
        Build.Frames(1);
        return go;
    }

    static string File(string name) { return Application.persistentDataPath + "//" + name; }

    [Fact]
    public void StartSetsUpANewPlayer()
    {
        var log = Build.NewFolder();
        Start();

        // A player with no saves is put in the NEW group, which shows in the prefix and in the
        // data keys.
        Assert.Equal("NEW", PlayerPrefs.GetString("DataSet"));
        Assert.Equal(".NEW", DWATTHelper.Prefix);
        Assert.Equal("options.NEW", DataContainer<Root>.Data.options.key);
        Assert.Equal(GameMode.Original, PackageHelper.currentMode);
        Assert.Contains("Playtomic flow", log.ToString());
        Assert.Contains("HaveHint 0", log.ToString());
        Assert.DoesNotContain("ShowTerms", log.ToString());
        Assert.Equal(60, Application.targetFrameRate);
        Assert.True(Scene.EnableAndroidEscapeEvent);
        Assert.Equal("IntroScene", Scene.CurrentScene().name);
        Assert.Equal(1f, AudioListener.volume);

        // Ads run, with no interstitial in the first 180 s; the first one offers to remove ads
        Assert.True(Context.AdManager.isRunning);
        // No interstitial is allowed before 180 s. One 181 s frame allows it and also makes the
        // remove-ads offer valid.
        Assert.False(Context.AdManager.Show(AdManager.AdType.Interstitial));
        Assert.False(Director.isVaildRemoveAds);
        Build.Frames(1, 181f);
        Assert.True(Context.AdManager.Show(AdManager.AdType.Interstitial));
        Assert.True(Director.isVaildRemoveAds);

        // A push token is handed to uninstall tracking and logged. After a pause and quit, a new
        // token is ignored.
        FirebaseMessaging.ReceiveToken("token1");
        Assert.Equal("token1", AppsFlyer.uninstallToken);
        Assert.Contains("devicetoken:token1", log.ToString());
        Host.Pause(true);
        Host.Quit();
        FirebaseMessaging.ReceiveToken("token2");
        Assert.Equal("token1", AppsFlyer.uninstallToken);
    }

    [Fact]
    public void StartKeepsAnOldPlayersGroupAndOptions()
    {
        var log = Build.NewFolder();
        // An options.OLD key puts the player in the OLD group. Its sfx false mutes audio, and a
        // Korean system language logs ShowTerms.
        PlayerPrefs.SetString("options", "{}");
        PlayerPrefs.SetString("options.OLD", "{\"sfx\":false}");
        Application.systemLanguage = SystemLanguage.Korean;
        Start();
        Application.systemLanguage = SystemLanguage.English;

        Assert.Equal("OLD", PlayerPrefs.GetString("DataSet"));
        Assert.Equal(0f, AudioListener.volume);
        Assert.Contains("ShowTerms", log.ToString());

        // An item change stops the ads only for a paying player
        Wallet.Gain("Hint", 1, "test");
        Assert.True(Context.AdManager.isRunning);
        UncleBill(true);
        Wallet.Gain("Hint", 1, "test");
        UncleBill(false);
        Assert.False(Context.AdManager.isRunning);

        // Agreed terms don't show again, and the group is never changed
        BMTerms.Agree();
        // The plain options key is removed before the second start, yet the group stays OLD.
        PlayerPrefs.DeleteKey("options");
        log.GetStringBuilder().Clear();
        Application.systemLanguage = SystemLanguage.Korean;
        Start();
        Application.systemLanguage = SystemLanguage.English;
        Assert.DoesNotContain("ShowTerms", log.ToString());
        Assert.Equal("OLD", PlayerPrefs.GetString("DataSet"));
        Host.Quit();
    }

    /// <summary>
    /// Sets whether the store counts the player as paying.
    /// </summary>
    static void UncleBill(bool rich) { PriveLio.Store.UncleBill.IsRich = rich; }

    [Fact]
    public void MigrationMovesTheOldSavesOnce()
    {
        Build.NewFolder();
        // Old XML saves: level 1 is locked, and the package list includes an all_packages entry.
        var levels = new LevelRecords();
        levels.list.Add(new LevelRecord { best = 5 });
        levels.list.Add(new LevelRecord { best = 7, locked = true });
        TableRecord.SaveRecord(File("classic_records.xml"), levels, true, true, false);
        var packages = new PackageRecords();
        packages.list.Add(new PackageRecord { name = "classic", countClear = 2, countPerfect = 1, scoreCurrent = 30, clear = true });
        packages.list.Add(new PackageRecord { name = "all_packages", countClear = 3 });
        TableRecord.SaveRecord(File("package_records.xml"), packages, true, true, false);
        var times = new TimeAttackRecords();
        times.list.Add(new TimeAttackRecord { count = 3 });
        TableRecord.SaveRecord(File("time_trial_records.xml"), times, true, true, false);
        // Old PlayerPrefs data under the jump keys is expected in package 1 afterwards, with the
        // keys themselves deleted.
        PlayerPrefs.SetString("jump.NEW", "{\"countClear\":4}");
        PlayerPrefs.SetString("jump.NEW.levelTables.levels.1", "{\"best\":9}");
        Wallet.Gain("Coin", 301, "test");
        Wallet.Gain("classic", 1, "test");
        Wallet.Gain(Const.iapAllPackages, 1, "test");
        Start();

        // Level 0 is saved as JSON, while the locked level 1 gets no key. all_packages gets no
        // key, and the one time attack record makes one key.
        Assert.Equal("{\"best\":5,\"locked\":false}", PlayerPrefs.GetString("classic.NEW.levelTables.levels.0"));
        Assert.False(PlayerPrefs.HasKey("classic.NEW.levelTables.levels.1"));
        Assert.Contains("\"countClear\":2,\"countPerfect\":1,\"scoreCurrent\":30,\"isClear\":true", PlayerPrefs.GetString("classic.NEW"));
        Assert.False(PlayerPrefs.HasKey("all_packages.NEW"));
        Assert.Equal("{\"count\":3}", PlayerPrefs.GetString("time_trial.NEW.timeAttack.0"));
        Assert.False(PlayerPrefs.HasKey("time_trial.NEW.timeAttack.1"));
        Assert.Equal(4, DataContainer<Root>.Data.packageTables.packages[1].record.countClear);
        Assert.Equal(9, DataContainer<Root>.Data.packageTables.packages[1].levelTables.levels[1].record.best);
        Assert.False(PlayerPrefs.HasKey("jump.NEW"));
        Assert.False(PlayerPrefs.HasKey("jump.NEW.levelTables.levels.1"));

        // 301 coins make 10 hints; owned packages grant their sets, all packages grants every set
        // but original_premium
        var wallet = new Dictionary<string, int> { { "Coin", 0 }, { "Hint", 10 }, { "original_premium", 2 }, { "classic_premium", 2 }, { "jump_premium", 1 } };
        foreach (var item in wallet)
            Assert.Equal(item.Value, Wallet.GetItemCount(item.Key));
        Assert.Equal("flow v2.0.0", PlayerPrefs.GetString("DataPackagesIapMigrationVersion"));

        // A second Start with 301 more coins changes no counts, so the move runs only once.
        Wallet.Gain("Coin", 301, "test");
        Start();
        Assert.Equal(10, Wallet.GetItemCount("Hint"));
        Assert.Equal(2, Wallet.GetItemCount("classic_premium"));
        Host.Quit();
    }

    [Fact]
    public void MigrationWithoutOldFilesMovesNothing()
    {
        Build.NewFolder();
        // With another package set and no old files, nothing is saved and no migration version is
        // written. The owned classic still grants one classic_premium.
        PackageHelper.Init("other");
        Wallet.Gain("classic", 1, "test");
        new GameObject("Migration").AddComponent<DataMigration>();
        Build.Frames(1);

        Assert.False(PlayerPrefs.HasKey("classic.NEW"));
        Assert.False(PlayerPrefs.HasKey("OriginalPackageMigrationVersion"));
        Assert.Equal(0, Wallet.GetItemCount("original_premium"));
        Assert.Equal(1, Wallet.GetItemCount("classic_premium"));
    }

    [Fact]
    public void TimeAttackRecordsAreSavedAndLoaded()
    {
        var log = Build.NewFolder();
        var container = new TimeAttackContainer();
        // A new table holds three records of count 0, and a saved change of 4 is read by a fresh
        // container.
        container.Load("time_trial");
        Assert.Equal(new[] { 0, 0, 0 }, container.records.list.ConvertAll(r => r.count));
        container.records.list[1].count = 4;
        container.Save();

        var fresh = new TimeAttackContainer();
        fresh.Load("time_trial");
        Assert.Equal(4, fresh.records.list[1].count);
        // A second Load on the same container keeps the in-memory 9. Reset then sets all three
        // counts to zero, and dump logs each table and record.
        fresh.records.list[0].count = 9;
        fresh.Load("time_trial");
        Assert.Equal(9, fresh.records.list[0].count);
        fresh.Reset();
        Assert.Equal(new[] { 0, 0, 0 }, fresh.records.list.ConvertAll(r => r.count));
        fresh.dump();
        Assert.Contains("table 2: time 90", log.ToString());
        Assert.Contains("record 1: count 0", log.ToString());
    }

    [Fact]
    public void TimeAttackReadsAnOlderPlainFileToTheTable()
    {
        Build.NewFolder();
        var old = new TimeAttackRecords();
        for (int i = 1; i <= 5; i++)
            old.list.Add(new TimeAttackRecord { count = i });
        // An older file with five records loads as only its first three.
        TableRecord.SaveRecord(File("time_trial_records.xml"), old, true, true, false);

        var container = new TimeAttackContainer();
        container.Load("time_trial");
        Assert.Equal(new[] { 1, 2, 3 }, container.records.list.ConvertAll(r => r.count));
    }
}
