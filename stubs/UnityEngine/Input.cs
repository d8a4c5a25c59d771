// Stand-in for Unity's UnityEngine.Input (axes, keys, left mouse button, touches, inputString as the host sets them through
// StandIn; "down"/"up" edges last one frame; "Mouse X"/"Mouse Y", unless set, follow the mouse's movement in the frame
// while its button is held)
// and the Touch struct / TouchPhase enum.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
		internal static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
		internal static Vector3 _mousePosition, _mouseDelta;
		internal static bool _mouseHeld, _mouseDown, _mouseUp;
		internal static Touch[] _touches = new Touch[0];
		internal static string _inputString = "";

		public static float GetAxis(string axisName)
		{
			float v;
			if (_axes.TryGetValue(axisName, out v)) return v;
			// Unity's default mouse axes: the movement in pixels times a sensitivity of 0.1
			if (axisName == "Mouse X") return _mouseDelta.x * 0.1f;
			if (axisName == "Mouse Y") return _mouseDelta.y * 0.1f;
			return 0f;
		}
		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }

		public static Vector3 mousePosition { get { return _mousePosition; } }
		public static bool GetMouseButton(int button) { return button == 0 && _mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && _mouseUp; }

		public static int touchCount { get { return _touches.Length; } }
		public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
		public static Touch GetTouch(int index) { return _touches[index]; }

		public static string inputString { get { return _inputString; } }

		internal static void SetKey(KeyCode key, bool down)
		{
			if (down == _held.Contains(key)) return;
			if (down) { _held.Add(key); _down.Add(key); }
			else { _held.Remove(key); _up.Add(key); }
		}
		internal static void SetMouse(Vector3 position, bool buttonDown)
		{
			// a press at a new point finds the pointer already there: only a move while held counts
			if (_mouseHeld) _mouseDelta += position - _mousePosition;
			_mousePosition = position;
			if (buttonDown == _mouseHeld) return;
			_mouseHeld = buttonDown;
			if (buttonDown) _mouseDown = true; else _mouseUp = true;
		}
		// after every frame: edges and the typed string are gone
		internal static void EndFrame()
		{
			_down.Clear();
			_up.Clear();
			_mouseDown = _mouseUp = false;
			_mouseDelta = Vector3.zero;
			_inputString = "";
		}
		internal static void Reset()
		{
			EndFrame();
			_axes.Clear();
			_held.Clear();
			_mousePosition = Vector3.zero;
			_mouseHeld = false;
			_touches = new Touch[0];
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}
}
