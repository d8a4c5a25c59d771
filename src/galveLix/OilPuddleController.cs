/*
 * When the player enters this trigger, the player becomes uncontrollable, the oil sound plays and
 * the puddle is reported to the quest system.
 */
using UnityEngine;

namespace galveLix
{
	public class OilPuddleController : MonoBehaviour
    {
        public OilPuddleController()
        {
        }

        public void OnTriggerEnter(Collider collider)
        {
            if (collider.CompareTag("Player")) {
                PlayerController player = GalveLix.instance.player;
                // The player's state setter starts the oil particles, and it may ignore the change
                // while a passability power-up is enabled.
                player.state = PlayerController.STATE_UNCONTROLLABLE;
                player.oilPuddle.Play();
                SettingManager.instance.questTrigger(this);
            }
        }
    }
}
