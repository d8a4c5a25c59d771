/*
 * Holds a screenshot as a GPU render texture, which is the camera target, and a CPU-side Texture2D
 * of the same size. It also keeps the vehicle name for the share text. readPixels copies the
 * render texture into the Texture2D, so it must run after the camera has rendered.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace dralaVio
{
public class ScreenshotData
{
    //--------------------------------------------------------------------------
    //  PUBLIC VARIABLES
    //--------------------------------------------------------------------------
    public string vehicleName = "";


    //--------------------------------------------------------------------------
    //  PRIVATE VARIABLES
    //--------------------------------------------------------------------------
    RenderTexture _renderTexture;
    Texture2D _texture;


    //--------------------------------------------------------------------------
    //  CONSTRUCTOR
    //--------------------------------------------------------------------------
    public ScreenshotData(int width, int height)
    {
        // The third argument requests a 16-bit depth buffer so the camera can depth-test while
        // rendering into it.
        _renderTexture = new RenderTexture(width, height, 16);
        // RGB24 without mipmaps. The copy has no alpha channel.
        _texture = new Texture2D(width, height, TextureFormat.RGB24, false);
    }

    //--------------------------------------------------------------------------
    //  GETTER / SETTER
    //--------------------------------------------------------------------------
    public RenderTexture renderTexture
    {
        get { return _renderTexture; }
    }

    public Texture2D texture
    {
        get { return _texture; }
    }

    //--------------------------------------------------------------------------
    //  PUBLIC METHODS
    //--------------------------------------------------------------------------
    public void readPixels()
    {
        // ReadPixels reads from whichever render texture is active, so this one is made active
        // first. Restoring null afterwards sends later reads back to the screen.
        RenderTexture.active = _renderTexture;
        _texture.ReadPixels(new Rect(0, 0, _texture.width, _texture.height), 0, 0);
        // Apply uploads the copied pixels to the GPU so the texture can be displayed, for example
        // in ShareItemRenderer's RawImage.
        _texture.Apply();
        RenderTexture.active = null;
    }
}
}
