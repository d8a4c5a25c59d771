/*
 * The share panel. On open it captures a screenshot immediately through the PaparazzoController
 * and shows it in the preview. It also schedules the share to start 1.5 s later, which close
 * cancels. Sharing writes the preview texture to a PNG file in persistent storage. The file path
 * and localized texts then go to the Android native share intent.
 */
using branoren;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Prime31;

namespace dralaVio
{
public class SharePanel : Panel
{
    public PaparazzoController paparazzo;

    ShareItemRenderer _itemRenderer;

    //--------------------------------------------------------------------------
    //  CONSTRUCTOR
    //--------------------------------------------------------------------------
    public SharePanel()
    {
    }

    //--------------------------------------------------------------------------
    //  PUBLIC METHODS
    //--------------------------------------------------------------------------
    void nativeShareInvoke(){
        shareItem(transform.FindChild("ShareItemRenderer"));
    }
    public override void close()
    {
        base.close();
        
        // Closing within 1.5 s of opening stops the automatic share.
        if (IsInvoking("nativeShareInvoke"))
            CancelInvoke("nativeShareInvoke");
    }

    public override void open()
    {
        base.open();

        string content = "Vehicle ";

        // A delay of 0 makes activate render at once, so the read on the next line gets this
        // frame's capture.
        paparazzo.activate(0, content, Camera.main.backgroundColor);
        ScreenshotData screenshotData = paparazzo.getScreenShotData();
        _itemRenderer.setItem(screenshotData.texture, screenshotData);

        // Only one pending share is scheduled even if open is called again within 1.5 s.
        if (!IsInvoking("nativeShareInvoke"))
            Invoke("nativeShareInvoke", 1.5f);
    }

    void shareItem(Transform iconTransform){
        Console.trace("shareItem(): " + iconTransform.name);        

        ShareItemRenderer shareItemRenderer = iconTransform.GetComponent<ShareItemRenderer>();
        Transform imageTransform = iconTransform.FindChild("RawImage");
        RawImage image = imageTransform.GetComponent<RawImage>();

        string path = Application.persistentDataPath + "/ShareScreenShot.png";

        // The RawImage holds the Texture2D from ScreenshotData, which readPixels has made
        // CPU-readable, so it can be encoded.
        Texture2D texture = image.texture as Texture2D;
        byte[] bytes = texture.EncodeToPNG();
        // FileMode.Create replaces the previous screenshot each time, so one file is reused.
        FileStream file = File.Open(path, FileMode.Create);
        BinaryWriter binary = new BinaryWriter(file);
        binary.Write(bytes);
        file.Close();

        string inviteTitle = shareItemRenderer.label;
        string shareText = shareItemRenderer.shareText;
        Console.trace("shareLabel = " + inviteTitle);
        Console.trace("shareText = " + shareText);

        EtceteraAndroid.shareWithNativeShareIntent(shareText, "Out of Brakes", inviteTitle, path);
    }

    public void okButtonClick()
    {
        close();

        SoundPlayer.instance.play("ButtonClick");
    }

    public void shareButtonClick()
    {
        // Continues only when the base Panel's invalidateEvent returns true.
        if (! invalidateEvent())
            return;

        shareItem(transform.FindChild("ShareItemRenderer"));
    }

    //--------------------------------------------------------------------------
    //  OVERRIDEN METHODS
    //--------------------------------------------------------------------------
    public void Awake()
    {        
        _itemRenderer = transform.FindChild("ShareItemRenderer").GetComponent<ShareItemRenderer>();
    }

}

}
