/*
 * Animates a jacuzzi's Shower mesh and a ShowerParticle blob with two timers. _showerTime, at 10
 * rad/s, drives the shower's height pulse between 0.8 and 1.0. _showerParticleTime, at 5 rad/s,
 * raises the blob from 0.25 to 2.25 while growing it from 0 to full size. Both timers restart when
 * the shower timer passes 2π.
 */
using UnityEngine;

namespace galveLix{
	public class RomanticJacuzzyController : VehicleController {
		
		Transform showerTransform;
		Renderer showerRenderer;
		
		Transform showerParticleTransform;
		Renderer showerParticleRenderer;

		float _showerParticleTime;
		float _showerTime;

		public override void OnEnable(){
			base.OnEnable();
			showerTransform = bodyTransform.FindChild("Shower");
			showerRenderer = showerTransform.GetComponent<Renderer>();
			
			showerParticleTransform = bodyTransform.FindChild("ShowerParticle");
			showerParticleRenderer = showerParticleTransform.GetComponent<Renderer>();
			
			_showerParticleTime = 0;
			_showerTime = 0;

			materials = new Material[]{avatarRenderer.material, bodyRenderer.material, showerRenderer.material, showerParticleRenderer.material};
		}
		
		public override void Update ()
		{
			base.Update ();
			
			_showerParticleTime += 5 * Time.deltaTime;
			_showerTime += 10 * Time.deltaTime;
			// The shower cycle lasts 2π/10 ≈ 0.63 s, when the particle timer is near π, so both
			// usually restart together. The else branch restarts the particle timer alone if it
			// crosses π first.
			if(_showerTime > Mathf.PI * 2){
				_showerParticleTime = 0;
				_showerTime = 0;
			}else if(_showerParticleTime > Mathf.PI){
				_showerParticleTime = 0;
			}

			Vector3 newShowerScale = showerTransform.localScale;
			newShowerScale.y = 0.9f + Mathf.Cos(_showerTime) * 0.1f;
			showerTransform.localScale = newShowerScale;
			
			Vector3 showerParticlePosition = showerParticleTransform.localPosition;
			showerParticlePosition.y = 1.25f + Mathf.Cos(_showerParticleTime);
			Vector3 showerParticleScale = Vector3.zero;
			showerParticleScale.x = 0.5f + Mathf.Cos(Mathf.PI + _showerParticleTime) * 0.5f;
			showerParticleScale.z = showerParticleScale.y = showerParticleScale.x;
			showerParticleTransform.localPosition = showerParticlePosition;
			showerParticleTransform.localScale = showerParticleScale;
		}
	}
}
