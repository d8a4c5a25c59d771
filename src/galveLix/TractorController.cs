/*
 * Adds a random judder to a four-wheeled tractor by redrawing the body scale and the avatar's pose
 * near their rest values every frame.
 */
namespace galveLix
{
	using UnityEngine;

	public class TractorController : VehicleController
	{
		private Vector3 scaleForm = new Vector3( 0.92f, 0.92f, 0.92f );
		private Vector3 _avatarLocalPosition;

		public override void OnEnable()
		{
			base.OnEnable();
			// Read after base.OnEnable has found the avatar.
			_avatarLocalPosition = avatarTransform.localPosition;
		}

		public override void Update()
		{
			base.Update();

			Quaternion modifierRotation = Quaternion.LookRotation( Random.insideUnitSphere * 0.075f );

			// Every frame starts again from the rest values, so the jitter never builds up; at 9 *
			// 0.0167 ≈ 0.15 the scale lands near 0.988, give or take 0.024.
			bodyTransform.localScale = Vector3.Lerp( Vector3.one, scaleForm + Random.insideUnitSphere * 0.16f, 9f * Time.deltaTime );

			avatarTransform.localPosition = Vector3.Lerp( _avatarLocalPosition, _avatarLocalPosition + Random.insideUnitSphere * 0.15f, 9f * Time.deltaTime );

			avatarTransform.localRotation = Quaternion.Lerp( Quaternion.identity, modifierRotation, 0.5f * Time.deltaTime );
		}
	}
}
