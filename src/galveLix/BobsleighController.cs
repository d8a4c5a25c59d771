/*
 * Drives a sled that has no wheels. OnEnable finds the Body, Avatar and Avatar_2 children and
 * collects their materials. roadState moves the particle system on stateRoad up to the
 * grandparent, and poolState takes it back. While it is detached, Update starts the particles once
 * speed is positive and places them each frame relative to the parent. The body tilts with the
 * base class's _wheelDirection.
 */
using UnityEngine;

namespace galveLix{
	public class BobsleighController : VehicleBase {
		Transform avatar_2_Transform;
		Renderer avatar_2_Renderer;
		
		ParticleSystem _particles;
		Vector3 _particleLocalPosition;

		public override void OnEnable(){
			base.OnEnable();
			bodyTransform = transform.FindChild("Body");
			avatarTransform = bodyTransform.FindChild("Avatar");
			avatar_2_Transform = bodyTransform.FindChild("Avatar_2");
			avatarRenderer = avatarTransform.GetComponent<Renderer>();
			avatar_2_Renderer = avatar_2_Transform.GetComponent<Renderer>();
			bodyRenderer = bodyTransform.GetComponent<Renderer>();

			materials = new Material[]{avatarRenderer.material, avatar_2_Renderer.material, bodyRenderer.material};
			// Empty rather than null: the sled has no wheels.
			wheels = new Transform[0];
		}

		public override void Update(){
			base.Update();
			if(_particles != null){
				if(speed > 0 && _particles.isStopped){
					_particles.Play();
				}
				// The offset taken in roadState is relative to the vehicle, so adding the parent's
				// local position gives its place in the grandparent's space that stateRoad now
				// lives in.
				_particles.transform.localPosition = transform.parent.localPosition + _particleLocalPosition;
			}
		}

		public override void poolState(){
			stateRoad.SetParent(transform);

			_particles = null;
		}

		public override void roadState(){
			base.roadState();
			_particles = stateRoad.GetComponent<ParticleSystem>();
			// The offset is read before SetParent below, so it is the local position under this
			// vehicle.
			_particleLocalPosition = stateRoad.localPosition;

			stateRoad.SetParent(transform.parent.parent);
		}

		public override void updateWheels (Vector3 direction, Vector3 acceleration)
		{
			base.updateWheels (direction, acceleration);

			//Body Local Rotation
			bodyTransform.localRotation = Quaternion.AngleAxis(15 * _wheelDirection.x, Vector3.back);
		}
	}
}
