// Stand-in for Unity's UnityEngine.GameObject: name, tag, layer, active state (SetActive runs Awake/OnEnable/OnDisable at once),
// components (AddComponent, GetComponent / GetComponentsInChildren by base type or interface), Find by name/path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		internal bool _isAsset;        // a registered resource template: never part of a scene
		internal bool _dontDestroy;    // DontDestroyOnLoad root
		internal bool _visible;        // OnBecameVisible sent
		private string _tag = "Untagged";

		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			Engine.Register(this);
			if (components != null) foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return _transform; } }
		/// <summary>
		/// Any int is stored as the layer in this stub; Unity logs an error for a layer outside 0
		/// to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// The setter stores any string in this stub; Unity throws a UnityException when the tag is
		/// not defined in the project's tag list.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value; } }
		public bool CompareTag(string tag) { return _tag == tag; }

		// a registered template stays inactive inside; its own flag is what its clones get
		public bool activeSelf { get { return _isAsset ? Engine.TemplateActive(this) : _activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (_destroyed) return false;
				for (Transform t = _transform; t != null; t = t._parent)
				{
					if (!t._gameObject._activeSelf) return false;
				}
				return true;
			}
		}
		public void SetActive(bool value)
		{
			if (_isAsset) { Engine.SetTemplateActive(this, value); return; }
			if (_destroyed || _activeSelf == value) return;
			_activeSelf = value;
			Engine.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (_destroyed) return null;
			Component c = Engine.AddComponentRaw(this, componentType);
			Engine.SyncObject(this);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
			{
				if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(this, typeof(T), includeInactive, list);
			return list.ToArray();
		}

		private static void Collect<T>(GameObject go, Type type, List<T> list)
		{
			foreach (Component c in go._components)
			{
				if (!c._destroyed && type.IsInstanceOfType(c)) list.Add((T)(object)c);
			}
		}
		private static void CollectInChildren<T>(GameObject go, Type type, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			Collect(go, type, list);
			foreach (Transform child in go._transform._children) CollectInChildren(child._gameObject, type, includeInactive, list);
		}

		// an active object by name, or by path "A/B/C" from a root
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Engine.SceneObjects())
				{
					if (go._transform._parent != null || go.name != rootName) continue;
					Transform t = slash < 0 ? go._transform : go._transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}
	}
}
