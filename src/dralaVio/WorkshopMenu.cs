/*
 * Root of the workshop UI. Awake finds both palettes, the palette toggle group, the five panels
 * and the Remove tool toggle by child path, then hides every panel. Other classes reach the panels
 * through the getters here. Both palettes redraw together through invalidatePalettes. activeItem
 * and activeItemType report the entry whose toggle is on in the group.
 */
using System.Linq;
using UnityEngine;
using Prime31;
using UnityEngine.UI;
using UnityEngine.Events;

namespace dralaVio
{

public class WorkshopMenu : MonoBehaviour
{
    /// <summary>
    /// Stored as the base Palette type, because only invalidate is needed here.
    /// </summary>
    Palette _cubePalette;
    Palette _sparePalette;
    ToggleGroup _paletteToggleGroup;
    HelpPanel _helpPanel;
    SharePanel _sharePanel;
    ConfirmationPanel _resetConfirmationPanel;
    StoreGratitudePanel _storeGratitudePanel;
    StorePanel _storePanel;


    //--------------------------------------------------------------------------
    //  CONSTRUCTOR
    //--------------------------------------------------------------------------
    public WorkshopMenu()
    {
    }

    //--------------------------------------------------------------------------
    //  PUBLIC METHODS
    //--------------------------------------------------------------------------
    public void invalidatePalettes()
    {
        // Each palette only sets its flag here. Both redraw in their own Update on the next frame.
        _cubePalette.invalidate();
        _sparePalette.invalidate();
    }

    //--------------------------------------------------------------------------
    //  GETTER / SETTER
    //--------------------------------------------------------------------------
    public string activeItem
    {
        get {
            // The toggle group is expected to have an active toggle. CubePalette.Start turns on
            // its first entry to ensure this.
            Toggle toggle = _paletteToggleGroup.ActiveToggles().FirstOrDefault();
            // Returns the GameObject name, which Palette.addItem set to the item key.
            return toggle.name;
        }
    }

    public Spare.ItemType activeItemType
    {
        get {
            Toggle toggle = _paletteToggleGroup.ActiveToggles().FirstOrDefault();
            ItemRenderer itemRenderer = toggle.GetComponent<ItemRenderer>();
            return itemRenderer.type;
        }
    }

    public HelpPanel helpPanel
    {
        get { return _helpPanel; }
    }

    public SharePanel sharePanel
    {
        get { return _sharePanel; }
    }

    public ConfirmationPanel resetConfirmationPanel
    {
        get { return _resetConfirmationPanel; }
    }

    public StoreGratitudePanel storeGratitudePanel
    {
        get { return _storeGratitudePanel; }
    }

    public StorePanel storePanel
    {
        get { return _storePanel; }
    }

    //--------------------------------------------------------------------------
    //  EVENT HANDLERS
    //--------------------------------------------------------------------------
    void onToolBoxToggleChanged(bool active)
    {
        Console.trace("onToolBoxToggleChanged(): " + active);

        if (active)
            SoundPlayer.instance.play("ButtonClick");
    }

    //--------------------------------------------------------------------------
    //  OVERRIDEN METHODS
    //--------------------------------------------------------------------------
    public void Awake()
    {
        _cubePalette = transform.FindChild("CubePalette").GetComponent<Palette>();
        _sparePalette = transform.FindChild("SparePalette").GetComponent<Palette>();
        // The toggle group is taken from the cube palette's "ItemList".
        _paletteToggleGroup = transform.FindChild("CubePalette/ItemList").GetComponent<ToggleGroup>();

        Toggle toggle = transform.FindChild("ToolBox/Remove").GetComponent<Toggle>();
        // Only the click sound is tied to the Remove toggle here, and it plays only when the
        // toggle turns on.
        toggle.onValueChanged.AddListener(onToolBoxToggleChanged);

        _helpPanel = transform.FindChild("HelpPanel").GetComponent<HelpPanel>();
        _resetConfirmationPanel = transform.FindChild("ResetConfirmationPanel").GetComponent<ConfirmationPanel>();
        _sharePanel = transform.FindChild("SharePanel").GetComponent<SharePanel>();
        _storeGratitudePanel = transform.FindChild("StoreGratitudePanel").GetComponent<StoreGratitudePanel>();
        _storePanel = transform.FindChild("StorePanel").GetComponent<StorePanel>();

        // Every panel starts hidden and is shown later by its open method.
        _helpPanel.gameObject.SetActive(false);
        _resetConfirmationPanel.gameObject.SetActive(false);
        _sharePanel.gameObject.SetActive(false);
        _storeGratitudePanel.gameObject.SetActive(false);
        _storePanel.gameObject.SetActive(false);
    }
}

}
