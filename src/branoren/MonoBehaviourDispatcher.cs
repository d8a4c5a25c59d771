using System;
using UnityEngine;

namespace branoren
{
	/// <summary>
	/// A MonoBehaviour that dispatches CustomEvents (AS3 style); the event's target is the
	/// component. Declares no Unity messages, the subclasses declare their own.
	/// The listener table is a private field, which Instantiate does not copy.
	/// </summary>
	public class MonoBehaviourDispatcher : MonoBehaviour
	{
		private EventDispatcher _eventDispatcher;

		private EventDispatcher eventDispatcher {
			get {
				if (_eventDispatcher == null) {
					_eventDispatcher = new EventDispatcher(this);
				}
				return _eventDispatcher;
			}
		}

		public void addEventListener(string type, Action<CustomEvent> listener)
		{
			eventDispatcher.addEventListener(type, listener);
		}

		public void removeEventListener(string type, Action<CustomEvent> listener)
		{
			eventDispatcher.removeEventListener(type, listener);
		}

		public bool hasEventListener(string type)
		{
			return eventDispatcher.hasEventListener(type);
		}

		public void dispatchEvent(CustomEvent e)
		{
			eventDispatcher.dispatchEvent(e);
		}
	}
}
