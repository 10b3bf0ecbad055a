// Stand-in for the 2D Toolkit plug-in (tk2d): sprites, text meshes, UI items and the camera's
// resolution settings. Written from what the game calls, not the plug-in's code.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color { get; set; } = Color.white;
    public string spriteName;
}

[RequireComponent(typeof(Renderer))]
public class tk2dSprite : tk2dBaseSprite { }

[RequireComponent(typeof(Renderer))]
public class tk2dSlicedSprite : tk2dBaseSprite { }

[RequireComponent(typeof(Renderer))]
public class tk2dTextMesh : MonoBehaviour
{
    public string text;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    // The text the mesh shows: new text shows only after Commit
    public string shownText { get; private set; }

    public void Commit() { shownText = text; }
}

// The button whose press reaches the OnClick... methods
public class tk2dUIItem : MonoBehaviour { }

public class tk2dCameraResolutionOverride
{
    public enum AutoScaleMode { None, FitWidth, FitHeight }

    public AutoScaleMode autoScaleMode;
}

// Set by whoever builds the camera
public class tk2dCamera : MonoBehaviour
{
    public Vector2 NativeResolution;
    public Vector2 TargetResolution;
    public tk2dCameraResolutionOverride CurrentResolutionOverride = new tk2dCameraResolutionOverride();
    public bool forceResolutionInEditor;
    public Rect ScreenExtents;
    public Rect NativeScreenExtents;
}
