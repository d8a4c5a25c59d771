// Stand-in for Unity's UnityEngine.Object: names, Unity's "fake null" (a destroyed object equals null), Destroy (end of frame),
// Instantiate (deep clone of a hierarchy), FindObjectsOfType, DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int _nextId = 1;
		private string _name = "";
		private int _instanceId = _nextId++;
		internal bool _destroyed;

		public Object() { }

		public string name
		{
			get { return GetObjectName(); }
			set { SetObjectName(value); }
		}
		internal virtual string GetObjectName() { return _name; }
		internal virtual void SetObjectName(string value) { _name = value ?? ""; }

		public int GetInstanceID() { return _instanceId; }

		// fake null: a destroyed object compares equal to null and converts to false
		private static bool IsNull(Object o) { return (object)o == null || o._destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && _destroyed); }
		public override int GetHashCode() { return _instanceId; }
		public override string ToString() { return _destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		// Destroy takes effect at the end of the current frame
		public static void Destroy(Object obj) { Engine.DestroyLater(obj); }
		public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, false); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, false); }

		// active objects of the current scene (and of DontDestroyOnLoad objects) only
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (go is T) { found.Add(go as T); continue; }
				foreach (Component c in go._components)
				{
					if (!c._destroyed && c is T) found.Add(c as T);
				}
			}
			return found.ToArray();
		}
		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		internal Object ShallowClone() { return (Object)MemberwiseClone(); }
		internal void NewIdentity() { _instanceId = _nextId++; _destroyed = false; }
	}
}
