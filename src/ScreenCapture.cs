/*
 * Copies pixels from the screen into one shared texture that is reused across calls. The texture
 * is created or resized to fit, then returned.
 */
using UnityEngine;

public class ScreenCapture
{
    static Texture2D tex;
    
    public static Texture2D Capture()
    {
        return Capture(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
    }
    public static Texture2D Capture(Rect source, int destX, int destY)
    {
        // The texture must hold the offset plus the source size. For example, a 1920×1080 source
        // at (0, 0) needs 1920×1080.
        int texWidth = destX + Mathf.RoundToInt(source.width);
        int texHeight = destY + Mathf.RoundToInt(source.height);
        
        // Every call returns the same instance, so a later capture overwrites a texture returned
        // earlier.
        if (tex == null)
        {
            tex = new Texture2D(texWidth, texHeight, TextureFormat.RGB24, false);
        }
        else if (tex.width != texWidth || tex.height != texHeight)
        {
            tex.Resize(texWidth, texHeight);

        }

        tex.ReadPixels(source, destX, destY, false);
        // Apply uploads the pixels that were read, so the texture can then be used.
        tex.Apply();
        
        return tex;
    }
}
