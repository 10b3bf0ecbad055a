/*
 * Moves saved progress and purchases from older storage into the current data tables and wallet,
 * once per install. Start runs each step only when its PlayerPrefs marker key is missing and
 * writes the marker afterwards, so a step that has run is skipped on later launches. The record
 * steps read XML files from persistentDataPath, copy values into the package tables held by
 * DataContainer<Root>, and persist each changed entry with SaveContext. The Original-mode step
 * tests the coin marker, which is written later in Start, so on a first launch it runs before the
 * coin conversion sets that marker.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;

public class DataMigration : MonoBehaviour
{
    void Start()
    {
        // All three record migrations share this one marker; if any of them throws, SetString is
        // never reached and the whole group runs again on the next launch.
        if (!PlayerPrefs.HasKey("DataMigrationVersion"))
        {
            var pkgs = DataContainer<Root>.Data.packageTables.packages;
            MigrationSubLevel(pkgs);
            MigrationLevel(pkgs);
            MigrationTimeAttackRecord();

            // Only the key's presence is tested; the value, app ID plus " v" plus bundle version,
            // records which build performed the migration.
            PlayerPrefs.SetString("DataMigrationVersion", PriveLio.Context.BMPlatform.appID + " v" + PriveLio.NativeInterface.GetBundleVersion());
        }

        if (PackageHelper.currentMode == GameMode.Original)
        {
            // On a first launch the coin marker is still absent here because the coin step below
            // sets it, so this branch runs once and later launches take the else branch; moving
            // the coin step above this check would stop MigrationOriginalPackage from running.
            if (!PlayerPrefs.HasKey("DataCoinMigrationVersion"))
            {
                Debug.Log("(+ _+)/ This Version is lower than v2.0");
                MigrationOriginalPackage();

                PlayerPrefs.SetString("OriginalPackageMigrationVersion", PriveLio.Context.BMPlatform.appID + " v" + PriveLio.NativeInterface.GetBundleVersion());
            }
            else
            {
                Debug.Log("(+ _+)/ This Version is higher than v2.0");
            }
        }

        if (!PlayerPrefs.HasKey("DataCoinMigrationVersion"))
        {
            var originalCoin = PriveLio.Wallet.GetItemCount("Coin");
            // A zero balance skips conversion, but the marker is still written below, so the step
            // is not retried.
            if (originalCoin > 0)
            {
                // Every started 300 coins becomes 5 hints: 301 coins gives 301/300.0 = 1.003,
                // rounded up to 2, so 10 hints; exactly 300 gives 1, so 5 hints.
                int hintCount = Mathf.CeilToInt(originalCoin / 300.0f);
                PriveLio.Wallet.Gain("Hint", hintCount * 5, "Migration.Start");
                // Use spends the count it is given, so spending the whole balance clears the coins.
                PriveLio.Wallet.Use("Coin", originalCoin);
            }

            PlayerPrefs.SetString("DataCoinMigrationVersion", PriveLio.Context.BMPlatform.appID + " v" + PriveLio.NativeInterface.GetBundleVersion());
        }

        if (!PlayerPrefs.HasKey("DataPackagesIapMigrationVersion"))
        {
            MigrationPackageIapReward();

            PlayerPrefs.SetString("DataPackagesIapMigrationVersion", PriveLio.Context.BMPlatform.appID + " v" + PriveLio.NativeInterface.GetBundleVersion());
        }

    }

    /// <summary>
    /// Copies best score and lock state from each package's own records file into its level table,
    /// matching by position so record j updates levels[j].
    /// </summary>
    void MigrationSubLevel(Package[] packages)
    {
        for (int i = 0; i < packages.Length; i++)
        {
            var levelTables = packages[i].levelTables;
            // For a package named p1 the path is persistentDataPath followed by //p1_records.xml.
            var path = Application.persistentDataPath + "//" + packages[i].name + "_records.xml";

            // If the first load sets TableRecord.lastException, the file is loaded again with the
            // last flag false and that result is used as is.
            var levelRecords = TableRecord.LoadRecord<LevelRecords>(path, true, true, true);
            if (TableRecord.lastException)
                levelRecords = TableRecord.LoadRecord<LevelRecords>(path, true, true, false);

            for (int j = 0; j < levelRecords.list.Count; j++)
            {
                // Only unlocked records are copied, so locked levels keep their current table
                // values and locked is always written as false.
                if (!levelRecords.list[j].locked)
                {
                    levelTables.levels[j].record.best = levelRecords.list[j].best;
                    levelTables.levels[j].record.locked = levelRecords.list[j].locked;
                    levelTables.levels[j].SaveContext();
                }
            }
        }
    }

    /// <summary>
    /// Copies clear and perfect counts, current score and clear/perfect flags from
    /// package_records.xml into the package whose name matches each record.
    /// </summary>
    void MigrationLevel(Package[] packages)
    {
        var path = Application.persistentDataPath + "//package_records.xml";

        var packageRecords = TableRecord.LoadRecord<PackageRecords>(path, true, true, true);
        if (TableRecord.lastException)
            packageRecords = TableRecord.LoadRecord<PackageRecords>(path, true, true, false);

        PackageRecord pr = null;

        for (int i = 0; i < packageRecords.list.Count; i++)
        {
            pr = packageRecords.list[i];
            // The all_packages record and records with no clears are skipped, so packages never
            // cleared keep their table values.
            if (pr.name == "all_packages" || pr.countClear <= 0) continue;

            // Every package with a matching name is updated, not only the first.
            for (int j = 0; j < packages.Length; j++)
            {
                if (pr.name == packages[j].name)
                {
                    packages[j].record.countClear = pr.countClear;
                    packages[j].record.countPerfect = pr.countPerfect;
                    packages[j].record.scoreCurrent = pr.scoreCurrent;
                    packages[j].record.countClear = pr.countClear;
                    packages[j].record.isClear = pr.clear;
                    packages[j].record.isPerfect = pr.perfect;
                    packages[j].SaveContext();
                }
            }
        }

    }

    /// <summary>
    /// Copies play counts from time_&lt;name&gt;_records.xml for each trial package into its
    /// timeAttack entries by position; entries with a count of zero or less are left unchanged.
    /// </summary>
    void MigrationTimeAttackRecord()
    {
        for (int z = 0, cz = DataContainer<Root>.Data.packageTables.trialPackages.Length; z < cz; z++)
        {
            var path = Application.persistentDataPath + "//time_" + DataContainer<Root>.Data.packageTables.trialPackages[z].name + "_records.xml";

            var timeAttackRecords = TableRecord.LoadRecord<TimeAttackRecords>(path, true, true, true);
            if (TableRecord.lastException)
                timeAttackRecords = TableRecord.LoadRecord<TimeAttackRecords>(path, true, true, false);

            for (int i = 0; i < timeAttackRecords.list.Count; i++)
            {
                if (timeAttackRecords.list[i].count > 0)
                {
                    DataContainer<Root>.Data.packageTables.trialPackages[z].timeAttack[i].record.count = timeAttackRecords.list[i].count;
                    DataContainer<Root>.Data.packageTables.trialPackages[z].timeAttack[i].SaveContext();
                }
            }
        }

    }
    
    //패키지 IAP 보상지급 하는 부분
    void MigrationPackageIapReward()
    {
        //Package AS IS IAP
        Package[] packages = DataContainer<Root>.Data.packageTables.packages;

        //Package TO BE IAP 
        List<string> premiumIaps = new List<string>(PackageHelper.PremiumPackageNames);
        //Premium 제외
        premiumIaps.Remove("original_premium"); 

        foreach (var package in packages)
        {
            // A positive wallet count under a package's name marks that package as bought.
            int itemCount = PriveLio.Wallet.GetItemCount(package.name);
            if (itemCount > 0 && package.name != Data.Const.iapAllPackages)
            {
                // Each bought package grants one item under its packageSetId.
                PriveLio.Wallet.Gain(package.packageSetId, 1, "MigrationPackageIapReward");
            }
            else if (itemCount > 0 && package.name == Data.Const.iapAllPackages)
            {
                // All 패키지 구매 
                foreach (string packageName in premiumIaps)
                {
                    // The all-packages purchase grants one of every premium package name except
                    // original_premium.
                    PriveLio.Wallet.Gain(packageName, 1, "MigrationPackageIapReward");
                }

                // The loop ends here, so packages after the all-packages entry are not checked;
                // those before it have already granted their set items.
                break;
            }
        }
    }

    /// <summary>
    /// Grants one original_premium per package with a positive wallet count, so owning three
    /// packages grants three, and moves saved PlayerPrefs data of _old packages onto their current
    /// keys.
    /// </summary>
    void MigrationOriginalPackage()
    {
        var packages = DataContainer<Root>.Data.packageTables.packages;

        foreach (var package in packages)
        {
            var count = PriveLio.Wallet.GetItemCount(package.name);
            if (count > 0)
            {
                PriveLio.Wallet.Gain("original_premium", 1, "MigrationOriginalPackage");
                Debug.Log("Package Migration");
            }

            if (package.name.Contains("_old"))
            {
                // For a package key such as pkg_old, the data is read from pkg.
                var oldKey = package.key.Replace("_old", string.Empty);

                // Level keys are moved only when the package key itself exists.
                if (PlayerPrefs.HasKey(oldKey))
                {
                    string jsonString = PlayerPrefs.GetString(oldKey);
                    PlayerPrefs.SetString(package.key, jsonString);
                    PlayerPrefs.DeleteKey(oldKey);

                    // Levels 0 to count-1 are moved one by one; a missing level key is skipped.
                    for (int i = 0; i < package.count; i++)
                    {
                        var oldLevelKey = oldKey + ".levelTables.levels." + i;
                        if (PlayerPrefs.HasKey(oldLevelKey))
                        {
                            var levelJson = PlayerPrefs.GetString(oldLevelKey);
                            PlayerPrefs.SetString(package.key + ".levelTables.levels." + i, levelJson);
                            PlayerPrefs.DeleteKey(oldLevelKey);
                        }
                    }
                }
            }
        }
    }
}
