/*
 * Rocks a cart's body and rider and spins its two rear wheels. OnEnable finds the Body, Avatar and
 * rear wheel children and collects two materials. Update swings the avatar and body ±10 degrees
 * about the left axis, a quarter cycle apart. updateWheels turns both rear wheels to the base
 * class's _wheelRotation.
 */
using UnityEngine;

namespace galveLix{
	public class CartController : VehicleBase {
		
		Transform wheelBackLeft;
		Transform wheelBackRight;

		public override void OnEnable(){
			base.OnEnable();
			wheelBackLeft = transform.FindChild("WheelBackLeft");
			wheelBackRight = transform.FindChild("WheelBackRight");
			bodyTransform = transform.FindChild("Body");
			avatarTransform = bodyTransform.FindChild("Avatar");
			avatarRenderer = avatarTransform.GetComponent<Renderer>();
			bodyRenderer = bodyTransform.GetComponent<Renderer>();

			materials = new Material[]{avatarRenderer.material, bodyRenderer.material};
			wheels = new Transform[]{wheelBackLeft, wheelBackRight};
		}

		public override void Update(){
			base.Update();

			// Skips the pose update while timeScale is zero, so a paused cart keeps its last
			// rotation.
			if(Time.timeScale > 0){
				float avatarAngle = Mathf.Cos(Time.timeSinceLevelLoad*5) * 10;
				float bodyAngle = Mathf.Sin(Time.timeSinceLevelLoad*5) * 10;

				//Avatar Local Rotation
				avatarTransform.localRotation = Quaternion.AngleAxis(avatarAngle, Vector3.left);
				bodyTransform.localRotation = Quaternion.AngleAxis(bodyAngle, Vector3.left);
			}
		}

		public override void updateWheels (Vector3 direction, Vector3 acceleration)
		{
			base.updateWheels (direction, acceleration);
			
			Quaternion wheelLocalRotation = Quaternion.AngleAxis(_wheelRotation, Vector3.left);
			
			//BackWheels Local Rotation
			wheelBackLeft.localRotation = wheelLocalRotation;
			wheelBackRight.localRotation = wheelLocalRotation;
		}
	}
}
