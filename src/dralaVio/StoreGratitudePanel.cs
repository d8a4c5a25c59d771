/*
 * A thank-you panel shown after a spare pack is granted. Opening it shows the panel and runs
 * applyLocale, and the OK button closes it.
 */
using branoren;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace dralaVio
{
public class StoreGratitudePanel : Panel
{
    //--------------------------------------------------------------------------
    //  CONSTRUCTOR
    //--------------------------------------------------------------------------
    public StoreGratitudePanel()
    {
    }

    //--------------------------------------------------------------------------
    //  PUBLIC METHODS
    //--------------------------------------------------------------------------
    public void okButtonClick()
    {
        close();
    }

    /// <summary>
    /// StorePanel.onPurchaseComplete calls this with SpareManager's table for the granted pack.
    /// </summary>
    public void open(Dictionary<string, int> spareTable)
    {
        base.open();
        applyLocale();
    }

    public void applyLocale()
    {
    }
}

}
