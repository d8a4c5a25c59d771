/*
 * Breaks a barrier obstacle when the player or a vehicle part enters its trigger, after reporting
 * the hit to the active quest.
 */
using UnityEngine;
using dralaVio;

namespace galveLix {

	public class BarrierController : DestructibleObstacle {

		#region Messages

		public void OnTriggerEnter(Collider collider) {
			if (collider.CompareTag("Player") || collider.CompareTag("VehicleAvatar") || collider.CompareTag("VehicleWheel")) {
                SettingManager.instance.questTrigger(this);
                explode();
			}
		}

		#endregion
	}
}
