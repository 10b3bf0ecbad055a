using UnityEngine;

/// <summary>
/// 색상(hue), 채도(saturation), 밝기(brightness)로 나타낸 색, 각각 0 ~ 1
/// </summary>
[System.Serializable]
public struct HSBColor
{
    public float h;
    public float s;
    public float b;

    public Color ToColor()
    {
        // The pure hue around the wheel (0 red, 1/3 green, 2/3 blue), then greyed by saturation and
        // darkened by brightness
        float red = Mathf.Clamp01(Mathf.Abs(h * 6 - 3) - 1);
        float green = Mathf.Clamp01(2 - Mathf.Abs(h * 6 - 2));
        float blue = Mathf.Clamp01(2 - Mathf.Abs(h * 6 - 4));
        return new Color((1 - s + red * s) * b, (1 - s + green * s) * b, (1 - s + blue * s) * b);
    }
}
