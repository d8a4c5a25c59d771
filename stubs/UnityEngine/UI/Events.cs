// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent / UnityEvent<T0> (runtime listeners, invoked in order).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		internal List<Delegate> _calls = new List<Delegate>();
		// the component whose field holds this event; Instantiate copies the reference, so a clone makes its own copy on first use
		internal Object _owner;

		internal static T Owned<T>(ref T ev, Object owner) where T : UnityEventBase, new()
		{
			if (ev == null) ev = new T();
			else if (!ReferenceEquals(ev._owner, owner) && !ReferenceEquals(ev._owner, null))
			{
				T copy = new T();
				copy._calls.AddRange(ev._calls);
				ev = copy;
			}
			ev._owner = owner;
			return ev;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { _calls.Add(call); }
		public void Invoke()
		{
			foreach (Delegate d in _calls.ToArray()) ((UnityAction)d)();
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { _calls.Add(call); }
		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in _calls.ToArray()) ((UnityAction<T0>)d)(arg0);
		}
	}
}
