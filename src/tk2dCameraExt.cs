/// <summary>
/// Extension methods on tk2dCamera that compute the resolution and screen extents produced by the
/// camera's current resolution override. Both first orient the native resolution to the screen
/// orientation, then for FitWidth scale by oriented width over target width, and for FitHeight by
/// oriented height over target height.
/// </summary>
public static class tk2dCameraExt
{
	public static UnityEngine.Vector2 GetOverrideResolution(this tk2dCamera cam)
	{
		// In portrait the native width and height are always swapped, whatever their shape.
		var overrideRes = UnityEngine.Vector2.zero;
		
		// hack
		if(UnityEngine.Screen.orientation == UnityEngine.ScreenOrientation.Portrait)
			overrideRes = new UnityEngine.Vector2(cam.NativeResolution.y, cam.NativeResolution.x);			
		else
			overrideRes = cam.NativeResolution;
			
		// Other modes return the oriented native resolution unchanged.
		switch(cam.CurrentResolutionOverride.autoScaleMode)
		{
			case tk2dCameraResolutionOverride.AutoScaleMode.FitWidth:
				// Example: oriented 1920x1080 with a 960x640 target gives scale 2, so the result
				// is 1920x1280.
				float scale = overrideRes.x / cam.TargetResolution.x;
				overrideRes.y = cam.TargetResolution.y * scale;
				break;
			case tk2dCameraResolutionOverride.AutoScaleMode.FitHeight:
				float scale2 = overrideRes.y / cam.TargetResolution.y;
				overrideRes.x = cam.TargetResolution.x * scale2;
				break;
		}
		return overrideRes;
	}
	
	
	public static UnityEngine.Vector2 GetOverrideExtents(this tk2dCamera cam)
	{
		// When forced in the editor, the camera's own ScreenExtents are returned and no override
		// scaling applies.
		if(cam.forceResolutionInEditor){
			return new UnityEngine.Vector2(cam.ScreenExtents.width, cam.ScreenExtents.height);		
		}
			
		var overrideExtents = new UnityEngine.Vector2(cam.NativeScreenExtents.width, cam.NativeScreenExtents.height);
		var overrideRes = cam.NativeResolution;

		// hack
		if(UnityEngine.Screen.orientation == UnityEngine.ScreenOrientation.Portrait)
		{
			// In portrait the swap happens only when the resolution is wider than tall, so it
			// never stays landscape-shaped; the else branch does the reverse for other
			// orientations.
			if(cam.NativeResolution.x > cam.NativeResolution.y)
			{		
				overrideRes = new UnityEngine.Vector2(cam.NativeResolution.y, cam.NativeResolution.x);
			}
		}
		else if(cam.NativeResolution.y > cam.NativeResolution.x)
		{		
			overrideRes = new UnityEngine.Vector2(cam.NativeResolution.y, cam.NativeResolution.x);
		}	
			
		switch(cam.CurrentResolutionOverride.autoScaleMode)
		{
			case tk2dCameraResolutionOverride.AutoScaleMode.FitWidth:
				float scale = overrideRes.x / cam.TargetResolution.x;
				overrideExtents.x = cam.NativeScreenExtents.width;
				// Only height is scaled: with oriented width 1920 and target width 960, scale is 2
				// and the native extents' height is doubled.
				overrideExtents.y = cam.NativeScreenExtents.height * scale;
				break;
			case tk2dCameraResolutionOverride.AutoScaleMode.FitHeight:
				float scale2 = overrideRes.y / cam.TargetResolution.y;
 				overrideExtents.x = cam.NativeScreenExtents.width * scale2;
				overrideExtents.y = cam.NativeScreenExtents.height;
				break;
		}
		// Any mode other than FitWidth or FitHeight keeps the native screen extents.
		return overrideExtents;
	}
}
