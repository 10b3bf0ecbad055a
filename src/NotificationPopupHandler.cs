/*
 * Shows a title and a description passed in on entry, blurring the scene while open.
 */
using UnityEngine;

public class NotificationPopupHandler : MonoBehaviour, IPopupWnd
{

    public TextMesh title;

    public TextMesh description;

    public void DoDataExchange()
    {



    }



    public void OnEnterPopup(object param)
    {
        Messenger<bool>.Broadcast("REQUEST_BLUR", true);

        // Expects a string array holding the title at index 0 and the description at index 1; a
        // null parameter leaves the texts unchanged.
        var _params = param as string[];

        if (param != null)
        {
            this.title.text = _params[0].ToString();
            this.description.text = _params[1].ToString();
        }





    }

    public void OnLeavePopup()
    {
        Messenger<bool>.Broadcast("REQUEST_BLUR", false);

    }



    private void OnEscape()
    {
        Sound.Play("sfx3-btn-next");
        Scene.ClosePopup("NotificationPopup");
    }

    private void OnClickClose()
    {
        Sound.Play("sfx3-btn-next");
        Scene.ClosePopup("NotificationPopup");
    }
}
