/*
 * Captures a 1024×768 image from the camera on this object for sharing. activate writes the label
 * into the camera's "ShareMenu/Bar/Text" child and sets the background colour. It then renders at
 * once, or after a countdown that Update advances. makePicture renders a single frame into the
 * render texture of ScreenshotData. getScreenShotData copies that render into a readable texture
 * before returning it. The camera and its object stay inactive except during a render.
 */
using branoren;
using UnityEngine;
using UnityEngine.UI;

namespace dralaVio
{
public class PaparazzoController : MonoBehaviour
{
    const int width = 1024;
    const int height = 768;


    //--------------------------------------------------------------------------
    //  PRIVATE VARIABLES
    //--------------------------------------------------------------------------
    ScreenshotData _screenShotData;
    Camera _cameraCurrent;

    float _delay;
    /// <summary>
    /// -1 means no capture is pending. Any other value is the seconds counted so far.
    /// </summary>
    float _counter = -1.0f;


    //--------------------------------------------------------------------------
    //  PUBLIC METHODS
    //--------------------------------------------------------------------------
    public ScreenshotData getScreenShotData()
    {    
        _screenShotData.readPixels();
        return _screenShotData;
    }

    public void activate(float delay, string label, Color color)
    {
        Console.trace("PaparazzoController::activate()");

        // Re-enables the object so that Update runs for a delayed capture.
        gameObject.SetActive(true);
        _screenShotData.vehicleName = label;
        Transform shareMenuTransform = _cameraCurrent.transform.FindChild("ShareMenu");
        Transform barTransform = shareMenuTransform.FindChild("Bar");
        Text labelText = barTransform.FindChild("Text").GetComponent<Text>();
        labelText.text = label;
        _cameraCurrent.backgroundColor = color;

        if (delay == 0){
            makePicture();
        }
        else {        
            // Adds up to 1.25 s of random extra wait. Example: a delay of 2 gives a capture
            // between 2 and 3.25 s later.
            _delay = delay + Random.value * 1.25f;
            _counter = 0;
        }
    }

    void makePicture()
    {        
        Console.trace("PaparazzoController::makePicture()");

        // The camera sits on this object, so turning the object off afterwards also stops Update
        // until the next activate.
        _cameraCurrent.gameObject.SetActive(true);
        _cameraCurrent.targetTexture = _screenShotData.renderTexture;
        _cameraCurrent.Render();
        // Detaching the target texture keeps later renders from overwriting the captured frame.
        _cameraCurrent.targetTexture = null;
        _cameraCurrent.gameObject.SetActive(false);
    }

    //--------------------------------------------------------------------------
    //  OVERRIDEN METHODS
    //--------------------------------------------------------------------------
    public void Awake()
    {
        _screenShotData = new ScreenshotData(width, height);
        _cameraCurrent = GetComponent<Camera>();

        // Starts inactive, so Update does not run before the first activate.
        _cameraCurrent.gameObject.SetActive(false);
    }

    public void Update()
    {        
        if (_counter != -1.0f) {
            // Capture happens on the first frame where the counted time exceeds the delay. The
            // counter then returns to the idle value.
            if (_counter > _delay) {
                makePicture();
                _counter = -1;
            }
            else {
                _counter += Time.deltaTime;
            }
        }
    }
}

}
