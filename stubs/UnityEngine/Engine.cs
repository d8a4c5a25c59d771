// Stand-in for the Unity player loop (internal): the object registry, the lifecycle (Awake, OnEnable, Start, Update, FixedUpdate,
// LateUpdate, OnDisable, OnDestroy), messages found by name on the script's class chain (any visibility), deferred destruction,
// Instantiate's deep clone, resources and scene loading. The host drives it through StandIn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable SYSLIB0050 // Unity's serialization rules read [Serializable] / [NonSerialized]

namespace UnityEngine
{
	internal static class Engine
	{
		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		private static readonly List<Collider> _colliders = new List<Collider>();
		private static readonly List<Rigidbody> _rigidbodies = new List<Rigidbody>();
		private static readonly List<MonoBehaviour> _pendingStarts = new List<MonoBehaviour>();
		private static readonly List<Object> _pendingDestroy = new List<Object>();
		private static readonly HashSet<Object> _destroying = new HashSet<Object>();
		private static bool _dirty;
		private static int _suspend;          // > 0: scene build or clone under construction, no messages yet
		private static double _fixedAccumulator;

		internal static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		private static string _currentScene = "";
		private static string _pendingScene;

		private static readonly List<string> _resourceOrder = new List<string>();
		private static readonly Dictionary<string, Object> _resources = new Dictionary<string, Object>();
		private static readonly Dictionary<GameObject, bool> _templateActive = new Dictionary<GameObject, bool>();

		internal static string CurrentScene { get { return _currentScene; } }

		// ---- registry -----------------------------------------------------------------------
		internal static void Register(GameObject go) { _objects.Add(go); }

