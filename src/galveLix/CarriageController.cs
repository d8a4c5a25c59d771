/*
 * Animates a carriage with two rocking riders and rolling rear wheels. OnEnable finds the Body,
 * four avatars and two rear wheels, stores the first two avatars' rest positions and collects five
 * materials. Each Update moves those two avatars around small circles half a cycle apart, while
 * the body and avatars nod about the left axis. As with the sled, Update also starts and positions
 * a road particle system that roadState detaches to the grandparent and poolState takes back.
 */
using UnityEngine;

namespace galveLix{
	public class CarriageController : VehicleBase {

		Transform avatar_2_Transform;
		Transform avatar_3_Transform;
		Transform avatar_4_Transform;
		Renderer avatar_2_Renderer;
		Renderer avatar_3_Renderer;
		Renderer avatar_4_Renderer;
		Transform wheelBackLeft;
		Transform wheelBackRight;

		/// <summary>
		/// Rest positions are stored once per enable. Update adds the circular offset to these
		/// rather than to the current position, so the motion never drifts.
		/// </summary>
		Vector3 avatar_1_Position;
		Vector3 avatar_2_Position;

		ParticleSystem _particles;
		Vector3 _particleLocalPosition;

		public override void OnEnable(){
			base.OnEnable();
			wheelBackLeft = transform.FindChild("WheelBackLeft");
			wheelBackRight = transform.FindChild("WheelBackRight");
			bodyTransform = transform.FindChild("Body");
			avatarTransform = bodyTransform.FindChild("Avatar");
			avatar_2_Transform = bodyTransform.FindChild("Avatar_2");
			avatar_3_Transform = bodyTransform.FindChild("Avatar_3");
			avatar_4_Transform = bodyTransform.FindChild("Avatar_4");
			bodyRenderer = bodyTransform.GetComponent<Renderer>();
			avatarRenderer = avatarTransform.GetComponent<Renderer>();
			avatar_2_Renderer = avatar_2_Transform.GetComponent<Renderer>();
			avatar_3_Renderer = avatar_3_Transform.GetComponent<Renderer>();
			avatar_4_Renderer = avatar_4_Transform.GetComponent<Renderer>();

			avatar_1_Position = avatarTransform.localPosition;
			avatar_2_Position = avatar_2_Transform.localPosition;

			materials = new Material[]{avatarRenderer.material, avatar_2_Renderer.material, avatar_3_Renderer.material, avatar_4_Renderer.material, bodyRenderer.material};
			wheels = new Transform[]{wheelBackLeft, wheelBackRight};
		}

		/// <summary>
		/// Takes stateRoad back under this vehicle and drops the particle reference, so Update
		/// stops moving it while pooled.
		/// </summary>
		public override void poolState(){
			stateRoad.SetParent(transform);

			_particles = null;
		}
		
		public override void roadState(){
			base.roadState();
			_particles = stateRoad.GetComponent<ParticleSystem>();
			_particleLocalPosition = stateRoad.localPosition;

			stateRoad.SetParent(transform.parent.parent);
		}

		public override void updateWheels (Vector3 direction, Vector3 acceleration)
		{
			base.updateWheels (direction, acceleration);

			// Both rear wheels share one rotation, the base class's _wheelRotation in degrees
			// about the left axis.
			Quaternion wheelLocalRotation = Quaternion.AngleAxis(_wheelRotation, Vector3.left);
			
			//BackWheels Local Rotation
			wheelBackLeft.localRotation = wheelLocalRotation;
			wheelBackRight.localRotation = wheelLocalRotation;
		}

		public override void Update(){
			base.Update();

			// Offset on a circle of radius 0.25 in the y-z plane at 5 rad/s. At t=0 it is (0,
			// 0.25, 0); a quarter period later it is (0, 0, -0.25).
			Vector3 avatar_1_LocalPosition = Vector3.zero;
			avatar_1_LocalPosition.y = 0.25f * Mathf.Cos(Time.timeSinceLevelLoad*5);
			avatar_1_LocalPosition.z = -0.25f * Mathf.Sin(Time.timeSinceLevelLoad*5);
			
			// Adding PI puts the second avatar opposite the first on the same circle, so at t=0 it
			// sits at (0, -0.25, 0).
			Vector3 avatar_2_LocalPosition = Vector3.zero;
			avatar_2_LocalPosition.y = 0.25f * Mathf.Cos(Time.timeSinceLevelLoad*5 + Mathf.PI);
			avatar_2_LocalPosition.z = -0.25f * Mathf.Sin(Time.timeSinceLevelLoad*5 + Mathf.PI);
			
			// Angles swing ±10 degrees. The body uses sine, so its nod lags the first avatar's by
			// a quarter cycle.
			float avatar_1_Angle = Mathf.Cos(Time.timeSinceLevelLoad*5) * 10;
			float avatar_2_Angle = Mathf.Cos(Time.timeSinceLevelLoad*5 + Mathf.PI) * 10;
			float body_Angle = Mathf.Sin(Time.timeSinceLevelLoad*5) * 10;

			//Local Position
			avatarTransform.localPosition = avatar_1_Position + avatar_1_LocalPosition;
			avatar_2_Transform.localPosition = avatar_2_Position + avatar_2_LocalPosition;
			
			//Avatar Local Rotation
			avatarTransform.localRotation = Quaternion.AngleAxis(avatar_1_Angle, Vector3.left);
			avatar_2_Transform.localRotation = Quaternion.AngleAxis(avatar_2_Angle, Vector3.left);

			//Body Local Rotation
			bodyTransform.localRotation = Quaternion.AngleAxis(body_Angle, Vector3.left);

			// Particles start only once the vehicle moves; nothing here stops them again.
			if(_particles != null){
				if(speed > 0 && _particles.isStopped){
					_particles.Play();
				}
				_particles.transform.localPosition = transform.parent.localPosition + _particleLocalPosition;
			}
		}
	}
}
