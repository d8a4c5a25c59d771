/*
 * Drives one palette entry: a Toggle with an icon image and a count label found among its
 * children. Palette sets the icon, count and type when it creates the entry, and sets the count
 * again whenever the list is refreshed. The count setter controls both how the entry looks and
 * whether it can be selected. The entry plays a click sound when its toggle turns on.
 */
using branoren;
using UnityEngine;
using Prime31;
using UnityEngine.UI;
using UnityEngine.Events;

namespace dralaVio
{

public class ItemRenderer : MonoBehaviour
{
    //--------------------------------------------------------------------------
    //  PRIVATE VARIABLES
    //--------------------------------------------------------------------------
    Transform _backgroundTransform;
    Image _iconImage;
    Toggle _toggle;
    Text _labelText;
    Spare.ItemType _type;


    //--------------------------------------------------------------------------
    //  CONSTRUCTOR
    //--------------------------------------------------------------------------
    public ItemRenderer()
    {
    }

    //--------------------------------------------------------------------------
    //  GETTER / SETTER
    //--------------------------------------------------------------------------
    public Sprite icon
    {
        set { _iconImage.sprite = value; }
    }

    /// <summary>
    /// Write-only. Example: a count of 3 gives full opacity, an interactable toggle and the label
    /// "3". A count of 0 or less gives half opacity and blocks selection.
    /// </summary>
    public int count
    {
        set {
            Color iconColor = _iconImage.color;
            Color labelColor = _labelText.color;
            if (value > 0) {
                iconColor.a = 1.0f;
                labelColor.a = 1.0f;
            }
            else {
                iconColor.a = 0.5f;
                labelColor.a = 0.5f;
            }
            // Only the toggle's interactable flag changes here. A toggle that is already on stays
            // on.
            _toggle.interactable = value > 0;

            _iconImage.color = iconColor;
            _labelText.color = labelColor;
            
            // The label shows the raw number, including zero.
            _labelText.text = "" + value;
        }
    }

    public bool isOn
    {
        set { _toggle.isOn = value; }
    }

    public Spare.ItemType type
    {
        get { return _type; }
        set { _type = value; }
    }

    //--------------------------------------------------------------------------
    //  EVENT HANDLERS
    //--------------------------------------------------------------------------
    void onPaletteToggleChanged(bool active)
    {
        Console.trace("onPaletteToggleChanged(): " + active);

        // The sound plays only when the toggle turns on, not when it turns off.
        if (active)
            SoundPlayer.instance.play("ButtonClick");
    }

    //--------------------------------------------------------------------------
    //  OVERRIDEN METHODS
    //--------------------------------------------------------------------------
    void Awake()
    {
        // The child names "Background", "Icon" and "Label" must exist under this object, and the
        // object itself must carry the Toggle.
        _backgroundTransform = transform.FindChild("Background");
        _iconImage = transform.FindChild("Icon").GetComponent<Image>();
        _labelText = transform.FindChild("Label").GetComponent<Text>();
        _toggle = transform.GetComponent<Toggle>();
    }


    void Start()
    {
        // The listener is added in Start, after Awake has cached _toggle.
        _toggle.onValueChanged.AddListener(onPaletteToggleChanged);
    }
}

}
