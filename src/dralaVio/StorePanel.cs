/*
 * The spare-pack store panel. A click on an item builds the pack identifier from its index and
 * completes the purchase as successful. Completion adds the pack, marks the palettes for redraw,
 * closes the store and opens the thank-you panel with that pack's contents. A failed completion
 * only logs a message.
 */
using galveLix;
using dralaVio;
using UnityEngine;

namespace dralaVio
{
public class StorePanel : Panel
{
    //--------------------------------------------------------------------------
    //  CONSTRUCTOR
    //--------------------------------------------------------------------------
    public StorePanel()
    {
    }

    //--------------------------------------------------------------------------
    //  EVENT HANDLERS
    //--------------------------------------------------------------------------
    void onPurchaseComplete(bool success, string identifier)
    {
        Console.trace("BankPanel::onPurchaseComplete(): success="+success+", identifier=" + identifier);

        if (success) {	       	    
    	    // The pack is added before the palettes are invalidated, so the redraw on the next
    	    // frame shows the new counts.
    	    SpareManager.instance.addSparePack(identifier);
    	    Workshop.instance.menu.invalidatePalettes();

            // The store closes before the thank-you panel opens, so only one of the two is open at
            // a time.
            close();
            Workshop.instance.menu.storeGratitudePanel.open(SpareManager.instance.getSparePack(identifier));
        }
        else {
           Console.trace("Purchase fails."); 
        }
    }

    //--------------------------------------------------------------------------
    //  PUBLIC METHODS
    //--------------------------------------------------------------------------
    public void okButtonClick()
    {
        close();
    }

    public void itemClick(int sparePackIndex)
    {
	    // Example: index 3 becomes "sparePack_3" and is granted straight away.
	    onPurchaseComplete(true, "sparePack_"+sparePackIndex);
    }

    //--------------------------------------------------------------------------
    //  OVERRIDEN METHODS
    //--------------------------------------------------------------------------
    public override void open()
    {
        base.open();

    	Transform itemsContainerTransform = transform.FindChild("Items");
        for (int i = 0; i < itemsContainerTransform.childCount; ++i) {            
            Transform itemTransform = itemsContainerTransform.GetChild(i);
        }
    }

    public void Awake()
    {
    }
}

}
