/*
 * Holds an HSB color that hue and saturation/brightness messages update, and repaints two sprites
 * from it after each change.
 */
using UnityEngine;

public class ColorIndicator : MonoBehaviour
{
    public tk2dBaseSprite playBg;
    public tk2dBaseSprite boardBg;

    HSBColor color;

	// Use this for initialization
	void Start ()
    {
	
	}

    void ApplyColor()
    {
        Color final = color.ToColor();
        // Alpha is forced to opaque, whatever ToColor returns.
        final.a = 1;

        playBg.color = final;

        // If any channel is above 0.5, the board color is darkened by 0.055 per channel; otherwise
        // it is lightened. For example, (0.6, 0.2, 0.2) gives (0.545, 0.145, 0.145).
        if (final.r > 0.5f || final.g > 0.5f || final.b > 0.5f)
        {
            boardBg.color = new Color(Mathf.Clamp01(final.r - 0.055f), Mathf.Clamp01(final.g - 0.055f), Mathf.Clamp01(final.b - 0.055f));
        }
        else
        {
            boardBg.color = new Color(Mathf.Clamp01(final.r + 0.055f), Mathf.Clamp01(final.g + 0.055f), Mathf.Clamp01(final.b + 0.055f));
        }

        Debug.Log("playBg : " + playBg.color);
    }
    
    void SetHue(float hue)
    {
        Debug.Log("SetHue");
        color.h = hue;

        ApplyColor();
    }

    void SetSaturationBrightness(Vector2 sb)
    {
        Debug.Log("SetSaturationBrightness");

        color.s = sb.x;
        color.b = sb.y;

        ApplyColor();
    }
}
