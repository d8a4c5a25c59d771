// Stand-in for the Everyplay SDK's global Everyplay class (gameplay video recording): recording is supported,
// Start/StopRecording flip IsRecording and raise RecordingStarted/RecordingStopped, ReadyForRecording(true) is raised
// once (to the first listener added), the face-cam permission is granted (answered on a later frame), and
// playback, sharing and community calls only log.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
	private static bool _recording;
	private static bool _hasRecording;
	private static bool _readySent;
	private static bool _faceCamPermission;
	private static bool _faceCamRunning;
	private static Action<bool> _readyForRecording;

	public static event Action RecordingStarted;
	public static event Action RecordingStopped;
	public static event Action<bool> FaceCamRecordingPermission;

	public static event Action<bool> ReadyForRecording
	{
		add
		{
			_readyForRecording += value;
			if (!_readySent)
			{
				_readySent = true;
				value(true);
			}
		}
		remove { _readyForRecording -= value; }
	}

	/// <summary>
	/// Always true in this stub, unlike the Everyplay SDK, which reports whether the device can
	/// record.
	/// </summary>
	public static bool IsRecordingSupported()
	{
		return true;
	}

	public static bool IsRecording()
	{
		return _recording;
	}

	public static void StartRecording()
	{
		if (_recording) return;
		_recording = true;
		Debug.Log("Everyplay.StartRecording()");
		if (RecordingStarted != null) RecordingStarted();
	}

	public static void StopRecording()
	{
		if (!_recording) return;
		_recording = false;
		_hasRecording = true;
		Debug.Log("Everyplay.StopRecording()");
		if (RecordingStopped != null) RecordingStopped();
	}

	public static void PlayLastRecording()
	{
		Debug.Log(_hasRecording ? "Everyplay.PlayLastRecording(): playing the last recording" : "Everyplay.PlayLastRecording(): nothing recorded yet");
	}

	public static void Show()
	{
		Debug.Log("Everyplay.Show(): community view");
	}

	public static void ShowSharingModal()
	{
		Debug.Log(_hasRecording ? "Everyplay.ShowSharingModal(): sharing the last recording" : "Everyplay.ShowSharingModal(): nothing recorded yet");
	}

	public static void FaceCamRequestRecordingPermission()
	{
		Debug.Log("Everyplay.FaceCamRequestRecordingPermission()");
		// Granted on a later frame without asking, unlike the SDK, where the user is asked and can
		// refuse.
		PluginRunner.later(grantFaceCamPermission);
	}

	private static void grantFaceCamPermission()
	{
		_faceCamPermission = true;
		if (FaceCamRecordingPermission != null) FaceCamRecordingPermission(true);
	}

	public static bool FaceCamIsSessionRunning()
	{
		return _faceCamRunning;
	}

	public static void FaceCamStartSession()
	{
		if (!_faceCamPermission)
		{
			Debug.Log("Everyplay.FaceCamStartSession(): no recording permission");
			return;
		}
		_faceCamRunning = true;
		Debug.Log("Everyplay.FaceCamStartSession()");
	}

	public static void FaceCamStopSession()
	{
		_faceCamRunning = false;
		Debug.Log("Everyplay.FaceCamStopSession()");
	}
}
