/*
 * Bobs a wheelless saucer body 0.25 up and down and pulses a Light taken from stateRoad, picking a
 * random colour from colors at each pulse.
 */
using UnityEngine;

namespace galveLix{
	public class FlyingSaucerController : VehicleBase {

		public Color[] colors;

		Light _light;
		float _angle;
		int _colorIndex;

		public override void OnEnable(){
			base.OnEnable();
			_light = stateRoad.GetComponent<Light>();
			bodyTransform = transform.FindChild("Body");
			avatarTransform = bodyTransform.FindChild("Avatar");
			avatarRenderer = avatarTransform.GetComponent<Renderer>();
			bodyRenderer = bodyTransform.GetComponent<Renderer>();

			materials = new Material[]{avatarRenderer.material, bodyRenderer.material};
			wheels = new Transform[0];
		}


		public override void Update ()
		{
			base.Update ();

			if(Time.timeScale > 0){
				float bodyY = Mathf.Sin(Time.timeSinceLevelLoad*5) * 0.25f;
				bodyTransform.localPosition = new Vector3(0, bodyY, 0);
			}

			// _angle covers 2π in about 0.39 s. Intensity is 1 - 2cos(_angle), so it runs from -1
			// at the start of a pulse to 3 at its midpoint.
			_angle += 16 * Time.deltaTime;
			if(_angle > Mathf.PI * 2){
				_angle = 0;
				// The int overload of Random.Range excludes its upper bound, so any index of
				// colors can come up. colors needs at least one entry.
				_colorIndex = Random.Range(0, colors.Length);
				_light.color = colors[_colorIndex];
			}

			_light.intensity =  1 + 2 * Mathf.Cos(Mathf.PI + _angle);
		}
	}
}
