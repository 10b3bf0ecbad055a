/*
 * Checks the game's top bars, the background colour picker and the camera's resolution override by
 * building their objects by hand and driving them. Each test fills a handler's fields with child
 * objects from Child. It then calls the handler directly or through SendMessage, and steps frames
 * with Build.Frames so tweens, blinks and coroutines can run. Scene, Messenger and the saved data
 * in DataContainer are global, so the order of steps matters: later calls read the scene change or
 * saved colour that an earlier step set. The camera test puts the screen back to portrait because
 * engine state lasts for the whole run.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;
using Xunit;

public class BarTests
{
    /// <summary>
    /// Adds a child object named after the component type under parent and returns the new
    /// component.
    /// </summary>
    static T Child<T>(Component parent) where T : Component { return Build.Add<T>(typeof(T).Name, parent.transform); }

    /// <summary>
    /// Writes the play background colour straight into the saved options record, so anything that
    /// reads bgColor afterwards sees it.
    /// </summary>
    static void Background(HSBColor color)
    {
        DataContainer<Root>.Data.options.record.bgColor = color;
    }

    [Fact]
    public void TopMenuBarFollowsTheTitleAndTheBlur()
    {
        // A fresh data folder in the NEW group, so no saves from another test leak in.
        Build.NewFolder();
        var bar = Build.Add<TopMenuOverlayHandler>("TopMenu");
        bar.store = new GameObject("store");
        bar.title = Child<TextMesh>(bar);
        bar.form = Child<Transform>(bar);

        // The store button follows the overlay name: hidden for About, shown again for null and
        // for Settings.
        bar.OnEnterUIOveray("About");
        Assert.False(bar.store.activeSelf);
        bar.OnEnterUIOveray(null);
        Assert.True(bar.store.activeSelf);
        bar.OnEnterUIOveray("Settings");
        Assert.True(bar.store.activeSelf);
        Assert.Equal("Settings", bar.title.text);
        // For a two-line title the test expects only the first line wrapped in a colour tag, and a
        // different tag for each package; the second line stays plain.
        bar.OnEnterUIOveray("Jump\nPackages");
        Assert.Equal("<color=#c661dcff>Jump</color>\nPackages", bar.title.text);
        bar.OnEnterUIOveray("Branch\nPackages");
        Assert.Equal("<color=#3559aeff>Branch</color>\nPackages", bar.title.text);

        // Twelve frames of 0.02 s, 0.24 s in all, move the form to (0, 4, 0) on a blur request and
        // back to zero when blur is turned off.
        Messenger<bool>.Broadcast("REQUEST_BLUR", true);
        Build.Frames(12);
        Assert.Equal(new Vector3(0, 4, 0), bar.form.localPosition);
        Messenger<bool>.Broadcast("REQUEST_BLUR", false);
        Build.Frames(12);
        Assert.Equal(Vector3.zero, bar.form.localPosition);
        // After five leaves, the test expects a blur request to leave the form at zero.
        for (int i = 0; i < 5; i++)
            bar.OnLeaveUIOveray();
        Messenger<bool>.Broadcast("REQUEST_BLUR", true);
        Build.Frames(12);
        Assert.Equal(Vector3.zero, bar.form.localPosition);

        // The store press finds its popup by the name StorePopup; the popup is made inactive here
        // and must be active after the press.
        var store = new GameObject("StorePopup");
        store.SetActive(false);
        bar.SendMessage("OnClick_Form_TopMenu_store");
        Assert.True(store.activeSelf);
        // The scenes go Menu, then Package, so the back press has a scene to return to, and
        // MenuScene is expected.
        Scene.ClosePopup("StorePopup");
        Scene.ChangeTo("MenuScene", null);
        Scene.ChangeTo("PackageScene", null);
        bar.SendMessage("OnClick_Form_TopMenu_back");
        Assert.Equal("MenuScene", Scene.CurrentScene().name);
    }

    [Fact]
    public void TopPlayBarShowsThePlay()
    {
        Build.NewFolder();
        var bar = Build.Add<TopPlayOverlayHandler>("TopPlay");
        bar.back = Child<BoxCollider>(bar).gameObject;
        bar.store = Child<BoxCollider>(bar).gameObject;
        bar.progressbar = new GameObject("progressbar");
        bar.timeAttackIcon = new GameObject("timeAttackIcon");
        bar.level = Child<tk2dTextMesh>(bar);
        bar.levelText = Child<tk2dTextMesh>(bar);
        bar.moveOrFlowText = Child<tk2dTextMesh>(bar);
        bar.coverOrClearText = Child<tk2dTextMesh>(bar);
        bar.moveOrFlowCount = Child<TextMesh>(bar);
        bar.coverOrClearCount = Child<TextMesh>(bar);
        bar.form = Child<Transform>(bar);
        bar.bg = Child<ChangePlaySceneBG>(bar);
        bar.bg.bg = Child<tk2dSprite>(bar);
        // Three stars, index 0 to 2. Each one is built inactive and activated only after its star
        // and backround are set, so anything StarEffect does on activation finds them filled.
        bar.stars = new StarEffect[3];
        for (int i = 0; i < 3; i++)
        {
            var star = new GameObject("star");
            star.SetActive(false);
            bar.stars[i] = star.AddComponent<StarEffect>();
            bar.stars[i].star = Child<tk2dSprite>(bar.stars[i]).gameObject;
            bar.stars[i].backround = Child<tk2dSprite>(bar.stars[i]).gameObject;
            star.SetActive(true);
        }

        // Puzzle play mode: the progress bar and every star show, the time attack icon hides, and
        // the labels read Move and Cover once committed.
        Scene.ChangeTo("PuzzlePlayScene", null);
        bar.OnEnterUIOveray("PuzzlePlayScene");
        Assert.True(bar.progressbar.activeSelf && bar.stars[2].Visible);
        Assert.False(bar.timeAttackIcon.activeSelf);
        Assert.Equal("Move", bar.moveOrFlowText.shownText);
        Assert.Equal("Cover", bar.coverOrClearText.shownText);
        Assert.Equal(Color.white, bar.level.color);

        // The level text shows only after its mesh is committed. A move count of 12 over a flow
        // length of 10 is written in red.
        bar.SendMessage("Refresh", new Dictionary<string, int> { { "level", 3 }, { "flowLength", 10 }, { "moveCount", 12 }, { "fillrate", 5 } });
        Assert.Equal("3", bar.level.shownText);
        Assert.Equal("<color=#ff0000ff>12</color>/10", bar.moveOrFlowCount.text);
        // The cover count doesn't jump to the fill rate of 5: it reads 2 after two 0.02 s frames
        // and reaches 5 after five more.
        Build.Frames(2);
        Assert.Equal("2<size=25>%</size>", bar.coverOrClearCount.text);
        Build.Frames(5);
        Assert.Equal("5<size=25>%</size>", bar.coverOrClearCount.text);
        // Reset sets the shown cover count back to 0 at once, without waiting for frames.
        bar.SendMessage("Reset");
        Assert.Equal("0<size=25>%</size>", bar.coverOrClearCount.text);

        // A lost star falls 2 units and fades out in 0.7 s, then hides
        bar.SendMessage("ChangedProgress", 1);
        // Five 0.1 s frames make 0.5 s, so star 1 is still visible. Three more make 0.8 s, past
        // the 0.7 s fade, so stars 1 and 2 hide, star 0 stays, and star 1's sprite is back at its
        // start.
        Build.Frames(5, 0.1f);
        Assert.True(bar.stars[1].Visible);
        Assert.Equal(-2f, bar.stars[1].star.transform.localPosition.y, 4);
        Assert.Equal(Color.clear, bar.stars[1].star.GetComponent<tk2dSprite>().color);
        Build.Frames(3, 0.1f);
        Assert.False(bar.stars[1].Visible || bar.stars[2].Visible);
        Assert.True(bar.stars[0].Visible);
        Assert.Equal(Vector3.zero, bar.stars[1].star.transform.localPosition);
        // Shown again while it falls, a star still falls when hidden later
        var falling = bar.stars[2];
        // Shown and hidden twice, 0.2 s apart. The 0.8 s that follow the second hide pass 0.7 s,
        // and by then the star must be hidden, so showing it again midway doesn't leave it
        // visible.
        falling.Visible = true;
        falling.Visible = false;
        Build.Frames(2, 0.1f);
        falling.Visible = true;
        falling.Visible = false;
        Build.Frames(8, 0.1f);
        Assert.False(falling.Visible);

        // Over four 0.3 s frames the count's renderer must be seen both on and off, which is the
        // blink. Turning the mark off leaves the renderer on within two frames.
        var count = bar.coverOrClearCount.GetComponent<Renderer>();
        bar.SendMessage("ShowNotFilledMark", true);
        Assert.Equal(Color.red, bar.coverOrClearCount.color);
        var seen = new HashSet<bool>();
        for (int i = 0; i < 4; i++)
        {
            Build.Frames(1, 0.3f);
            seen.Add(count.enabled);
        }
        Assert.Equal(2, seen.Count);
        bar.SendMessage("ShowNotFilledMark", false);
        Build.Frames(2, 0.3f);
        Assert.True(count.enabled);
        // Turning buttons off disables both the back collider and the store collider.
        bar.SendMessage("SetButtonEnable", false);
        Assert.False(bar.back.GetComponent<Collider>().enabled || bar.store.GetComponent<Collider>().enabled);

        // Time attack on a light background
        Background(new HSBColor { b = 1 });
        // A time attack scene handler is made so the timer coroutine further down has a host.
        var game = Build.Add<TimeAttackPlaySceneHandler>("TimeAttackPlayScene");
        Scene.ChangeTo("TimeAttackPlayScene", null);
        bar.OnEnterUIOveray("TimeAttackPlayScene");
        Assert.True(bar.timeAttackIcon.activeSelf);
        Assert.False(bar.progressbar.activeSelf);
        Assert.Equal("Flows", bar.moveOrFlowText.shownText);
        Assert.Equal(new Color(1f / 255, 30f / 255, 50f / 255), bar.level.color);
        // In time attack, Refresh shows the flow count over the flow length without a red tag, and
        // the clear count as a bare number.
        bar.SendMessage("Refresh", new Dictionary<string, int> { { "flowCount", 2 }, { "flowLength", 6 }, { "clearCount", 4 } });
        Assert.Equal("2/6", bar.moveOrFlowCount.text);
        Assert.Equal("4", bar.coverOrClearCount.text);

        // A 1 s timer runs on the time attack handler. After back is pressed and two 1 s frames
        // pass, it still hasn't called done, and the scene is PuzzlePlayScene again.
        bool timing = true;
        game.StartCoroutine(Timer(() => timing = false));
        bar.SendMessage("OnClickBack");
        Build.Frames(2, 1f);
        Assert.True(timing);
        Assert.Equal("PuzzlePlayScene", Scene.CurrentScene().name);
    }

    /// <summary>
    /// Waits one second of engine time, then calls done.
    /// </summary>
    static System.Collections.IEnumerator Timer(System.Action done)
    {
        yield return new WaitForSeconds(1f);
        done();
    }

    // A hue strip 1 high, or a saturation (x) and brightness (y) square 4 high; the thumb moves from
    // the track's bottom middle
    static HueDraggable Slider<T>(Component parent, float y, float height) where T : Component
    {
        var slider = new GameObject("slider");
        slider.transform.parent = parent.transform;
        slider.transform.localPosition = new Vector3(0, y, 0);
        // The collider is 4 wide and height high, centred at y. So the hue strip at y 0 takes
        // presses from -0.5 to 0.5, and the square at y -4 takes them from -6 to -2.
        slider.AddComponent<BoxCollider>().size = new Vector3(4, height, 1);
        slider.AddComponent<T>();
        var drag = slider.AddComponent<HueDraggable>();
        // Only the 1-high hue strip is told to keep its thumb's y fixed.
        drag.fixY = height == 1;
        var track = new GameObject("track").transform;
        // The track sits at the collider's bottom edge, y - height / 2, which is -0.5 for the
        // strip and -6 for the square. The thumb is the track's child, so thumb x counts from the
        // middle.
        track.localPosition = new Vector3(0, y - height / 2, 0);
        drag.thumb = new GameObject("thumb").transform;
        drag.thumb.parent = track;
        drag.white = Child<Renderer>(drag).gameObject;
        drag.white.GetComponent<Renderer>().bounds = new Bounds(Vector3.zero, new Vector3(0.5f, 1, 0));
        return drag;
    }

    // World point to screen point, under a camera of size 5 at (0, 0, -10) on a 768 x 1024 screen
    static void Drag(float fromX, float fromY, float toX)
    {
        // The screen centre is (384, 512). A size-5 camera shows 10 units over 1024 pixels, so one
        // unit is 102.4 pixels; for example fromX -1 at fromY 0 presses at (281.6, 512).
        Input.Press(new Vector3(384 + fromX * 102.4f, 512 + fromY * 102.4f, 0));
        // Each of press, move and release gets its own frame, so each input state lasts one frame.
        Build.Frames(1);
        Input.mousePosition = new Vector3(384 + toX * 102.4f, 512 + fromY * 102.4f, 0);
        Build.Frames(1);
        Input.Release();
        Build.Frames(1);
    }

    [Fact]
    public void ColourPickerSetsThePlayBackground()
    {
        Build.NewFolder();
        // Placed at (0, 0, -10) so that the sums in Drag hold.
        var camera = Build.Add<Camera>("PopupCamera");
        camera.transform.position = new Vector3(0, 0, -10);
        Scene.PopupCamera = camera;
        var root = new GameObject("PlayBGColorPopup");
        root.SetActive(false);
        var popup = root.AddComponent<PlayBGColorPopupHandler>();
        popup.indicator = Child<ColorIndicator>(popup);
        popup.indicator.playBg = Child<tk2dSprite>(popup);
        popup.indicator.boardBg = Child<tk2dSprite>(popup);
        var hue = Slider<ColorHuePicker>(popup, 0, 1);
        var brightness = Slider<ColorBrightnessPicker>(popup, -4, 4);
        popup.huePicker = hue.GetComponent<ColorHuePicker>();
        popup.brightnessPicker = brightness.GetComponent<ColorBrightnessPicker>();
        Scene.ShowPopup("PlayBGColorPopup");

        // A new install has no colour yet: a hue is shown at full brightness
        Drag(-1, 0, -1);
        var play = Build.Add<ChangePlaySceneBG>("PlayScene");
        play.bg = Child<tk2dSprite>(play);
        DataContainer<Root>.SetPostfix("NEW");
        play.Refresh();
        Assert.Equal(new Color(0.5f, 0, 1), play.bg.color);

        // The press is at height -4, the square's middle, and the drag goes to x -3, past the left
        // edge at -2. The thumb stops at -2, and the colour is half of (0.5, 0, 1).
        Drag(1, -4, -3);
        Assert.Equal(-2f, brightness.thumb.localPosition.x, 4);
        Assert.Equal(new Color(0.25f, 0, 0.5f), popup.indicator.playBg.color);
        // Dragging the hue strip to x 0, its middle, gives hue 0.5 and cyan; the board colour is a
        // shade off it.
        Drag(0.5f, 0, 0);
        Assert.Equal(0f, hue.thumb.localPosition.x, 4);
        Assert.Equal(new Color(0, 1, 1), popup.indicator.playBg.color);
        Assert.Equal(new Color(0, 0.945f, 0.945f), popup.indicator.boardBg.color);
        // A press at y 3 is above both colliders, so nothing moves and the hue thumb stays at 0.
        // The play background from this colour is not dark.
        Drag(0, 3, 1);
        Assert.Equal(0f, hue.thumb.localPosition.x, 4);
        play.Refresh();
        Assert.False(play.IsDark());

        // Dragged to 1.9, still within the 4-wide strip, the colour is expected to turn white.
        Drag(0, 0, 1.9f);
        Assert.Equal(Color.white, popup.indicator.playBg.color);
        Assert.Equal(new Color(0.945f, 0.945f, 0.945f), popup.indicator.boardBg.color);
        // A press at y -3 falls inside the square's -6 to -2. The colour it gives is dark, and
        // Refresh copies it unchanged to the play scene's background.
        Drag(-1.5f, -3, 1);
        Assert.Equal(new Color(0.1875f, 0.25f, 0.25f), popup.indicator.playBg.color);
        Assert.Equal(new Color(0.2425f, 0.305f, 0.305f), popup.indicator.boardBg.color);
        play.Refresh();
        Assert.True(play.IsDark());
        Assert.Equal(new Color(0.1875f, 0.25f, 0.25f), play.bg.color);

        // Opened again, the hue thumb starts at the saved hue 0.5
        Scene.ClosePopup("PlayBGColorPopup");
        Scene.ShowPopup("PlayBGColorPopup");
        Assert.Equal(0f, hue.thumb.localPosition.x, 4);
        root.SetActive(false);
    }

    [Fact]
    public void CameraOverrideKeepsTheTargetAspect()
    {
        // FitWidth keeps the native width turned to portrait, 1536, and takes the height from the
        // target's aspect: 1536 × 1024 / 768 = 2048.
        var cam = Build.Add<tk2dCamera>("camera");
        cam.NativeResolution = new Vector2(2048, 1536);
        cam.TargetResolution = new Vector2(768, 1024);
        cam.NativeScreenExtents = new Rect(0, 0, 10, 20);
        cam.CurrentResolutionOverride.autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitWidth;
        Screen.orientation = ScreenOrientation.Portrait;
        Assert.Equal(new[] { 1536f, 2048f }, new[] { cam.GetOverrideResolution().x, cam.GetOverrideResolution().y });
        Assert.Equal(new[] { 10f, 40f }, new[] { cam.GetOverrideExtents().x, cam.GetOverrideExtents().y });
        // FitHeight keeps the portrait height 2048, so the width is 2048 × 768 / 512 = 3072. The
        // extents asserted in each mode come from NativeScreenExtents, 10 by 20.
        cam.CurrentResolutionOverride.autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitHeight;
        cam.TargetResolution = new Vector2(768, 512);
        Assert.Equal(new[] { 3072f, 2048f }, new[] { cam.GetOverrideResolution().x, cam.GetOverrideResolution().y });
        Assert.Equal(new[] { 40f, 20f }, new[] { cam.GetOverrideExtents().x, cam.GetOverrideExtents().y });

        // In landscape the native 2048 by 1536 stays as given. Fitting the height 1536 to a 1024
        // by 768 target gives a width of 2048.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        cam.TargetResolution = new Vector2(1024, 768);
        Assert.Equal(new[] { 2048f, 1536f }, new[] { cam.GetOverrideResolution().x, cam.GetOverrideResolution().y });
        Assert.Equal(new[] { 20f, 20f }, new[] { cam.GetOverrideExtents().x, cam.GetOverrideExtents().y });
        // With no auto scale the extents are the native ones, x 10. Forcing the editor resolution
        // makes them follow ScreenExtents, y 9.
        cam.CurrentResolutionOverride.autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.None;
        Assert.Equal(10f, cam.GetOverrideExtents().x);
        cam.forceResolutionInEditor = true;
        cam.ScreenExtents = new Rect(0, 0, 7, 9);
        Assert.Equal(9f, cam.GetOverrideExtents().y);
        // Screen orientation is engine state for the whole run, so it is set back to portrait.
        Screen.orientation = ScreenOrientation.Portrait;
    }
}
