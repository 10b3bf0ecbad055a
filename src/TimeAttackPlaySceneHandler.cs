using UnityEngine;

/// <summary>
/// The time-attack play screen, as far as the top bar reaches it
/// </summary>
public class TimeAttackPlaySceneHandler : MonoBehaviour
{
    // Stops the game's timers before the screen is left
    void StopGame()
    {
        StopAllCoroutines();
    }
}
