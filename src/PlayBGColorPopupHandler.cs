using UnityEngine;

/// <summary>
/// The background colour popup: its pickers set the colour, ColorIndicator shows it and the options
/// keep it for the play screen (ChangePlaySceneBG)
/// </summary>
public class PlayBGColorPopupHandler : MonoBehaviour, IPopupWnd
{
    public ColorIndicator indicator;
    public ColorHuePicker huePicker;
    public ColorBrightnessPicker brightnessPicker;

    HSBColor color;

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        Messenger<bool>.Broadcast("REQUEST_BLUR", true);

        color = DataContainer<Data.Root>.Data.options.record.bgColor;
        // The sliders start at the saved colour
        huePicker.SendMessage("SetColor", color);
        brightnessPicker.SendMessage("SetColor", color);
        ApplyColor();
    }

    public void OnLeavePopup()
    {
        Messenger<bool>.Broadcast("REQUEST_BLUR", false);
    }

    // A hue from the hue picker is a full colour: full saturation and brightness
    void SetHue(float hue)
    {
        color.h = hue;
        color.s = 1;
        color.b = 1;
        ApplyColor();
    }

    void SetSaturationBrightness(Vector2 sb)
    {
        color.s = sb.x;
        color.b = sb.y;
        ApplyColor();
    }

    void SetWhite()
    {
        color.s = 0;
        color.b = 1;
        ApplyColor();
    }

    void ApplyColor()
    {
        indicator.SendMessage("SetSaturationBrightness", new Vector2(color.s, color.b));
        indicator.SendMessage("SetHue", color.h);

        var options = DataContainer<Data.Root>.Data.options;
        options.record.bgColor = color;
        options.SaveContext();
    }
}
