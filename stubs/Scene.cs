// Stand-in for the maker's scene framework: scenes and the way back, popups entered and left through
// IPopupWnd, the scene lock and the escape key. The host builds each popup's root, as its Unity scene
// would be. Written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IHandlerBase
{
    void DoDataExchange();
}

public interface IPopupWnd : IHandlerBase
{
    void OnEnterPopup(object param);
    void OnLeavePopup();
}

public interface IUIOverlay
{
    void OnEnterUIOveray(object param);
    void OnLeaveUIOveray();
}

public static class Scene
{
    public class Info
    {
        public string name;
        public object param;
    }

    class Popup
    {
        public GameObject root;
        public Action<object> onClose;
    }

    static readonly List<Info> scenes = new List<Info>();
    static readonly List<Popup> popups = new List<Popup>();

    public static bool allowOverLap;
    public static float SceneChangeTime;
    public static bool EnableAndroidEscapeEvent;
    public static Camera PopupCamera;

    // The text shown while the scene is locked, null when it is not
    public static string LockText { get; private set; }
    public static bool IsLocked { get { return LockText != null; } }

    public static void Lock(string text) { LockText = text; }
    public static void Unlock() { LockText = null; }

    public static void ChangeTo(string name, object param) { scenes.Add(new Info { name = name, param = param }); }

    public static void Back()
    {
        if (scenes.Count > 1)
            scenes.RemoveAt(scenes.Count - 1);
    }

    public static Info CurrentScene() { return scenes.Count == 0 ? null : scenes[scenes.Count - 1]; }

    // onClose receives what ClosePopup hands back
    public static void ShowPopup(string name, object param = null, Action<object> onClose = null)
    {
        var root = GameObject.Find(name);
        if (root == null)
        {
            Debug.LogError("No popup " + name);
            return;
        }
        popups.Add(new Popup { root = root, onClose = onClose });
        root.SetActive(true);
        var window = root.GetComponent<IPopupWnd>();
        if (window != null)
            window.OnEnterPopup(param);
    }

    public static void ClosePopup(string name, object result = null)
    {
        var popup = popups.FindLast(p => p.root.name == name);
        if (popup == null)
            return;
        popups.Remove(popup);
        var window = popup.root.GetComponent<IPopupWnd>();
        if (window != null)
            window.OnLeavePopup();
        popup.root.SetActive(false);
        if (popup.onClose != null)
            popup.onClose(result);
    }

    // The host presses the escape (Android back) key: it reaches OnEscape of the top popup
    public static void Escape()
    {
        if (EnableAndroidEscapeEvent && popups.Count > 0)
            popups[popups.Count - 1].root.SendMessage("OnEscape");
    }

    public static void SendMessage<T>(string method, object value = null) where T : Component
    {
        var target = UnityEngine.Object.FindObjectOfType<T>();
        if (target != null)
            target.SendMessage(method, value);
    }
}
