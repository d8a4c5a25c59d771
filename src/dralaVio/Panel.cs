/*
 * Shows and hides a panel by toggling its GameObject; a shared static timer, fed frame time by
 * invalidateInputAction, lets invalidateEvent return true once past 0.65 seconds, then restarts.
 */
using UnityEngine;
namespace dralaVio {
	public class Panel : MonoBehaviour {
		/// <summary>
		/// Starting at float.MaxValue makes the first invalidateEvent call return true.
		/// </summary>
		private static float _eventInvalidateInterval = float.MaxValue;

		public static void invalidateInputAction() {
			_eventInvalidateInterval += UnityEngine.Time.deltaTime;
		}
		public static bool invalidateEvent() {
			if (_eventInvalidateInterval > 0.65f) {
				_eventInvalidateInterval = 0f;
				return true;
			}
			return false;
		}

		public bool isOpened { get { return this.gameObject.activeSelf; } }
		public virtual void close() { this.gameObject.SetActive(false); }
		public virtual void open() { this.gameObject.SetActive(true); }
	}
}
