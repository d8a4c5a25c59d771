/*
 * Adds a flashing light panel to the standard vehicle. A Light on stateRoad pulses between
 * intensity 0 and 3 and steps through colors in order, one colour per pulse.
 */
using UnityEngine;

namespace galveLix{
	public class PoliceController : VehicleController {
		
		public Color[] colors;

		Transform lightPanelTransform;
		Renderer lightPanelRenderer;

		Light _light;
		float _angle;
		int _colorIndex;
		
		public override void OnEnable(){
			base.OnEnable();
			_light = stateRoad.GetComponent<Light>();
			lightPanelTransform = transform.FindChild("LightPanel");
			lightPanelRenderer = lightPanelTransform.GetComponent<Renderer>();


			materials = new Material[]{avatarRenderer.material, bodyRenderer.material, lightPanelRenderer.material};
		}
		
		public override void Update ()
		{
			base.Update ();


			// At 8 per second a full pulse takes about 0.79 s. The index wraps to 0 after the last
			// colour.
			_angle += 8 * Time.deltaTime;
			if(_angle > Mathf.PI * 2){
				_angle = 0;
				if(_colorIndex < colors.Length - 1){
					_colorIndex ++;
				}else{
					_colorIndex = 0;
				}
				_light.color = colors[_colorIndex];
			}

			_light.intensity =  1.5f + 1.5f * Mathf.Cos(Mathf.PI + _angle);
		}
	}
}
