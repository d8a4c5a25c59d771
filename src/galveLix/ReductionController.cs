/*
 * An obstacle that explodes when it is touched by the player, a vehicle avatar or a wheel. Only
 * player contact slows the car: it plays the downshift sound, lowers the pitch, reports to quests
 * and adds a slash sign.
 */
using UnityEngine;

namespace galveLix
{
	public class ReductionController : DestructibleObstacle
    {
        public ReductionController()
        {
        }
        
        public void OnTriggerEnter(Collider collider)
        {
            if (collider.CompareTag("Player") || collider.CompareTag("VehicleAvatar") || collider.CompareTag("VehicleWheel")) {
                if (collider.CompareTag("Player")) {
                    PlayerController player = GalveLix.instance.player;
                    // This lowers the target speed by a quarter of a shift step. Because it goes
                    // through the speedThreshold setter, it also scales the elapsed shift time by
                    // 0.75, delaying the next shift.
                    player.speedThreshold -= player.transmissionStep * .25f;
					player.transmissionDown.Play();
                    player.pitchThreshold -= .35f;
					SettingManager.instance.questTrigger(this);
                    GalveLix.instance.sideWall.addItem("SignSlash");
                }
                
                explode();
            }
        }
        
    }
}
