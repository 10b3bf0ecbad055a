using UnityEngine;

public class ColorBrightnessPicker : MonoBehaviour
{
    void SetColor (HSBColor color)
    {
        // Saturation goes on the drag x axis and brightness on y.
        SendMessage("SetDragPoint", new Vector3(color.s, color.b, 0));
    }

    void OnDrag (Vector3 point)
    {
        // x of the drag point is forwarded as saturation and y as brightness.
        Scene.SendMessage<PlayBGColorPopupHandler>("SetSaturationBrightness", new Vector2(point.x, point.y));
    }
}
