/*
 * Adds five garbage pieces, Garbage_1 to Garbage_5 found under stateMarket, to a standard vehicle,
 * so their materials are gathered with the avatar and body materials.
 */
using UnityEngine;

namespace galveLix{
	public class LorryController : VehicleController {
		
		Transform garbage_1_Transform;
		Transform garbage_2_Transform;
		Transform garbage_3_Transform;
		Transform garbage_4_Transform;
		Transform garbage_5_Transform;
		Renderer garbage_1_Renderer;
		Renderer garbage_2_Renderer;
		Renderer garbage_3_Renderer;
		Renderer garbage_4_Renderer;
		Renderer garbage_5_Renderer;
		
		public override void OnEnable(){
			base.OnEnable();

			garbage_1_Transform = stateMarket.FindChild("Garbage_1");
			garbage_2_Transform = stateMarket.FindChild("Garbage_2");
			garbage_3_Transform = stateMarket.FindChild("Garbage_3");
			garbage_4_Transform = stateMarket.FindChild("Garbage_4");
			garbage_5_Transform = stateMarket.FindChild("Garbage_5");
			garbage_1_Renderer = garbage_1_Transform.GetComponent<Renderer>();
			garbage_2_Renderer = garbage_2_Transform.GetComponent<Renderer>();
			garbage_3_Renderer = garbage_3_Transform.GetComponent<Renderer>();
			garbage_4_Renderer = garbage_4_Transform.GetComponent<Renderer>();
			garbage_5_Renderer = garbage_5_Transform.GetComponent<Renderer>();

			// Replaces the array built by the base OnEnable. The avatar and body materials come
			// first so they stay in the set, followed by the five garbage materials in order. Any
			// garbage child missing under stateMarket makes its GetComponent call above fail.
			materials = new Material[]{avatarRenderer.material, bodyRenderer.material, garbage_1_Renderer.material, garbage_2_Renderer.material, garbage_3_Renderer.material, garbage_4_Renderer.material, garbage_5_Renderer.material};
		}
	}
}
