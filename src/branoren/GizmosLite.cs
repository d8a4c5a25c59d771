using System;
using UnityEngine;

namespace branoren
{
	/// <summary>
	/// Small drawing helpers over UnityEngine.Gizmos, for OnDrawGizmos.
	/// </summary>
	public static class GizmosLite
	{
		public static Color color {
			get { return Gizmos.color; }
			set { Gizmos.color = value; }
		}

		/// <summary>
		/// A ray from "from" along "direction" with an arrow head at its end: two strokes of
		/// headLength, headAngle degrees off the ray, turned about the X axis (in the YZ plane).
		/// </summary>
		public static void drawRayArrowYZ(Vector3 from, Vector3 direction, float headLength, float headAngle)
		{
			Gizmos.DrawRay(from, direction);

			if (direction == Vector3.zero) {
				return;
			}

			Vector3 end = from + direction;
			Vector3 back = -direction.normalized * headLength;
			Gizmos.DrawRay(end, Quaternion.Euler(headAngle, 0f, 0f) * back);
			Gizmos.DrawRay(end, Quaternion.Euler(-headAngle, 0f, 0f) * back);
		}
	}
}
