/*
 * Builds the spare-part palette. Awake loads the avatar and suspension sprites and sets _items to
 * all avatar names followed by the suspension names, 30 in total. The base class reads that list
 * only for its length when bounding the scroll. Start adds the two suspension entries first and
 * then the 28 avatar entries, each with its own type. Start then lays out the first page. Unlike
 * CubePalette, no entry is switched on here.
 */
using UnityEngine;
using Prime31;
using UnityEngine.UI;
using UnityEngine.Events;

namespace dralaVio
{

public class SparePalette : Palette
{
    //--------------------------------------------------------------------------
    //  PUBLIC CLASS CONSTANTS
    //--------------------------------------------------------------------------
    public static readonly string[] avatarItems = new string[] {
        "FormulaOneAvatar",
        "BuggyAvatar",
        "WreckerAvatar",
        "BabyCarAvatar",
        "PoliceAvatar",
        "BathroomDuckAvatar",
        "GarbageTruckAvatar",
        "BugCarAvatar",
        "FormulaTwoAvatar",
        "TrojanHorseAvatar",
        "BusAvatar",
        "MotorcycleAvatar",
        "LorryAvatar",
        "HandcartAvatar",
        "TractorAvatar",
        "SidecarAvatar",
        "YachtAvatar",
        "CartAvatar",
        "FlyingSaucerAvatar",
        "HarvesterAvatar",
        "FormulaRetroAvatar",
        "TruckAvatar",
        "RomanticJacuzzyAvatar",
        "ChopperAvatar",
        "MoonBuggyAvatar",
        "BobsleighAvatar",
        "DriverlessCarAvatar",
        "SnowScooterAvatar"
    };
    
    /// <summary>
    /// Each suspension name needs a sprite named "suspension_" plus the name. Each avatar name
    /// likewise needs "avatar_" plus the name.
    /// </summary>
    public static readonly string[] suspensionItems = new string[] {
        "Wheel",
        "WheelMiddle"
    };

    //--------------------------------------------------------------------------
    //  PRIVATE VARIABLES
    //--------------------------------------------------------------------------
    Sprite[] _avatarSprites;
    Sprite[] _suspensionSprites;


    //--------------------------------------------------------------------------
    //  CONSTRUCTOR
    //--------------------------------------------------------------------------
    public SparePalette()
    {
    }

    //--------------------------------------------------------------------------
    //  PRIVATE METHODS
    //--------------------------------------------------------------------------
    Sprite getAvatarSpriteByName(string name)
    {
        // Linear search. The first exact name match is returned, and a missing sprite throws,
        // which stops Start.
        for (int i = 0; i < _avatarSprites.Length; ++i) {
            Sprite sprite = _avatarSprites[i];
            if (sprite.name == "avatar_" + name)
                return sprite;
        }
        throw new UnityException("Cannot find sprite for spare '" + name + "'.");
    }

    Sprite getSuspensionSpriteByName(string name)
    {
        for (int i = 0; i < _suspensionSprites.Length; ++i) {
            Sprite sprite = _suspensionSprites[i];
            if (sprite.name == "suspension_" + name)
                return sprite;
        }
        throw new UnityException("Cannot find sprite for spare '" + name + "'.");
    }
    
    //--------------------------------------------------------------------------
    //  OVERRIDEN METHODS
    //--------------------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        _avatarSprites = Resources.LoadAll<Sprite>("Gui/avatar");
        _suspensionSprites = Resources.LoadAll<Sprite>("Gui/suspension");

        // With 28 avatars and 2 suspensions, the combined length of 30 lets the base scroll run
        // from 0 to 20. This matches the 30 renderers created in Start.
        _items = new string[avatarItems.Length + suspensionItems.Length];
        avatarItems.CopyTo(_items, 0);
        suspensionItems.CopyTo(_items, avatarItems.Length);
    }

    protected override void Start()
    {
        base.Start();

        // Suspensions are added before avatars, so they occupy the first two places on the first
        // page.
        for (int i = 0; i < suspensionItems.Length; ++i) {
            string name = suspensionItems[i];
            Sprite icon = getSuspensionSpriteByName(name);

            addItem(name, icon, Spare.ItemType.Suspension);
        }
        for (int i = 0; i < avatarItems.Length; ++i) {
            string name = avatarItems[i];
            Sprite icon = getAvatarSpriteByName(name);

            addItem(name, icon, Spare.ItemType.Avatar);
        }

        updateList();
    }
}

}