		private static bool InScene(GameObject go) { return !go._destroyed && !go._transform.root._gameObject._isAsset; }

		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in _objects)
			{
				if (InScene(go)) list.Add(go);
			}
			return list;
		}
		internal static List<GameObject> Roots()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in _objects)
			{
				if (!go._destroyed && go._transform._parent == null && !go._isAsset) list.Add(go);
			}
			return list;
		}
		internal static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in _colliders)
			{
				if (Physics.Live(c)) list.Add(c);
			}
			return list;
		}
		internal static List<Rigidbody> LiveRigidbodies()
		{
			List<Rigidbody> list = new List<Rigidbody>();
			foreach (Rigidbody r in _rigidbodies)
			{
				if (!r._destroyed && r._gameObject.activeInHierarchy) list.Add(r);
			}
			return list;
		}
		private static void Compact()
		{
			if (!_dirty) return;
			_dirty = false;
			_objects.RemoveAll(o => o._destroyed);
			_behaviours.RemoveAll(o => o._destroyed);
			_colliders.RemoveAll(o => o._destroyed);
			_rigidbodies.RemoveAll(o => o._destroyed);
			_pendingStarts.RemoveAll(o => o._destroyed);
		}

		internal static GameObject GameObjectOf(Object o)
		{
			if (o is GameObject) return (GameObject)o;
			if (o is Component) return ((Component)o)._gameObject;
			return null;
		}

		// ---- components ---------------------------------------------------------------------
		internal static Component AddComponentRaw(GameObject go, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				throw new ArgumentException("AddComponent: " + type + " is not a concrete Component type");
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(go._transform is RectTransform)) UseRectTransform(go);
				return go._transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = go;
			go._components.Add(c);
			if (c is MonoBehaviour) _behaviours.Add((MonoBehaviour)c);
			if (c is Collider) _colliders.Add((Collider)c);
			if (c is Rigidbody) _rigidbodies.Add((Rigidbody)c);
			// UI components and canvases live on a RectTransform (Unity's RequireComponent)
			if ((type.Namespace == "UnityEngine.UI" || type.Name == "Canvas") && !(go._transform is RectTransform)) UseRectTransform(go);
			return c;
		}

		// replaces the plain Transform by a RectTransform in place (same values, parent, children)
		private static void UseRectTransform(GameObject go)
		{
			Transform old = go._transform;
			RectTransform rt = new RectTransform();
			rt._gameObject = go;
			rt._localPosition = old._localPosition;
			rt._localRotation = old._localRotation;
			rt._localScale = old._localScale;
			rt._parent = old._parent;
			if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
			foreach (Transform child in old._children)
			{
				child._parent = rt;
				rt._children.Add(child);
			}
			old._children.Clear();
			old._parent = null;
			old._destroyed = true;
			go._components[0] = rt;
			go._transform = rt;
		}

		// ---- lifecycle ----------------------------------------------------------------------
		// brings every script in the tree in line with its active/enabled state (Awake, OnEnable, OnDisable)
		internal static void SyncTree(GameObject go)
		{
			if (_suspend > 0 || go._destroyed) return;
			SyncObject(go);
			foreach (Transform child in go._transform._children.ToArray()) SyncTree(child._gameObject);
		}

		internal static void SyncObject(GameObject go)
		{
			if (_suspend > 0 || go._destroyed) return;
			foreach (Component c in go._components.ToArray())
			{
				if (c is MonoBehaviour) SyncBehaviour((MonoBehaviour)c);
			}
			// Visible here means active in the hierarchy with a live Renderer, whereas in Unity
			// OnBecameVisible and OnBecameInvisible follow whether any camera sees the renderer.
			bool visible = go.activeInHierarchy && HasRenderer(go);
			if (visible != go._visible)
			{
				go._visible = visible;
				SendToObject(go, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
			}
		}

		private static bool HasRenderer(GameObject go)
		{
			foreach (Component c in go._components)
			{
				if (c is Renderer && !c._destroyed) return true;
			}
			return false;
		}

		internal static void SyncBehaviour(MonoBehaviour mb)
		{
			if (_suspend > 0 || mb._destroyed || _destroying.Contains(mb)) return;
			if (!mb._awoken && mb._gameObject.activeInHierarchy)
			{
				mb._awoken = true;
				Call(mb, "Awake");
			}
			if (mb._destroyed) return;
			bool want = mb._enabled && mb._gameObject.activeInHierarchy;
			if (want && !mb._onEnabled)
			{
				mb._onEnabled = true;
				if (!mb._started && !mb._pendingStart) { mb._pendingStart = true; _pendingStarts.Add(mb); }
				Call(mb, "OnEnable");
			}
			else if (!want && mb._onEnabled)
			{
				mb._onEnabled = false;
				Call(mb, "OnDisable");
			}
			if (!mb._gameObject.activeInHierarchy && mb._coroutines.Count > 0) mb.StopAllCoroutines();
		}

		// ---- messages -----------------------------------------------------------------------
		private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

		// a method declared on the script's class or its bases up to MonoBehaviour, any visibility;
		// paramCount -1 accepts a message with no parameter or with one
		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			MethodInfo found;
			if (_methods.TryGetValue((type, name, paramCount), out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (paramCount >= 0 ? n == paramCount : n <= 1) { found = m; break; }
				}
				if (found != null) break;
			}
			_methods[(type, name, paramCount)] = found;
			return found;
		}

		internal static void Call(MonoBehaviour mb, string message) { Call(mb, FindMethod(mb.GetType(), message, 0), null); }

		private static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			if (m == null) return;
			try { m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		}

		// the message to every script on the object (disabled ones too, as Unity's trigger messages and SendMessage)
		internal static void SendToObject(GameObject go, string message, object arg)
		{
			if (go._destroyed) return;
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb._destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), message, -1);
				if (m == null) continue;
				Call(mb, m, m.GetParameters().Length == 1 ? new object[] { arg } : null);
			}
		}

		private static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (mb._destroyed || !mb._started || !mb._onEnabled) continue;
				MethodInfo m = FindMethod(mb.GetType(), message, 0);
				if (m != null) Call(mb, m, null);
			}
		}

		private static void RunStarts()
		{
			while (_pendingStarts.Count > 0)
			{
				MonoBehaviour[] list = _pendingStarts.ToArray();
				_pendingStarts.Clear();
				foreach (MonoBehaviour mb in list)
				{
					mb._pendingStart = false;
					if (mb._destroyed || mb._started || !mb._onEnabled) continue;
					mb._started = true;
					Call(mb, "Start");
				}
			}
		}

		private static void RunInvokes()
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (mb._destroyed || mb._invokes.Count == 0) continue;
				foreach (InvokeEntry e in mb._invokes.ToArray())
				{
					int guard = 0;
					while (!e.cancelled && !mb._destroyed && Time._time >= e.due && guard++ < 10000)
					{
						if (e.repeat > 0f) e.due += e.repeat;
						else { e.cancelled = true; mb._invokes.Remove(e); }
						Call(mb, e.method, null);
					}
				}
			}
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (mb._destroyed || mb._coroutines.Count == 0 || !mb._gameObject.activeInHierarchy) continue;
				foreach (Coroutine c in mb._coroutines.ToArray())
				{
					if (c.Ready(endOfFrame)) c.Step();
				}
			}
		}

		// ---- the frame ----------------------------------------------------------------------
		internal static void Frame(float dt)
		{
			try
			{
				Time.BeginFrame(dt);
				RunStarts();
				_fixedAccumulator += Time._deltaTime;
				while (_fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
				{
					float step = Time.fixedDeltaTime;
					_fixedAccumulator -= step;
					Time._fixedTime += step;
					Time._inFixedStep = true;
					try
					{
						CallAll("FixedUpdate");
						Physics.Step(step);
					}
					finally { Time._inFixedStep = false; }
				}
				RunStarts();
				CallAll("Update");
				RunInvokes();
				RunCoroutines(false);
				CallAll("LateUpdate");
				RunCoroutines(true);
				ProcessDestroys();
				if (_pendingScene != null)
				{
					string scene = _pendingScene;
					_pendingScene = null;
					LoadSceneNow(scene);
				}
			}
			finally
			{
				Input.EndFrame();
			}
		}

		// ---- destruction --------------------------------------------------------------------
		internal static void DestroyLater(Object obj)
		{
			if (obj == null || _pendingDestroy.Contains(obj)) return;
			_pendingDestroy.Add(obj);
		}

		private static void ProcessDestroys()
		{
			while (_pendingDestroy.Count > 0)
			{
				Object[] list = _pendingDestroy.ToArray();
				_pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			Compact();
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj._destroyed || _destroying.Contains(obj)) return;
			_destroying.Add(obj);
			try
			{
				if (obj is GameObject)
				{
					GameObject go = (GameObject)obj;
					List<GameObject> tree = new List<GameObject>();
					CollectTree(go, tree);
					foreach (GameObject g in tree)
					{
						foreach (Component c in g._components.ToArray())
						{
							MonoBehaviour mb = c as MonoBehaviour;
							if (mb != null && mb._onEnabled && !mb._destroyed) { mb._onEnabled = false; Call(mb, "OnDisable"); }
						}
					}
					foreach (GameObject g in tree)
					{
						foreach (Component c in g._components.ToArray())
						{
							MonoBehaviour mb = c as MonoBehaviour;
							if (mb != null && mb._awoken && !mb._destroyed) Call(mb, "OnDestroy");
						}
					}
					Transform parent = go._transform._parent;
					if (parent != null) parent._children.Remove(go._transform);
					foreach (GameObject g in tree)
					{
						g._destroyed = true;
						foreach (Component c in g._components) MarkDestroyed(c);
					}
				}
				else if (obj is Transform)
				{
					Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
				}
				else if (obj is Component)
				{
					Component c = (Component)obj;
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb._onEnabled) { mb._onEnabled = false; Call(mb, "OnDisable"); }
					if (mb != null && mb._awoken) Call(mb, "OnDestroy");
					c._gameObject._components.Remove(c);
					MarkDestroyed(c);
				}
				else
				{
					obj._destroyed = true;
				}
			}
			finally { _destroying.Remove(obj); }
		}

		private static void CollectTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go._transform._children) CollectTree(child._gameObject, tree);
		}

		private static void MarkDestroyed(Component c)
		{
			c._destroyed = true;
			_dirty = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				mb._onEnabled = false;
				mb.StopAllCoroutines();
				mb.CancelInvoke();
			}
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = GameObjectOf(target);
			// Marks the root of the target's hierarchy, so a child object keeps its whole tree
			// alive across scene loads; Unity honours DontDestroyOnLoad only for a root object and
			// warns for a child.
			if (go != null) go._transform.root._gameObject._dontDestroy = true;
		}

		// ---- Instantiate --------------------------------------------------------------------
		internal static Object Clone(Object original, Transform parent, bool worldSpace)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = GameObjectOf(original);
			if (source == null)
			{
				Object copy = original.ShallowClone();
				copy.NewIdentity();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component[]> pairs = new List<Component[]>();
			GameObject root;
			_suspend++;
			try
			{
				root = CopyTree(source, map, pairs);
				root.name = source.name + "(Clone)";
				bool registeredActive;
				if (_templateActive.TryGetValue(source, out registeredActive)) root._activeSelf = registeredActive;
				Transform t = root._transform, s = source._transform;
				if (parent == null)
				{
					t._localPosition = s.position;
					t._localRotation = s.rotation;
				}
				else
				{
					t.SetParentRaw(parent);
					if (worldSpace) { t.position = s.position; t.rotation = s.rotation; }
				}
				foreach (Component[] pair in pairs) CopyFields(pair[0], pair[1], map);
			}
			finally { _suspend--; }
			SyncTree(root);
			return original is GameObject ? root : (Object)map[original];
		}

		private static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<Component[]> pairs)
		{
			GameObject g = new GameObject(src.name);
			g.tag = src.tag;
			g.layer = src.layer;
			g._activeSelf = src._activeSelf;
			if (src._transform is RectTransform) AddComponentRaw(g, typeof(RectTransform));
			map[src] = g;
			foreach (Component c in src._components)
			{
				if (c._destroyed || c is Transform) continue;
				Component copy = AddComponentRaw(g, c.GetType());
				if (c is Behaviour) ((Behaviour)copy)._enabled = ((Behaviour)c)._enabled;
				map[c] = copy;
				pairs.Add(new[] { c, copy });
			}
			// the transform last: UI components may have swapped it for a RectTransform
			Transform st = src._transform, t = g._transform;
			t._localPosition = st._localPosition;
			t._localRotation = st._localRotation;
			t._localScale = st._localScale;
			map[st] = t;
			pairs.Add(new Component[] { st, t });
			foreach (Transform child in st._children)
			{
				if (child._destroyed) continue;
				CopyTree(child._gameObject, map, pairs)._transform.SetParentRaw(t);
			}
			return g;
		}

		private static bool IsEngineBase(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Transform) || t == typeof(Object) || t == typeof(object);
		}

		// engine components: every field; scripts: the fields Unity serializes (public or [SerializeField], not readonly/[NonSerialized])
		private static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engine && !Serialized(f)) continue;
					object value;
					if (CopyValue(f.GetValue(src), map, engine, 0, out value)) f.SetValue(dst, value);
				}
			}
		}

		private static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
			if (f.IsPublic) return true;
			foreach (CustomAttributeData a in f.CustomAttributes)
			{
				if (a.AttributeType.Name == "SerializeField") return true;
			}
			return false;
		}

		// false: the value is not copied (Unity would not serialize it)
		private static bool CopyValue(object v, Dictionary<object, object> map, bool engine, int depth, out object result)
		{
			result = v;
			// A null string, array, list or serializable class stays null in the copy, whereas
			// Unity's serializer would give an empty string, an empty collection or a new
			// instance.
			if (v == null || v is string) return true;
			if (v is Object)
			{
				object mapped;
				if (map.TryGetValue(v, out mapped)) result = mapped;
				return true;
			}
			Type vt = v.GetType();
			if (vt.IsValueType) return true;
			if (v is Array)
			{
				Array a = (Array)v;
				if (a.Rank != 1) return engine;
				Array copy = Array.CreateInstance(vt.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object item;
					if (CopyValue(a.GetValue(i), map, engine, depth + 1, out item)) copy.SetValue(item, i);
				}
				result = copy;
				return true;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(vt);
				foreach (object item in (IList)v)
				{
					object c;
					if (CopyValue(item, map, engine, depth + 1, out c)) copy.Add(c); else copy.Add(null);
				}
				result = copy;
				return true;
			}
			if (!engine && (vt.Attributes & TypeAttributes.Serializable) != 0 && !(v is Delegate) && vt.Assembly != typeof(object).Assembly && depth < 7)
			{
				// The copy takes the value's runtime type, so a derived instance stays derived;
				// without [SerializeReference], Unity serializes such a field by its declared type
				// and would drop the derived part.
				object copy = Activator.CreateInstance(vt, true);
				for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!Serialized(f)) continue;
						object value;
						if (CopyValue(f.GetValue(v), map, false, depth + 1, out value)) f.SetValue(copy, value);
					}
				}
				result = copy;
				return true;
			}
			return engine;
		}

		// ---- resources ----------------------------------------------------------------------
		internal static void RegisterResource(string path, Object asset)
		{
			if (!_resources.ContainsKey(path)) _resourceOrder.Add(path);
			_resources[path] = asset;
			GameObject go = asset as GameObject;
			if (go == null) return;
			_templateActive[go] = go._activeSelf;
			go._transform.SetParentRaw(null);
			go._isAsset = true;
			go._activeSelf = false;
			SyncTree(go);
		}
		internal static bool TemplateActive(GameObject go)
		{
			bool active;
			return _templateActive.TryGetValue(go, out active) && active;
		}
		internal static void SetTemplateActive(GameObject go, bool active) { _templateActive[go] = active; }
		internal static Object GetResource(string path)
		{
			Object asset;
			return _resources.TryGetValue(path, out asset) ? asset : null;
		}
		internal static List<KeyValuePair<string, Object>> Resources()
		{
			List<KeyValuePair<string, Object>> list = new List<KeyValuePair<string, Object>>();
			foreach (string path in _resourceOrder) list.Add(new KeyValuePair<string, Object>(path, _resources[path]));
			return list;
		}

		// ---- scenes -------------------------------------------------------------------------
		internal static void RequestScene(string name) { _pendingScene = name; }

		internal static bool HasScene(string name) { return _scenes.ContainsKey(name); }

		internal static void LoadSceneNow(string name)
		{
			Action build;
			if (!_scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			_pendingScene = null;
			ProcessDestroys();
			foreach (GameObject root in Roots())
			{
				if (!root._dontDestroy) DestroyNow(root);
			}
			Compact();
			_currentScene = name;
			Time._levelLoadTime = Time._time;
			_suspend++;
			try { build(); }
			finally { _suspend--; }
			foreach (GameObject root in Roots()) SyncTree(root);
		}

		internal static void ApplicationPause(bool paused)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (go.activeInHierarchy) SendToObject(go, "OnApplicationPause", paused);
			}
		}

		internal static void Reset()
		{
			_pendingScene = null;
			_pendingDestroy.Clear();
			foreach (GameObject root in Roots()) DestroyNow(root);
			_dirty = true;
			Compact();
			_pendingStarts.Clear();
			_currentScene = "";
			_fixedAccumulator = 0;
			_suspend = 0;
			Time.Reset();
			Input.Reset();
			Physics.Reset();
		}
	}
}
