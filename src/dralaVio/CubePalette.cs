/*
 * Builds the cube colour palette. Awake loads every sprite under Gui/cube and hands the base
 * Palette the fixed list of colour names. Start then creates one item per name, showing the sprite
 * named "cube_" plus that name, with type Cube. It lays out the first page and switches the first
 * item on. Base.Awake must run first because addItem copies the item template it finds there.
 */
using branoren;
using UnityEngine;
using Prime31;
using UnityEngine.UI;
using UnityEngine.Events;

namespace dralaVio
{

public class CubePalette : Palette
{
        /// <summary>
        /// There are twenty names, so with Palette.PageSize of 10 the scroll position runs from 0
        /// to 10. Each name must have a matching "cube_&lt;name&gt;" sprite, or Start throws.
        /// </summary>
        public static readonly string[] cubeItems = new string[] {
        "Black",
        "Grey",
        "Silver",
        "White",
        "Maroon",
        "Red",
        "Rust",
        "Orange",
        "Yellow",
        "Lemon",
        "Forestgreen",
        "Applegreen",
        "Azure",
        "Aqua",
        "Blue",
        "Skyblue",
        "Purple",
        "Violet",
        "Magenta",
        "Rosepink"
    };

    //--------------------------------------------------------------------------
    //  PRIVATE VARIABLES
    //--------------------------------------------------------------------------
    Sprite[] _sprites;


    //--------------------------------------------------------------------------
    //  CONSTRUCTOR
    //--------------------------------------------------------------------------
    public CubePalette()
    {
    }

    //--------------------------------------------------------------------------
    //  PRIVATE METHODS
    //--------------------------------------------------------------------------
    Sprite getSpriteByName(string name)
    {
        // Linear search over the loaded sprites; the first sprite whose name matches exactly wins.
        for (int i = 0; i < _sprites.Length; ++i) {
            Sprite sprite = _sprites[i];
            if (sprite.name == "cube_" + name)
                return sprite;
        }
        // A missing sprite stops Start with an exception, so no later items are added.
        throw new UnityException("Cannot find sprite for cube '" + name + "'.");
    }

    //--------------------------------------------------------------------------
    //  OVERRIDEN METHODS
    //--------------------------------------------------------------------------
    protected override void updateList()
    {
        base.updateList();
    }

    protected override void Awake()
    {
        base.Awake();

        // _items is set here, not in Start, because the base scroll bounds read _items.Length.
        _sprites = Resources.LoadAll<Sprite>("Gui/cube");
        _items = cubeItems;
    }

    protected override void Start()
    {
        base.Start();

        for (int i = 0; i < _items.Length; ++i) {
            string name = _items[i];
            Sprite icon = getSpriteByName(name);

            addItem(name, icon, Spare.ItemType.Cube);
        }

        updateList();

        // Switching the first item on means the palette toggle group has an active toggle from the
        // start, which WorkshopMenu.activeItem and activeItemType read.
        _itemList[0].isOn = true;
    }
}

}
