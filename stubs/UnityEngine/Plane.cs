// Stand-in for Unity's UnityEngine.Plane: infinite plane (normal, distance) with Raycast.
using System;

namespace UnityEngine
{
	public struct Plane
	{
		private Vector3 _normal;
		private float _distance;

		public Plane(Vector3 inNormal, Vector3 inPoint) { _normal = inNormal.normalized; _distance = -Vector3.Dot(_normal, inPoint); }

		// true if the ray hits the plane in front of its origin; enter = distance along the ray (negative if behind, 0 if parallel)
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, _normal);
			float ndot = -Vector3.Dot(ray.origin, _normal) - _distance;
			if (Mathf.Approximately(vdot, 0f))
			{
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}
	}
}
