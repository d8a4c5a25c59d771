using System;
using System.Collections.Generic;

namespace branoren
{
	/// <summary>
	/// The listener table behind MonoBehaviourDispatcher and Timer, after AS3's EventDispatcher.
	/// A listener is added once per type; dispatching sets the event's target and calls the
	/// listeners in the order they were added, over a copy of the list, so a listener may remove
	/// itself or others while the event is dispatched (as in AS3, a listener removed during a
	/// dispatch is still called by that dispatch).
	/// </summary>
	public class EventDispatcher
	{
		private Dictionary<string, List<Action<CustomEvent>>> _listeners = new Dictionary<string, List<Action<CustomEvent>>>();
		private object _target;

		public EventDispatcher(object target = null)
		{
			_target = target ?? this;
		}

		public void addEventListener(string type, Action<CustomEvent> listener)
		{
			List<Action<CustomEvent>> list;
			if (!_listeners.TryGetValue(type, out list)) {
				list = new List<Action<CustomEvent>>();
				_listeners[type] = list;
			}
			if (!list.Contains(listener)) {
				list.Add(listener);
			}
		}

		public void removeEventListener(string type, Action<CustomEvent> listener)
		{
			List<Action<CustomEvent>> list;
			if (_listeners.TryGetValue(type, out list)) {
				list.Remove(listener);
			}
		}

		public bool hasEventListener(string type)
		{
			List<Action<CustomEvent>> list;
			return _listeners.TryGetValue(type, out list) && list.Count > 0;
		}

		public void dispatchEvent(CustomEvent e)
		{
			e.target = _target;

			List<Action<CustomEvent>> list;
			if (!_listeners.TryGetValue(e.type, out list)) {
				return;
			}

			Action<CustomEvent>[] listeners = list.ToArray();
			for (int i = 0; i < listeners.Length; i++) {
				listeners[i](e);
			}
		}
	}
}
