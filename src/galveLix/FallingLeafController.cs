/*
 * Moves the object around a horizontal circle of radius 0.8 about its starting local position, one
 * turn every 4π (about 12.6) seconds.
 */
using UnityEngine;

namespace galveLix
{
	public class FallingLeafController : MonoBehaviour
	{
		private Vector3 _localPosition;

		public void Start()
		{
			_localPosition = transform.localPosition;
		}

		public void Update()
		{
			Vector3 offset = new Vector3();
			offset.x = Mathf.Sin(Time.timeSinceLevelLoad*0.5f)*0.8f;
			offset.z = Mathf.Cos(Time.timeSinceLevelLoad*0.5f)*0.8f;
			transform.localPosition = _localPosition+offset;
		}
	}
}
