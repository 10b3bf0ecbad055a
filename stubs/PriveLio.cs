// Stand-in for the maker's platform SDK (PriveLio, BMCommon): platform settings, ads, billing, the
// Wallet, native dialogs and gift plans. It connects nowhere. Ads show when the host says so, as the ad
// network would; billing answers unpaid unless a test sets it; the Wallet is kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace BMCommon
{
    public class Reward
    {
        public string item;
        public int count;
    }

    public class ShopItem
    {
        public string id;
        public string price;
        public Reward[] rewards;
    }
}

namespace PriveLio
{
    public class BMPlatform
    {
        // From the BM_APP_ID setting of the environment
        public string appID = Environment.GetEnvironmentVariable("BM_APP_ID") ?? "flow";
        public bool isFirstRun;
    }

    public static class Context
    {
        public static readonly BMPlatform BMPlatform = new BMPlatform();
        public static readonly Promotion.AdManager AdManager = new Promotion.AdManager();
        public static readonly Store.UncleBill UncleBill = new Store.UncleBill();
    }

    public static class Platform
    {
        // The first run is the one that finds no install mark in the saves
        public static void Init()
        {
            Context.BMPlatform.isFirstRun = !PlayerPrefs.HasKey("BMPlatform.installed");
            PlayerPrefs.SetString("BMPlatform.installed", NativeInterface.GetBundleVersion());
        }
    }

    public class InventoryItem
    {
        public string name;
    }

    // Item counts, kept in PlayerPrefs under "Wallet"
    public static class Wallet
    {
        public static Action<InventoryItem, int> itemChangedCallback;

        static Dictionary<string, int> Items()
        {
            string json = PlayerPrefs.GetString("Wallet");
            return json == string.Empty ? new Dictionary<string, int>() : JsonSerializer.Deserialize<Dictionary<string, int>>(json);
        }

        public static int GetItemCount(string item)
        {
            int count;
            return Items().TryGetValue(item, out count) ? count : 0;
        }

        public static void Gain(string item, int count, string reason) { Change(item, count); }

        public static void Use(string item, int count) { Change(item, -count); }

        static void Change(string item, int count)
        {
            var items = Items();
            int current;
            items.TryGetValue(item, out current);
            items[item] = current + count;
            PlayerPrefs.SetString("Wallet", JsonSerializer.Serialize(items));
            if (itemChangedCallback != null)
                itemChangedCallback(new InventoryItem { name = item }, items[item]);
        }
    }

    public static class NativeInterface
    {
        public static string bundleVersion = "2.0.0";
        // The message of the last alert shown
        public static string lastAlert;

        public static string GetBundleVersion() { return bundleVersion; }

        // The player presses the alert's button at once
        public static void ShowAlert(string title, string message, string button, Action<bool> callback)
        {
            Debug.Log(title + ": " + message);
            lastAlert = message;
            callback(true);
        }
    }

    public static class PromotionPlanner
    {
        public class Item
        {
            public string item;
        }

        public class Plan
        {
            public Item[] items;
            public string text;

            // Gains the rewards of the plan's shop items into the Wallet
            public void DeliverGift()
            {
                foreach (var planItem in items)
                    foreach (var reward in Context.UncleBill.GetShopItemByID(planItem.item).rewards)
                        Wallet.Gain(reward.item, reward.count, "PromotionPlanner");
            }
        }
    }
}

namespace PriveLio.Diagnostics
{
    public static class Debugger
    {
        public static void Log(string text) { Debug.Log(text); }
    }
}

namespace PriveLio.Promotion
{
    public class Banner { }

    public class AdManager
    {
        public enum AdType { Banner, Interstitial }

        public event Action<AdType> OnShown;
        // Impressions since Run
        public int ImpressionCount;
        public bool isRunning;
        float skipUntil;

        public void Run(int zone)
        {
            Debug.Log("AdManager Run " + zone);
            isRunning = true;
            ImpressionCount = 0;
        }

        public void Stop() { isRunning = false; }

        public void SkipInterstitial(float seconds) { skipUntil = Time.time + seconds; }

        // The host shows an ad where the ad network would; false when none may show
        public bool Show(AdType type)
        {
            if (!isRunning || (type == AdType.Interstitial && Time.time < skipUntil))
                return false;
            ImpressionCount++;
            if (OnShown != null)
                OnShown(type);
            return true;
        }
    }
}

namespace PriveLio.Store
{
    public class UncleBill
    {
        // Unpaid unless a test's own call says otherwise
        public static bool IsRich;
        // The shop's catalogue, as the store would serve it
        public readonly List<BMCommon.ShopItem> shopItems = new List<BMCommon.ShopItem>();

        public BMCommon.ShopItem GetShopItemByID(string id) { return shopItems.Find(item => item.id == id); }
    }
}
