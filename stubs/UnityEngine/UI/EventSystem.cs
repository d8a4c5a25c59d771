// Stand-in for Unity's UnityEngine.EventSystems (UIBehaviour, EventSystem, pointer-click handling) and UnityEngine.ICanvasRaycastFilter.
// Nothing is hit-tested: the host says whether the pointer is over UI with EventSystem.pointerOverUI, and clicks a
// Button/Toggle by calling its OnPointerClick.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public interface ICanvasRaycastFilter
	{
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		private static EventSystem _current;

		// host-only: true while the (mouse or touch) pointer is over an active, raycast-target UI element
		public static bool pointerOverUI;

		// the enabled EventSystem of the scene; if the scene has none, one is made on first use
		public static EventSystem current
		{
			get
			{
				if (_current == null) _current = new GameObject("EventSystem").AddComponent<EventSystem>();
				return _current;
			}
			set { _current = value; }
		}

		private void OnEnable() { _current = this; }
		private void OnDisable() { if (_current == this) _current = null; }

		// without an id the mouse (-1) is asked for, which is over nothing while fingers touch: a touch is asked for by its fingerId
		public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
		public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI && (pointerId != -1 || Input.touchCount == 0); }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}
}
