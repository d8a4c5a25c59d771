/*
 * Adds the hook, found under StateMarket (which must exist), to the materials that receive
 * saturation.
 */
namespace galveLix
{
	using UnityEngine;

	public class WreckerController : VehicleController
	{
		private Transform hookTransform;
		private Renderer hookRenderer;

		public override void OnEnable()
		{
			base.OnEnable();

			hookTransform = stateMarket.FindChild( "Hook" );
			hookRenderer = hookTransform.GetComponent<Renderer>();

			materials = new Material[] { avatarRenderer.material, bodyRenderer.material, hookRenderer.material };
		}
	}
}
