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
        // Only the x of the drag point is forwarded as brightness.
        Scene.SendMessage<PlayBGColorPopupHandler>("SetBrightness", point.x);
    }
}
