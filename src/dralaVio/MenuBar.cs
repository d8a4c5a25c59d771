/*
 * Handles the workshop menu bar buttons. Most handlers open a panel or run a document command
 * through the Workshop singleton, then play a click sound. Play fades the screen and loads the
 * "main" scene when the fade ends. Reset asks for confirmation first and runs ResetDocument only
 * on OK. Purchase and reset-to-default change spare counts or the document, then mark the palettes
 * for a redraw on the next frame.
 */
using branoren;
using galveLix;
using UnityEngine;
using Prime31;
using UnityEngine.UI;
// For Workshop Scene Load
using UnityEngine.SceneManagement;

namespace dralaVio
{

public class MenuBar : MonoBehaviour
{
    InputField _vehicleInput;

    //--------------------------------------------------------------------------
    //  CONSTRUCTOR
    //--------------------------------------------------------------------------
    public MenuBar()
    {
    }

    //--------------------------------------------------------------------------
    //  PUBLIC METHODS
    //--------------------------------------------------------------------------
    public void helpButtonClick()
    {
        Workshop.instance.menu.helpPanel.open();

        Console.trace("helpButtonClick()");

        SoundPlayer.instance.play("ButtonClick");
    }

    public void playButtonClick()
    {
        Console.trace("playButtonClick()");

        // The completion handler is attached, and the fade started, only when no handler is
        // attached yet. Repeated clicks during a fade therefore don't stack subscriptions. The
        // analytics call and the sound below still run on every click.
        if (ScreenOverlay.instance.onCompleteEvent == null) {
            ScreenOverlay.instance.onCompleteEvent += onScreenFadeNewGameComplete;
            ScreenOverlay.instance.fadeIn(0.5f);
        }
        AnalyticsDecorator.instance.finishGame("Workshop");

        SoundPlayer.instance.play("ButtonClick");
    }

    void onScreenFadeNewGameComplete()
    {
        // The handler detaches itself before the scene loads, so the overlay is left with no
        // subscriber.
        ScreenOverlay.instance.onCompleteEvent -= onScreenFadeNewGameComplete;

        SceneManager.LoadScene("main");
    }    

    public void resetButtonClick()
    {
        // The handler is attached just before opening the panel and removes itself on close, so
        // each open gets one answer.
        Workshop.instance.menu.resetConfirmationPanel.onCloseEvent += onResetClose;
        Workshop.instance.menu.resetConfirmationPanel.open();

        SoundPlayer.instance.play("ButtonClick");
    }

    void onResetClose(ConfirmationPanel.ActionType type)
    {
        Workshop.instance.menu.resetConfirmationPanel.onCloseEvent -= onResetClose;

        // Any action other than OK closes the panel without changing the document.
        if (type == ConfirmationPanel.ActionType.OK) {
            ICommand cmd = new ResetDocument(Workshop.instance);
            cmd.execute();
        }
    }

    public void resetDefaultButtonClick()
    {
        Console.warning("SlotManager.instance.slotBlueprint: " + SlotManager.instance.slotBlueprint);

        // The matrix is cleared first. Then the default document is applied and the blueprint JSON
        // from SlotManager is loaded on top of it. Finally the palettes are marked for redraw so
        // their counts match.
        Workshop.instance.matrix.clear();

        ICommand cmd = new DefaultDocument(Workshop.instance, 1);
        cmd.execute();

        Workshop.instance.matrix.fromJsonString(SlotManager.instance.slotBlueprint);
        Workshop.instance.menu.invalidatePalettes();

        SoundPlayer.instance.play("ButtonClick");
    }

    public void purchaseButtonClick()
    {
        // Adds the fixed pack "sparePack_2" directly. The palettes redraw their counts on the next
        // frame through invalidatePalettes.
        SpareManager.instance.addSparePack("sparePack_2");

        Workshop.instance.menu.invalidatePalettes();

        SoundPlayer.instance.play("ButtonClick");
    }

    public void shareButtonClick()
    {
        Workshop.instance.menu.sharePanel.open();

        Console.trace("shareButtonClick()");

        SoundPlayer.instance.play("CreatePreview");
    }

    public void storeButtonClick()
    {
        Workshop.instance.menu.storePanel.open();

        Console.trace("storeButtonClick()");

        SoundPlayer.instance.play("ButtonClick");
    }

    //--------------------------------------------------------------------------
    //  OVERRIDEN METHODS
    //--------------------------------------------------------------------------
    void Awake()
    {
        _vehicleInput = transform.FindChild("NameInputField").GetComponent<InputField>();
    }
}

}
