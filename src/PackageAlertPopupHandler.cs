/*
 * Shows a locked or unlocked message for a named package, picking the icon, title and message text
 * from the alert type passed on entry. The scene is blurred while the popup is open, and the OK
 * button and escape both close it.
 */
using System.Collections.Generic;
using UnityEngine;
using Data;

public class PackageAlertPopupHandler : MonoBehaviour, IPopupWnd
{
    public enum PACKAGE_ALERT_TYPE
    {
        LOCK,
        UNLOCK
    }

    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;
    [SerializeField]
    private tk2dSprite icon;
    [SerializeField]
    private TextMesh title;
    [SerializeField]
    private tk2dTextMesh message;


    public void DoDataExchange()
    {
        
    }
    
    public void OnEnterPopup(object _param)
    {
        Messenger<bool>.Broadcast("REQUEST_BLUR", true);

        // Expects a dictionary with a "package" entry, shown through ToString, and a "type" entry
        // holding a PACKAGE_ALERT_TYPE.
        var param = (Dictionary<string, object>)_param;

        var packageName = param["package"].ToString();

        // Any type other than LOCK, which today can only be UNLOCK, shows the unlocked variant.
        if ((PACKAGE_ALERT_TYPE)param["type"] == PACKAGE_ALERT_TYPE.LOCK)
        {
            icon.spriteName = "icon_package_lock";
            title.text = "Level locked";
            message.text = "Beat " + packageName + " to play this pack.";
        }
        else
        {
            icon.spriteName = "icon_package_unlock";
            title.text = "Congratulation!";
            message.text = "You've unlocked the " + packageName + " pack.";
        }

        // The tk2dTextMesh text change shows only after Commit; the plain TextMesh title needs no
        // such call.
        message.Commit();
    }

    public void OnLeavePopup()
    {
        Messenger<bool>.Broadcast("REQUEST_BLUR", false);

    }

    private void OnEscape()
    {
        Sound.Play("sfx3-btn-next");
        Scene.ClosePopup("PackageAlertPopup");
    }

    private void OnClickOK()
    {
        Sound.Play("sfx3-btn-next");
        Scene.ClosePopup("PackageAlertPopup");
    }
}
