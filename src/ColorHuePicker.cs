/*
 * Sends a color's hue as the drag point's x and forwards dragged x as hue.
 */
using UnityEngine;

public class ColorHuePicker : MonoBehaviour
{
    void SetColor(HSBColor color)
    {
        SendMessage("SetDragPoint", new Vector3(color.h, 0, 0));
    }

    void OnDrag(Vector3 point)
    {
        Scene.SendMessage<PlayBGColorPopupHandler>("SetHue", point.x);
    }
}
