/*
 * Shows the screenshot preview in the share panel. setItem sets the image and builds the share
 * text. Each frame, Update fades the image in and springs its scale toward a target size.
 */
using branoren;
using UnityEngine;
using UnityEngine.UI;

namespace dralaVio
{
public class ShareItemRenderer : MonoBehaviour
{
    /// <summary>
    /// Changes in scale per frame, carried between frames by the spring in Update.
    /// </summary>
    float scaleVelocity;
    float elasticity = 0.8f;
    float strength = 0.1f;
    float desireScale = 0.65f;

    string _shareText;
    
    RawImage _image;

    //--------------------------------------------------------------------------
    //  CONSTRUCTOR
    //--------------------------------------------------------------------------
    public ShareItemRenderer()
    {
    }

    //--------------------------------------------------------------------------
    //  GETTER SETTER FUNCTIONS
    //--------------------------------------------------------------------------

    public string label
    {
        // Returns the localized template without formatting, unlike shareText, which has the
        // vehicle name filled in.
        get { return LocaleManager.getString("workshop_new_vehicle"); }
    }

    public string shareText
    {
        get { return _shareText; }
    }

    //--------------------------------------------------------------------------
    //  MAIN FUNCTIONS
    //--------------------------------------------------------------------------

    public void setItem(Texture2D texture, ScreenshotData screenshotData)
    {
        gameObject.SetActive(true);

        string messageTemplate = LocaleManager.getString("workshop_new_vehicle")+ "\nhttp://racing-game.example/";
        // The localized string is used as a format template with the vehicle name as argument {0},
        // plus a fixed second line.
        _shareText = string.Format(messageTemplate , screenshotData.vehicleName);
        // The preview starts small and fully transparent, so each setItem replays the pop-in.
        transform.localScale = Vector3.one * 0.25f;
        Color color = Color.white;
        color.a = 0;
        _image.color = color;
        _image.texture = texture;
    }

    //--------------------------------------------------------------------------
    //  OVERRIDEN METHODS
    //--------------------------------------------------------------------------
    public void Awake()
    {
        _image = transform.FindChild("RawImage").GetComponent<RawImage>();
    }

    public void OnEnable()
    {

    }

    public void Update() 
    {
        Color color = _image.color;
        // Alpha rises by 1 per second, so the fade-in takes about one second.
        color.a = Mathf.Clamp01(color.a + 1 * Time.deltaTime);
        _image.color = color;

        Vector3 scale = transform.localScale;
        float force = desireScale - scale.y;

        // Damped spring applied per frame, not per second. Starting at 0.25, the first frame gives
        // velocity 0.04 and scale 0.29. The second gives 0.068 and 0.358. The scale then
        // overshoots 0.65 and settles there.
        scaleVelocity = scaleVelocity * elasticity + force * strength;

        scale.x += scaleVelocity;
        scale.y += scaleVelocity;
        scale.z += scaleVelocity;

        transform.localScale = scale;
    }
}

}
