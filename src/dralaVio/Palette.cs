/*
 * Base class for a scrolling palette of ItemRenderer entries shown a page at a time. Subclasses
 * fill _items in Awake and call addItem for each entry in Start. addItem clones a hidden template
 * child under "ItemList". updateList shows the PageSize entries starting at _scroll and hides the
 * rest, refreshing each visible count from SpareManager. invalidate and the scroll buttons only
 * set a flag, and Update performs the redraw once on the next frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using UnityEngine.UI;
using UnityEngine.Events;

namespace dralaVio
{

public class Palette : MonoBehaviour
{
    //--------------------------------------------------------------------------
    //  PUBLIC CONSTANTS
    //--------------------------------------------------------------------------
    public const int PageSize = 10;


    //--------------------------------------------------------------------------
    //  PRIVATE VARIABLES
    //--------------------------------------------------------------------------
    protected string[] _items;
    /// <summary>
    /// Entries in creation order. Scrolling hides and shows by index in this list, while the scroll
    /// limits come from _items.Length, so both should hold the same number of entries.
    /// </summary>
    protected List<ItemRenderer> _itemList = new List<ItemRenderer>();
    /// <summary>
    /// Index of the first visible entry, kept between 0 and _items.Length minus PageSize by the
    /// scroll buttons.
    /// </summary>
    protected int _scroll = 0;

    /// <summary>
    /// Any number of invalidations in one frame lead to a single updateList call in Update.
    /// </summary>
    bool _invalidateList = false;
    GameObject _itemRendererPrefab;
    Transform _itemListTransform;
    Button _prevButton;
    Button _nextButton;


    //--------------------------------------------------------------------------
    //  CONSTRUCTOR
    //--------------------------------------------------------------------------
    public Palette()
    {
    }

    //--------------------------------------------------------------------------
    //  PUBLIC METHODS
    //--------------------------------------------------------------------------
    public void invalidate()
    {
        _invalidateList = true;
    }

    public void addItem(string name, Sprite icon, Spare.ItemType type)
    {
        // The template was made inactive in Awake, so each clone is turned on explicitly.
        // SetParent with false keeps the clone's local layout rather than its world position.
        GameObject itemRendererObj = GameObject.Instantiate(_itemRendererPrefab);
        itemRendererObj.transform.SetParent(_itemListTransform, false);
        itemRendererObj.SetActive(true);
        // The GameObject name is the spare key. updateList later looks up counts with
        // itemRenderer.name, which is this name.
        itemRendererObj.name = name;

        ItemRenderer itemRenderer = itemRendererObj.GetComponent<ItemRenderer>();
        itemRenderer.icon = icon;
        itemRenderer.count = SpareManager.instance.getSpareCount(name);
        itemRenderer.type = type;
        
        _itemList.Add(itemRenderer);
    }

    protected virtual void updateList()
    {
        _prevButton.interactable = _scroll > 0;
        // Example: with 20 items and PageSize 10, Next stays enabled while _scroll is below 10.
        _nextButton.interactable = _scroll < _items.Length - PageSize;

        int visibleIndex = 0;
        for (int i = 0; i < _itemList.Count; ++i) {
            ItemRenderer itemRenderer = _itemList[i];
            
            // With _scroll 4 and 20 entries, entries 0 to 3 are hidden, 4 to 13 are shown, and 14
            // to 19 are hidden.
            if (i < _scroll) {
                itemRenderer.gameObject.SetActive(false);
            }
            else if (visibleIndex < PageSize) {
                itemRenderer.gameObject.SetActive(true);
                // Only visible entries get a new count. Hidden ones are refreshed when they scroll
                // into view.
                itemRenderer.count = SpareManager.instance.getSpareCount(itemRenderer.name);
                visibleIndex++;                
            }
            else {
                itemRenderer.gameObject.SetActive(false);
            }    
        }
    }

    public void nextButtonClick()
    {
        Console.trace("nextButtonClick()");

        // Scrolls two entries at a time. Example with 30 items: 18 plus 2 gives 20, the limit, and
        // a further click stays at 20.
        _scroll = Mathf.Clamp(_scroll + 2, 0, _items.Length - PageSize);
        _invalidateList = true;
        
        SoundPlayer.instance.play("ButtonClick");
    }

    public void prevButtonClick()
    {
        Console.trace("prevButtonClick()");

        _scroll = Mathf.Clamp(_scroll - 2, 0, _items.Length - PageSize);
        _invalidateList = true;
        
        SoundPlayer.instance.play("ButtonClick");
    }

    //--------------------------------------------------------------------------
    //  OVERRIDEN METHODS
    //--------------------------------------------------------------------------
    protected virtual void Awake()
    {
        _prevButton = transform.FindChild("UpButton").GetComponent<Button>();
        _nextButton = transform.FindChild("DownButton").GetComponent<Button>();

        _itemListTransform = transform.FindChild("ItemList");

        _itemRendererPrefab = _itemListTransform.FindChild("PaletteItemRenderer").gameObject;
        // The template stays in the hierarchy but inactive, so it never appears as an entry
        // itself.
        _itemRendererPrefab.SetActive(false);
    }

    protected virtual void Start()
    {
    }

    void Update()
    {
        // The flag is cleared only after the redraw, so a redraw requested during updateList is
        // dropped.
        if (_invalidateList) {
            updateList();
            _invalidateList = false;
        }
    }
}

}
