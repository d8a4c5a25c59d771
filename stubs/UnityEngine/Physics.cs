// Stand-in for Unity's 3D physics: Rigidbody (moved by its velocity each fixed step, gravity, impulses; no solver), Collider /
// BoxCollider as world axis-aligned boxes, OnTriggerEnter/OnTriggerExit when two boxes start or
// stop overlapping (one side with a Rigidbody, at least one a trigger, their layers not set apart by
// IgnoreLayerCollision), Physics.Raycast/RaycastAll against those boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unity also has ForceMode.Force, numbered 0, which this enum leaves out; a 0 cast to
	/// ForceMode still reaches the default branch of Change, which scales by fixedDeltaTime over
	/// mass as Unity's Force mode does.
	/// </summary>
	public enum ForceMode
	{
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
	}

	public sealed class Rigidbody : Component
	{
		private Vector3 _velocity = Vector3.zero;
		private Vector3 _angularVelocity = Vector3.zero; // radians per second
		/// <summary>
		/// Nothing in this stub ever sets this to true, so IsSleeping stays false, whereas Unity
		/// puts a body that comes to rest to sleep.
		/// </summary>
		private bool _sleeping;
		internal bool _hasMovePosition, _hasMoveRotation;
		internal Vector3 _movePosition;
		internal Quaternion _moveRotation;

		public float mass = 1f;
		public float drag = 0f;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic = false;
		public RigidbodyConstraints constraints = RigidbodyConstraints.None;

		public Vector3 velocity { get { return _velocity; } set { _velocity = value; _sleeping = false; } }
		public Vector3 angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; _sleeping = false; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		// carried out at the next physics step
		public void MovePosition(Vector3 position) { _movePosition = position; _hasMovePosition = true; }
		public void MoveRotation(Quaternion rot) { _moveRotation = rot; _hasMoveRotation = true; }

		public void AddForce(Vector3 force, ForceMode mode) { velocity = _velocity + Change(force, mode); }
		public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity = _angularVelocity + Change(torque, mode); }
		private Vector3 Change(Vector3 f, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Impulse: return f / m;
				case ForceMode.VelocityChange: return f;
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				default: return f * (Time.fixedDeltaTime / m);
			}
		}

		public void WakeUp() { _sleeping = false; }
		public bool IsSleeping() { return _sleeping; }

		/// <summary>
		/// Bodies only move by their own velocity here: unlike Unity, colliders never push bodies
		/// apart, and no OnCollision messages are sent.
		/// </summary>
		internal void Step(float dt)
		{
			Transform t = transform;
			if (_hasMovePosition) { t.position = _movePosition; _hasMovePosition = false; }
			if (_hasMoveRotation) { t.rotation = _moveRotation; _hasMoveRotation = false; }
			if (isKinematic || _sleeping) return;
			if (useGravity) _velocity = _velocity + Physics.gravity * dt;
			if (drag > 0f) _velocity = _velocity * (1f / (1f + drag * dt));
			if (angularDrag > 0f) _angularVelocity = _angularVelocity * (1f / (1f + angularDrag * dt));
			// frozen axes (world space) neither move nor turn
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) _velocity.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) _velocity.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) _velocity.z = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) _angularVelocity.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) _angularVelocity.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) _angularVelocity.z = 0f;
			if (_velocity.sqrMagnitude > 0f) t.position = t.position + _velocity * dt;
			float w = _angularVelocity.magnitude;
			if (w > 0f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, _angularVelocity / w) * t.rotation;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger = false;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t._parent)
				{
					Rigidbody r = t._gameObject.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		// box in the collider's local space
		internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.one; }

		// world axis-aligned box around the transformed local box
		internal void WorldBox(out Vector3 min, out Vector3 max)
		{
			// A rotated box is tested as the world axis-aligned box around its eight corners, so
			// it can report hits and overlaps where Unity, which tests the oriented box, would
			// not.
			Vector3 c, s;
			LocalBox(out c, out s);
			Transform t = transform;
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3(c.x + s.x * ((i & 1) == 0 ? -0.5f : 0.5f), c.y + s.y * ((i & 2) == 0 ? -0.5f : 0.5f), c.z + s.z * ((i & 4) == 0 ? -0.5f : 0.5f));
				Vector3 w = t.TransformPoint(corner);
				min = Vector3.Min(min, w);
				max = Vector3.Max(max, w);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
	}

	public struct RaycastHit
	{
		private Vector3 _normal;
		private float _distance;
		private Collider _collider;

		internal RaycastHit(Vector3 normal, float distance, Collider collider)
		{
			_normal = normal; _distance = distance; _collider = collider;
		}

		public Vector3 normal { get { return _normal; } set { _normal = value; } }
		public float distance { get { return _distance; } set { _distance = value; } }
		public Transform transform { get { return _collider != null ? _collider.transform : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// the project's layer collision matrix: pairs of layers that never meet
		private static readonly bool[,] _ignoredLayers = new bool[32, 32];
		private static readonly HashSet<long> _overlaps = new HashSet<long>();
		private static readonly Dictionary<long, Collider[]> _pairs = new Dictionary<long, Collider[]>();

		// ---- queries ------------------------------------------------------------------------
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }
		// hits nearest first; colliders on "Ignore Raycast" are never hit; a ray starting inside a box does not hit it
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 o = ray.origin, d = ray.direction;
			foreach (Collider c in Engine.LiveColliders())
			{
				int layer = c._gameObject.layer;
				// Layer 2 is skipped whatever the mask holds; in Unity it is left out only because
				// DefaultRaycastLayers clears its bit, so a mask that sets that bit does hit such
				// colliders.
				if (layer == 2 || (layerMask & (1 << layer)) == 0) continue;
				Vector3 min, max;
				c.WorldBox(out min, out max);
				float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					if (Math.Abs(d[i]) < 1e-9f)
					{
						if (o[i] < min[i] || o[i] > max[i]) miss = true;
						continue;
					}
					float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
					if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
					if (t1 > tNear) { tNear = t1; axis = i; }
					if (t2 < tFar) tFar = t2;
					if (tNear > tFar) miss = true;
				}
				if (miss || axis < 0 || tNear < 0f || tNear > maxDistance) continue;
				Vector3 normal = Vector3.zero;
				normal[axis] = d[axis] > 0f ? -1f : 1f;
				hits.Add(new RaycastHit(normal, tNear, c));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			_ignoredLayers[layer1, layer2] = _ignoredLayers[layer2, layer1] = ignore;
		}

		// ---- the fixed step: move bodies, then report trigger overlaps that began or ended ---------
		internal static void Step(float dt)
		{
			// Unlike Unity, no OnTriggerStay is sent while a pair keeps overlapping; only the
			// start and end of an overlap are reported.
			foreach (Rigidbody r in Engine.LiveRigidbodies()) r.Step(dt);

			List<Collider> colliders = Engine.LiveColliders();
			int n = colliders.Count;
			Vector3[] mins = new Vector3[n], maxs = new Vector3[n];
			Rigidbody[] bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				colliders[i].WorldBox(out mins[i], out maxs[i]);
				bodies[i] = colliders[i].attachedRigidbody;
			}
			HashSet<long> now = new HashSet<long>();
			List<long> entered = new List<long>();
			for (int i = 0; i < n; i++)
			{
				for (int j = i + 1; j < n; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (bodies[i] == null && bodies[j] == null) continue;
					if (bodies[i] == bodies[j]) continue;
					if (_ignoredLayers[a._gameObject.layer, b._gameObject.layer]) continue;
					if (mins[i].x > maxs[j].x || mins[j].x > maxs[i].x || mins[i].y > maxs[j].y || mins[j].y > maxs[i].y
						|| mins[i].z > maxs[j].z || mins[j].z > maxs[i].z) continue;
					long key = PairKey(a, b);
					now.Add(key);
					if (!_overlaps.Contains(key)) { entered.Add(key); _pairs[key] = new[] { a, b }; }
				}
			}
			List<long> exited = new List<long>();
			foreach (long key in _overlaps)
			{
				if (!now.Contains(key)) exited.Add(key);
			}
			_overlaps.Clear();
			_overlaps.UnionWith(now);

			foreach (long key in exited)
			{
				Collider[] pair = _pairs[key];
				_pairs.Remove(key);
				// no exit message for a collider that was disabled, deactivated or destroyed (as Unity 5)
				if (!Live(pair[0]) || !Live(pair[1])) continue;
				Report(pair[0], pair[1], "OnTriggerExit");
			}
			foreach (long key in entered)
			{
				Collider[] pair = _pairs[key];
				if (!Live(pair[0]) || !Live(pair[1])) continue;
				Report(pair[0], pair[1], "OnTriggerEnter");
			}
		}

		internal static bool Live(Collider c) { return !c._destroyed && c.enabled && c._gameObject.activeInHierarchy; }
		private static long PairKey(Collider a, Collider b) { return ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID(); }

		// each side hears about the other, on its own object and on its Rigidbody's object
		private static void Report(Collider a, Collider b, string message)
		{
			Notify(a, b, message);
			if (Live(b)) Notify(b, a, message);
		}
		private static void Notify(Collider self, Collider other, string message)
		{
			Engine.SendToObject(self._gameObject, message, other);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body._gameObject != self._gameObject) Engine.SendToObject(body._gameObject, message, other);
		}

		internal static void Reset() { _overlaps.Clear(); _pairs.Clear(); }
	}
}
