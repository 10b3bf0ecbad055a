/*
 * Tests popup handlers through Scene.ShowPopup. Each test builds a popup root inactive, wires its
 * display fields and calls Show with a parameter. It then drives the popup with SendMessage clicks
 * or Scene.Escape. The close callback writes into the shared result and closed fields, and the
 * asserts read them after each step. Steps within a test depend on earlier ones, such as the
 * Facebook login state carried from one showing to the next.
 */
using System;
using System.Collections.Generic;
using BMCommon;
using Data;
using Facebook.Unity;
using PriveLio;
using UnityEngine;
using Xunit;

public class PopupTests
{
    /// <summary>
    /// Last value passed to the close callback; Show does not reset it, so Assert.Null at the
    /// log-out step means the popup itself closed with null.
    /// </summary>
    object result;
    /// <summary>
    /// Cleared by Show and set by the callback, so it tells whether the latest showing has closed.
    /// </summary>
    bool closed;
    /// <summary>
    /// Every REQUEST_BLUR value received, in arrival order.
    /// </summary>
    readonly List<bool> blur = new List<bool>();

    // As Director leaves it
    public PopupTests() { Scene.EnableAndroidEscapeEvent = true; }

    // A popup's root as its scene builds it, shut until shown
    static T Popup<T>(string name) where T : Component
    {
        var root = new GameObject(name);
        root.SetActive(false);
        return root.AddComponent<T>();
    }

    static TextMesh Text(Component parent) { return Build.Add<TextMesh>("text", parent.transform); }

    /// <summary>
    /// Every showing goes through here so that closed is cleared before the popup can close.
    /// </summary>
    void Show(string name, object param)
    {
        closed = false;
        Scene.ShowPopup(name, param, r => { result = r; closed = true; });
    }

    /// <summary>
    /// Both handler types run the same flow; dynamic lets their fields be set and read by name
    /// without a shared type.
    /// </summary>
    [Theory]
    [InlineData(typeof(FacebookConnectPopupHandler), "FacebookConnectPopup")]
    [InlineData(typeof(FacebookConnectPopup2Handler), "FacebookConnect2Popup")]
    public void FacebookConnectLogsInSyncsAndLogsOut(Type type, string name)
    {
        Build.NewFolder();
        var root = new GameObject(name);
        root.SetActive(false);
        dynamic popup = root.AddComponent(type);
        popup.message = Text(root.transform);
        popup.title = Text(root.transform);
        popup.buttonText = Text(root.transform);
        popup.closeBtn = new GameObject("close");
        popup.button = Build.Add<BoxCollider>("button").gameObject;
        // Kept in a variable so that exactly this delegate can be removed from the static
        // Messenger at the end.
        Action<bool> onBlur = blur.Add;
        Messenger<bool>.AddListener("REQUEST_BLUR", onBlur);

        // The server holds a package that differs from the local one
        var package = DataContainer<Root>.Data.packageTables.packages[0];
        package.record.countClear = 5;
        package.SaveContext();
        // The synced record keeps countClear 5 while the local copy drops to 1, so the login below
        // must pull the synced value back.
        FacebookSync.SavePackageLevelClearInfo(package);
        package.record.countClear = 1;
        package.SaveContext();
        DataContainer<Root>.Data.SetTotalStars(40);

        // Login step one expects a message containing "flow", a "Connect!" button and a visible
        // close button.
        Show(name, FacebookConnectState.LOGIN_STEP1);
        Assert.Contains("flow", ((TextMesh)popup.message).text);
        Assert.Equal("Connect!", ((TextMesh)popup.buttonText).text);
        Assert.True(((GameObject)popup.closeBtn).activeSelf);
        root.SendMessage("OnClickOK", null);
        Assert.Equal(true, result);
        Assert.True(FB.IsLoggedIn && FacebookSync.IsLogin());
        // After login, total stars go from 40 to 0 and countClear goes from 1 back to 5.
        Assert.Equal(0, DataContainer<Root>.Data.totalStars);
        Assert.Equal(5, package.record.countClear);
        // Blur is turned on and then off during login.
        Assert.Equal(new List<bool> { true, false }, blur);
        // The button collider stays disabled after the click; the next showing re-enables it.
        Assert.False(((GameObject)popup.button).GetComponent<BoxCollider>().enabled);

        Assert.False(Scene.IsLocked);

        // Logged in already: nothing to do
        Show(name, FacebookConnectState.LOGIN_STEP1);
        Assert.True(((GameObject)popup.button).GetComponent<BoxCollider>().enabled);
        root.SendMessage("OnClickOK", null);
        Assert.Equal(false, result);

        Show(name, FacebookConnectState.LOGOUT_STEP1);
        root.SendMessage("OnClickOK", null);
        Assert.Equal(true, result);
        Assert.False(FB.IsLoggedIn || FacebookSync.IsLogin());

        // Reachability is restored right after the click, so only this attempt sees no network and
        // the later steps are unaffected.
        Application.internetReachability = NetworkReachability.NotReachable;
        Show(name, FacebookConnectState.LOGIN_STEP1);
        root.SendMessage("OnClickOK", null);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.Equal("check_network", NativeInterface.lastAlert);
        Assert.Equal(false, result);
        Assert.False(Scene.IsLocked || FB.IsLoggedIn);

        // Log-out step two hides the close button, sets the title to "Log out!" and closes with
        // null on OK.
        Show(name, FacebookConnectState.LOGOUT_STEP2);
        Assert.False(((GameObject)popup.closeBtn).activeSelf);
        Assert.Equal("Log out!", ((TextMesh)popup.title).text);
        root.SendMessage("OnClickOK", null);
        Assert.True(closed);
        Assert.Null(result);

        // Escape and the close button both close with false.
        Show(name, FacebookConnectState.LOGIN_STEP2);
        Scene.Escape();
        Assert.Equal(false, result);
        Show(name, FacebookConnectState.LOGOUT_STEP1);
        root.SendMessage("OnClickClose", null);
        Assert.Equal(false, result);
        // Messenger is static, so without this the listener would keep filling this instance's
        // list.
        Messenger<bool>.RemoveListener("REQUEST_BLUR", onBlur);
    }

