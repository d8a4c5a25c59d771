/*
 * Concrete obstacle that reacts to the player according to the charged booster. A ram shatters it,
 * a portal lets the player pass through it, an explosive booster is only activated, and with any
 * other booster the player is blown up. The float overload of explode also throws the fragments
 * outward.
 */
using UnityEngine;

using dralaVio;
using branoren;

namespace galveLix {
	public class ConcreteController : DestructibleObstacle {

        public bool isSolid {
			get { return _solidTransform.gameObject.activeSelf; }
		}
		
		#region Public

        public void explode(float forceMultiplier) {
            // This acts only on an intact obstacle, because base explode sets the counter to 0.
            // Each fragment then gets an impulse along its local offset: a fragment at (1,0,0)
            // with a multiplier of 10 is pushed 0.15 to 0.75 along x.
            if (_explodeCounter == -1) {
                explode();

                for (int i = 0; i < _particles.Length; i++) {
                    ParticleData particle = _particles[i];
					particle.meshRenderer.enabled = true;

					Vector3 direction = particle.localPosition;
                    Vector3 rotation = Random.insideUnitSphere;

					particle.rigidbody.AddForce(direction * forceMultiplier * Random.Range(0.015f, 0.075f), ForceMode.Impulse);
					particle.rigidbody.AddTorque(rotation * 1f, ForceMode.Impulse);
                }
            }
        }

		#endregion

		#region Messages

		public void OnTriggerEnter(Collider collider) {

			if (collider.CompareTag("Player")) {
				PlayerController playerController = GalveLix.instance.player;

				if (playerController.state != "crash") {
                    Boost b = playerController.booster;
                    if (b is BoostRam && b.isCharged) {
                        b.activate(playerController);
                        // This is the parameterless base explode, so the fragments fall without
                        // the extra impulse.
                        this.explode();
                        
                        GalveLix.instance.sideWall.addItem("SignSlash");
                    } else if (b is BoostPortal && b.isCharged) {
                        b.activate(playerController);
						this._collider.enabled = false;
                    } else if (b is BoostExplosive && b.isCharged) {
                        b.activate(playerController);
                    } else {
                        this._collider.enabled = false;
                        playerController.explode(0.5f);
                    }
                    
                    // The quest is notified in every branch, as long as the player is not crashed.
                    SettingManager.instance.questTrigger(this);
				}
			}
		}
        
		#endregion
	}
}
