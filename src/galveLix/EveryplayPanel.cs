/*
 * Runs the Everyplay recording panel. open subscribes to Everyplay's events and sets the
 * start/stop buttons from the current recording state, and close unsubscribes them. The recording
 * callbacks swap the button pair. Stopping also reveals the share button and opens the sharing
 * modal after 0.25 s. The face cam toggle starts or stops a session directly when permission is
 * held. Otherwise it requests permission and leaves a pending start, which the permission callback
 * carries out. open uses the button references found in OnEnable, so the object must have been
 * enabled first.
 */
using System.Collections.Generic;
using branoren;
using UnityEngine;
using UnityEngine.UI;

namespace galveLix
{
  public class EveryplayPanel : MenuPanel
  {
    private Transform startRecordTransform;
    private Transform stopRecordTransform;
    private Toggle faceCamToggleButton;
    private InfoLine infoLine;
    private Transform everyplayTransform;
    private Transform shareTransform;

    private bool faceCamPermissionGranted;
    private bool startFaceCamWhenPermissionGranted;

    private void RecordingStarted()
    {
      Console.trace("RecordingStarted");

      startRecordTransform.gameObject.SetActive(false);
      stopRecordTransform.gameObject.SetActive(true);
    }

    private void RecordingStopped()
    {
      Console.trace("RecordingStopped");

      startRecordTransform.gameObject.SetActive(true);
      stopRecordTransform.gameObject.SetActive(false);
      shareTransform.gameObject.SetActive(true);

      // The IsInvoking check stops several stop events within 0.25 s from queuing more than one
      // sharing modal.
      if (!IsInvoking("showSharingInvoker")) Invoke("showSharingInvoker", 0.25f);
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it silently breaks the delayed sharing modal.
    /// </summary>
    private void showSharingInvoker()
    {
      Everyplay.ShowSharingModal();
    }

    /// <summary>
    /// Only logs; readiness does not change the buttons.
    /// </summary>
    private void ReadyForRecording(bool enabled)
    {
      Console.trace("ReadyForRecording(): " + enabled);
    }

    /// <summary>
    /// Stores the result for faceCameraButtonClick. A pending start is cleared only once a session
    /// is actually running, so if the start fails, a later grant tries again.
    /// </summary>
    private void FaceCamRecordingPermission(bool granted)
    {
      Console.trace("FaceCamRecordingPermission(): " + granted);

      faceCamPermissionGranted = granted;

      if (granted && startFaceCamWhenPermissionGranted)
      {
        Everyplay.FaceCamStartSession();
        if (Everyplay.FaceCamIsSessionRunning()) startFaceCamWhenPermissionGranted = false;
      }
    }

    /// <summary>
    /// Adds the handlers on every open. Each open needs a matching close, because delegates
    /// subscribed twice fire twice.
    /// </summary>
    public override void open(float delay = 0.0f, Dictionary<string, object> data = null)
    {
      base.open(delay, data);

      Everyplay.RecordingStarted += RecordingStarted;
      Everyplay.RecordingStopped += RecordingStopped;
      Everyplay.ReadyForRecording += ReadyForRecording;
      Everyplay.FaceCamRecordingPermission += FaceCamRecordingPermission;

      Console.trace("Everyplay.IsRecordingSupported() = " + Everyplay.IsRecordingSupported());

      // Sets the buttons from the live state, since events fired while the panel was closed were
      // never received.
      bool isRecording = Everyplay.IsRecording();
      startRecordTransform.gameObject.SetActive(!isRecording);
      stopRecordTransform.gameObject.SetActive(isRecording);

      // When recording is unsupported, both buttons are shown but disabled.
      startRecordTransform.GetComponent<Button>().interactable = Everyplay.IsRecordingSupported();
      stopRecordTransform.GetComponent<Button>().interactable = Everyplay.IsRecordingSupported();
    }

    /// <summary>
    /// Removes exactly the handlers open added.
    /// </summary>
    public override void close()
    {
      base.close();

      Everyplay.RecordingStarted -= RecordingStarted;
      Everyplay.RecordingStopped -= RecordingStopped;
      Everyplay.ReadyForRecording -= ReadyForRecording;
      Everyplay.FaceCamRecordingPermission -= FaceCamRecordingPermission;
    }

    public void everyplayButtonClick()
    {
      mainMenu.buttonClick.Play();

      Everyplay.Show();
      AnalyticsDecorator.instance.everyplayCommunity();
    }

    public void shareButtonClick()
    {
      mainMenu.buttonClick.Play();

      Everyplay.PlayLastRecording();
      AnalyticsDecorator.instance.everyplayShare();
    }

    public void startRecordButtonClick()
    {
      mainMenu.buttonClick.Play();

      Everyplay.StartRecording();
      AnalyticsDecorator.instance.everyplayRecord();
    }

    public void stopRecordButtonClick()
    {
      mainMenu.buttonClick.Play();

      Everyplay.StopRecording();
    }

    /// <summary>
    /// Reads the toggle's new state. On starts a session if none is running; off stops a running
    /// one. Without permission, it only requests it and marks a start as pending, and
    /// FaceCamRecordingPermission performs that start when permission is granted.
    /// </summary>
    public void faceCameraButtonClick()
    {
      mainMenu.buttonClick.Play();

      if (faceCamPermissionGranted)
      {
        if (faceCamToggleButton.isOn)
        {
          if (!Everyplay.FaceCamIsSessionRunning())
          {
            Everyplay.FaceCamStartSession();
            AnalyticsDecorator.instance.everyplayCamera();
          }
        }
        else
        {
          if (Everyplay.FaceCamIsSessionRunning())
            Everyplay.FaceCamStopSession();
        }
      }
      else
      {
        Everyplay.FaceCamRequestRecordingPermission();
        startFaceCamWhenPermissionGranted = true;
      }
    }

    /// <summary>
    /// Runs once per object: it resets the toggle and hides the share button, which only
    /// RecordingStopped shows again.
    /// </summary>
    public override void Awake()
    {
      base.Awake();

      Transform firstRow = layoutTransform.FindChild("FirstRow");
      Transform secondRow = layoutTransform.FindChild("SecondRow");

      faceCamToggleButton = secondRow.FindChild("FaceCamToggleButton").GetComponent<Toggle>();
      faceCamToggleButton.isOn = false;

      shareTransform = firstRow.FindChild("ShareButton");
      shareTransform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Looks up the child controls again on every enable, including the toggle and share button
    /// already found in Awake, and refreshes the localized label.
    /// </summary>
    public override void OnEnable()
    {
      base.OnEnable();

      Transform firstRow = layoutTransform.FindChild("FirstRow");
      Transform secondRow = layoutTransform.FindChild("SecondRow");
      Transform infoLineTransform = layoutTransform.FindChild("InfoLine");

      infoLine = infoLineTransform.GetComponent<InfoLine>();
      infoLine.text = LocaleManager.getString("everyplay_label");

      startRecordTransform = firstRow.FindChild("StartRecordButton");
      stopRecordTransform = firstRow.FindChild("StopRecordButton");

      everyplayTransform = secondRow.FindChild("EveryplayButton");

      faceCamToggleButton = secondRow.FindChild("FaceCamToggleButton").GetComponent<Toggle>();

      shareTransform = firstRow.FindChild("ShareButton");
    }
  }
}
