/*
 * Extends the motorcycle with a second rider, Avatar_2, and replaces the body lean so the body
 * tips only one way. _wheelDirection.x is clamped to 0–1, giving 0 to 15 degrees, and the base
 * class's rest rotation is dropped.
 */
using UnityEngine;

namespace galveLix{
	public class SidecarController : MotorcycleController {

		Transform avatar_2_Transform;
		Renderer avatar_2_Renderer;

		public override void OnEnable(){
			base.OnEnable();
			avatar_2_Transform = bodyTransform.FindChild("Avatar_2");
			avatar_2_Renderer = avatar_2_Transform.GetComponent<Renderer>();

			materials = new Material[]{avatarRenderer.material, avatar_2_Renderer.material, bodyRenderer.material, forkRenderer.material};
		}
		
		public override void updateWheels (Vector3 direction, Vector3 acceleration)
		{
			base.updateWheels (direction, acceleration);
			
			float directionX = Mathf.Clamp(_wheelDirection.x, 0, 1f);
			
			//Body Local Rotation
			bodyTransform.localRotation = Quaternion.AngleAxis(15 * directionX, Vector3.back);
		}
	}
}
