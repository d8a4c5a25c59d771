using System;
using System.Collections.Generic;
using UnityEngine;

namespace branoren
{
	/// <summary>
	/// Pools of inactive GameObjects by name. A pool is filled from a Resources prefab and keyed
	/// by the last segment of its path ("Decoration/Bush_1" is "Bush_1"); any object can be given
	/// back under its own name. Copies are named as their pool, without "(Clone)".
	/// Pooled objects belong to the scene: when a scene load destroys them, the pool drops them
	/// and makes new copies from the prefab on demand.
	/// </summary>
	public static class ObjectPool
	{
		private class Pool
		{
			public GameObject prefab;
			public List<GameObject> instances = new List<GameObject>();
		}

		private static Dictionary<string, Pool> _pools = new Dictionary<string, Pool>();

		/// <summary>
		/// Loads the prefab at the Resources path and adds count inactive copies to its pool.
		/// </summary>
		public static void poolInstanceFromResourses(string path, int count = 1)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);

			GameObject prefab = Resources.Load<GameObject>(path);
			if (prefab == null) {
				Console.error("ObjectPool: no prefab at Resources/" + path);
				return;
			}

			Pool pool = getPool(name);
			pool.prefab = prefab;

			for (int i = 0; i < count; i++) {
				poolInstance(createInstance(name, pool, false));
			}
		}

		/// <summary>
		/// Whether a pool of that name exists (free copies or not).
		/// </summary>
		public static bool hasInstance(string name)
		{
			return _pools.ContainsKey(name);
		}

		/// <summary>
		/// Takes a copy out of the pool, or makes a new one from the prefab when none is left,
		/// and activates it unless active is false.
		/// </summary>
		public static GameObject getInstance(string name, bool active = true)
		{
			Pool pool;
			if (!_pools.TryGetValue(name, out pool)) {
				Console.error("ObjectPool: no pool \"" + name + "\"");
				return null;
			}

			GameObject go = null;
			while (go == null && pool.instances.Count > 0) {
				int last = pool.instances.Count - 1;
				go = pool.instances[last];
				pool.instances.RemoveAt(last);
			}

			if (go == null) {
				if (pool.prefab == null) {
					Console.error("ObjectPool: pool \"" + name + "\" is empty and has no prefab");
					return null;
				}
				go = createInstance(name, pool, active);
			}

			if (active) {
				go.SetActive(true);
			}
			return go;
		}

		/// <summary>
		/// Takes any object back under its name: it is deactivated and moved out of its parent.
		/// </summary>
		public static void poolInstance(GameObject go)
		{
			string name = go.name;
			if (name.EndsWith("(Clone)")) {
				name = name.Substring(0, name.Length - "(Clone)".Length).TrimEnd();
				go.name = name;
			}

			go.SetActive(false);
			go.transform.SetParent(null);

			Pool pool = getPool(name);
			pool.instances.RemoveAll(instance => instance == null);
			if (!pool.instances.Contains(go)) {
				pool.instances.Add(go);
			}
		}

		private static Pool getPool(string name)
		{
			Pool pool;
			if (!_pools.TryGetValue(name, out pool)) {
				pool = new Pool();
				_pools[name] = pool;
			}
			return pool;
		}

		// A copy wanted active is never switched off on the way, so its scripts get no OnDisable.
		private static GameObject createInstance(string name, Pool pool, bool active)
		{
			GameObject go = (GameObject)UnityEngine.Object.Instantiate(pool.prefab);
			go.name = name;
			go.SetActive(active);
			return go;
		}
	}
}