    [Fact]
    public void FillAlertAnswersKeepGoingOrHint()
    {
        var popup = Popup<FillAlertPopupHandler>("FillAlertPopup");
        Show("FillAlertPopup", null);
        // Hint answers "Hint"; Escape and KeepGoing both answer "KeepGoing".
        popup.SendMessage("OnClickHint");
        Assert.Equal("Hint", result);
        Show("FillAlertPopup", null);
        Scene.Escape();
        Assert.Equal("KeepGoing", result);
        Show("FillAlertPopup", null);
        popup.SendMessage("OnClickKeepGoing");
        Assert.Equal("KeepGoing", result);
    }

    [Fact]
    public void GiftShowsThePlanAndDeliversIt()
    {
        Build.NewFolder();
        var popup = Popup<GiftPopupHandler>("GiftPopup");
        popup.count = Text(popup);
        popup.price = Text(popup);
        popup.message = Text(popup);
        // The plan names the shop item only by id; the popup shows the item's reward count (5) and
        // price (0.99) together with the plan's text.
        Context.UncleBill.shopItems.Add(new ShopItem { id = "gift", price = "0.99", rewards = new[] { new Reward { item = "Hint", count = 5 } } });
        var plan = new PromotionPlanner.Plan { items = new[] { new PromotionPlanner.Item { item = "gift" } }, text = "A gift" };

        Show("GiftPopup", plan);
        Assert.Equal(new[] { "5", "0.99", "A gift" }, new[] { popup.count.text, popup.price.text, popup.message.text });
        popup.SendMessage("OnClickOK", null);
        Assert.True(closed);
        // OK adds the item's 5 Hints to the wallet.
        Assert.Equal(5, Wallet.GetItemCount("Hint"));

        // A plan with no items closes without any click.
        Show("GiftPopup", new PromotionPlanner.Plan { items = new PromotionPlanner.Item[0] });
        Assert.True(closed);
        Show("GiftPopup", plan);
        Scene.Escape();
        Assert.True(closed);
        // Closing by Escape also deactivates the popup's root.
        Assert.False(popup.gameObject.activeSelf);
    }

    [Fact]
    public void NotificationShowsItsTexts()
    {
        var popup = Popup<NotificationPopupHandler>("NotificationPopup");
        popup.title = Text(popup);
        popup.description = Text(popup);
        Show("NotificationPopup", new[] { "Title", "Text" });
        popup.SendMessage("OnClickClose");
        Assert.True(closed);
        // Showing again with null keeps the texts from the previous parameter.
        Show("NotificationPopup", null);
        Assert.Equal("Title", popup.title.text);
        Assert.Equal("Text", popup.description.text);
        Scene.Escape();
        Assert.True(closed);
    }

    [Fact]
    public void PackageAlertTellsLockedFromUnlocked()
    {
        var popup = Popup<PackageAlertPopupHandler>("PackageAlertPopup");
        var icon = Build.Add<tk2dSprite>("icon", popup.transform);
        var title = Text(popup);
        var message = Build.Add<tk2dTextMesh>("message", popup.transform);
        var set = new Dictionary<string, object> { { "icon", icon }, { "title", title }, { "message", message } };
        // The handler's icon, title and message fields are non-public instance fields, so
        // reflection sets them.
        foreach (var field in set)
            typeof(PackageAlertPopupHandler).GetField(field.Key, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(popup, field.Value);

        // The package name "Jump" is placed in the message; the LOCK and UNLOCK types choose
        // different sprites, titles and wording.
        Show("PackageAlertPopup", new Dictionary<string, object> { { "package", "Jump" }, { "type", PackageAlertPopupHandler.PACKAGE_ALERT_TYPE.LOCK } });
        Assert.Equal(new[] { "icon_package_lock", "Level locked", "Beat Jump to play this pack." }, new[] { icon.spriteName, title.text, message.shownText });
        popup.SendMessage("OnClickOK");
        Assert.True(closed);
        Show("PackageAlertPopup", new Dictionary<string, object> { { "package", "Jump" }, { "type", PackageAlertPopupHandler.PACKAGE_ALERT_TYPE.UNLOCK } });
        Assert.Equal(new[] { "icon_package_unlock", "Congratulation!", "You've unlocked the Jump pack." }, new[] { icon.spriteName, title.text, message.shownText });
        Scene.Escape();
        Assert.True(closed);
    }
}
