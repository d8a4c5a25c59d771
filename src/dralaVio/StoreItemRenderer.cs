/*
 * Shows one store offer. The identifier and amount are public fields set on the object. Start
 * writes the amount, formatted by NumberFormatter, into the "AmountLabel" child.
 */
using branoren;
using UnityEngine;
using UnityEngine.UI;

namespace dralaVio
{
public class StoreItemRenderer : MonoBehaviour
{
    //--------------------------------------------------------------------------
    //  PUBLIC VARIALBES
    //--------------------------------------------------------------------------
    public string identifier = "";
    public int amount;


    //--------------------------------------------------------------------------
    //  CONSTRUCTOR
    //--------------------------------------------------------------------------
    public StoreItemRenderer()
    {
    }
    
    //--------------------------------------------------------------------------
    //  OVERRIDEN METHODS
    //--------------------------------------------------------------------------
    public void Start(){
        Text amountLabel = transform.FindChild("AmountLabel").GetComponent<Text>();
        Text titleLabel = transform.FindChild("Label").GetComponent<Text>();

        // This runs only once in Start, so changing amount later does not update the label.
        amountLabel.text = NumberFormatter.format(amount);
    }
}

}
