/*
 * Extends the standard vehicle controller with two more avatar meshes, Avatar_2 and Avatar_3,
 * found directly under the root after the base setup.
 */
using UnityEngine;

namespace galveLix{
	public class BusController : VehicleController {
		Transform avatar_2_Transform;
		Transform avatar_3_Transform;
		Renderer avatar_2_Renderer;
		Renderer avatar_3_Renderer;

		public override void OnEnable(){
			base.OnEnable();
			avatar_2_Transform = transform.FindChild("Avatar_2");
			avatar_3_Transform = transform.FindChild("Avatar_3");
			avatar_2_Renderer = avatar_2_Transform.GetComponent<Renderer>();
			avatar_3_Renderer = avatar_3_Transform.GetComponent<Renderer>();

			// Replaces the array built by the base OnEnable, repeating the avatar and body
			// materials before adding the two new ones.
			materials = new Material[]{avatarRenderer.material, bodyRenderer.material, avatar_2_Renderer.material, avatar_3_Renderer.material};
		}
	}
}
