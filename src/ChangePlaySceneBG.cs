using UnityEngine;

/// <summary>
/// Puts the background colour chosen in the colour popup on the play screen
/// </summary>
public class ChangePlaySceneBG : MonoBehaviour
{
    public tk2dBaseSprite bg;   // 플레이 화면 배경

    public void Refresh()
    {
        bg.color = SavedColor();
    }

    // Dark when no channel is above half, the rule ColorIndicator uses for the board
    public bool IsDark()
    {
        Color color = SavedColor();
        return !(color.r > 0.5f || color.g > 0.5f || color.b > 0.5f);
    }

    static Color SavedColor()
    {
        return DataContainer<Data.Root>.Data.options.record.bgColor.ToColor();
    }
}
