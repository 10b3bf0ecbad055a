/*
 * Models the game data: a JSON table whose packages, levels, time attacks and options each derive
 * from Context<R> and carry a progress record kept as JSON in PlayerPrefs. Root.SetKeys must run
 * before any record is read or saved, since the keys it sets are the PlayerPrefs keys. A record
 * loads on first access, is written only by SaveContext, and is read again after Reload.
 */
using System;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// FlowColors has sixteen entries, so flow indices run 0 to 15.
    /// </summary>
    public static class Const
    {
        // 모든 패키지 상품
        public const string iapAllPackages = "all_packages";

        // 플로우 색, indexed by flow index
        public static readonly Color[] FlowColors =
        {
            new Color(1f, 0f, 0f),
            new Color(0f, 0.55f, 0f),
            new Color(0f, 0f, 1f),
            new Color(0.93f, 0.93f, 0f),
            new Color(1f, 0.5f, 0f),
            new Color(0f, 1f, 1f),
            new Color(1f, 0f, 1f),
            new Color(0.65f, 0.16f, 0.16f),
            new Color(0.5f, 0f, 0.5f),
            new Color(1f, 1f, 1f),
            new Color(0.65f, 0.65f, 0.65f),
            new Color(0f, 1f, 0f),
            new Color(0.74f, 0.71f, 0.42f),
            new Color(0.2f, 0.2f, 0.55f),
            new Color(0f, 0.5f, 0.5f),
            new Color(1f, 0.5f, 0.75f),
        };
    }

    /// <summary>
    /// DataContainer calls this after each load of the table, with an empty postfix or "." plus the
    /// group name.
    /// </summary>
    public interface IData
    {
        // Gives each object its save key for the player group
        void SetKeys(string postfix);
    }

    /// <summary>
    /// An object's progress, saved as JSON in PlayerPrefs under its key
    /// </summary>
    [Serializable]
    public class Context<R> where R : class, new()
    {
        /// <summary>
        /// Not part of the JSON, so it stays null until SetKeys gives it a value.
        /// </summary>
        [NonSerialized]
        public string key;
        /// <summary>
        /// Private and not marked for serialisation, so JsonUtility neither fills nor writes it and
        /// progress never travels in the table; null here means not read yet.
        /// </summary>
        R loaded;

        // Read from the saves on first use, so saves moved before then are found
        public R record
        {
            get
            {
                if (null == loaded)
                {
                    // A missing key gives a fresh R with its field defaults, and nothing is
                    // written until SaveContext runs.
                    loaded = PlayerPrefs.HasKey(key) ? JsonUtility.FromJson<R>(PlayerPrefs.GetString(key)) : new R();
                }
                return loaded;
            }
        }

        public void SaveContext()
        {
            PlayerPrefs.SetString(key, JsonUtility.ToJson(record));
        }

        // Drops what was read, so the next use reads the saves again
        public void Reload()
        {
            // Changes to the old record that were not saved are lost.
            loaded = null;
        }
    }

    [Serializable]
    public class Root : IData
    {
        /// <summary>
        /// SetKeys walks both arrays without null checks, so the table must supply them.
        /// </summary>
        public PackageTables packageTables;
        public Options options = new Options();
        [NonSerialized]
        public Level currentLevel;  // 플레이 중인 레벨, set by the play screen
        [NonSerialized]
        public int totalStars;

        public void SetTotalStars(int count)
        {
            totalStars = count;
        }

        public void SetKeys(string postfix)
        {
            // With postfix ".2", options saves under "options.2", a package named "p" under "p.2"
            // and its level 3 under "p.2.levelTables.levels.3".
            options.key = "options" + postfix;
            foreach (var package in packageTables.packages)
            {
                package.key = package.name + postfix;
                // Packages that share a name would share keys and overwrite each other's saves.
                for (int i = 0; i < package.count; i++)
                {
                    package.levelTables.levels[i].key = package.key + ".levelTables.levels." + i;
                }
            }
            foreach (var trial in packageTables.trialPackages)
            {
                for (int i = 0; i < trial.timeAttack.Length; i++)
                {
                    // The "time_" prefix keeps trial "t" ("time_t.2.timeAttack.0") apart from a
                    // package named "t" ("t.2").
                    trial.timeAttack[i].key = "time_" + trial.name + postfix + ".timeAttack." + i;
                }
            }
        }
    }

    [Serializable]
    public class PackageTables
    {
        public Package[] packages;
        public TrialPackage[] trialPackages;
    }

    [Serializable]
    public class Options : Context<Options.Record>
    {
        [Serializable]
        public class Record
        {
            public bool sfx = true;
            /// <summary>
            /// Defaults to all zero, which HSBColor.ToColor turns into black because every channel
            /// is multiplied by b.
            /// </summary>
            public HSBColor bgColor;    // 플레이 화면 배경색
        }
    }

    [Serializable]
    public class Package : Context<Package.Record>
    {
        public string name;
        public string packageSetId; // 이 패키지가 속한 프리미엄 상품
        public LevelTables levelTables;

        // 레벨 수
        public int count { get { return levelTables.levels.Length; } }

        [Serializable]
        public class Record
        {
            public int countClear;
            public int countPerfect;
            public int scoreCurrent;
            public bool isClear;
            public bool isPerfect;
        }
    }

    [Serializable]
    public class LevelTables
    {
        public Level[] levels;
    }

    [Serializable]
    public class Level : Context<Level.Record>
    {
        public Flow[] flows;

        [Serializable]
        public class Record
        {
            public int best;
            public bool locked;
        }
    }

    // 한 플로우의 두 구멍, by cell index
    [Serializable]
    public class Flow
    {
        public int start;
        public int end;
    }

    [Serializable]
    public class TrialPackage
    {
        public string name;
        public TimeAttack[] timeAttack;
    }

    [Serializable]
    public class TimeAttack : Context<TimeAttack.Record>
    {
        public int time;    // 제한 시간(초)

        [Serializable]
        public class Record
        {
            public int count;
        }
    }
}
