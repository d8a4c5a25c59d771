/*
 * Destructible gift box. Its explode shows each debris particle's mesh and pushes the particle
 * outward along its local position with a random 2.5–4.5 impulse, plus a random spin. hide resets
 * the inherited explode counter to zero.
 */
using UnityEngine;

namespace galveLix {
	public class GiftBoxRigidController : DestructibleObstacle
	{
		public override void explode()
		{
			base.explode();

        	foreach (ParticleData particle in _particles)
			{
				particle.meshRenderer.enabled = true;

				Vector3 dir = particle.localPosition;
				Vector3 torque = Random.insideUnitSphere;

				particle.rigidbody.AddForce(dir * Random.Range(2.5f, 4.5f), ForceMode.Impulse);
				particle.rigidbody.AddTorque(torque * 1.0f, ForceMode.Impulse);
			}
		}

		public void hide()
		{
			_explodeCounter = 0;
		}

	}
}
