// Plain stand-ins for the game's sound player (audio is a device) and its plane mesh (a renderer).
using UnityEngine;

public static class Sound
{
    public static void Play(string name, float volume = 1f, float pitch = 1f) { }
}

[RequireComponent(typeof(Renderer))]
public class PlaneMeshObject : MonoBehaviour
{
    public Color color = Color.white;
}
