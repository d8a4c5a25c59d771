/*
 * Animates a harvester: the cutter bar spins all the time, the Shower mesh pulses in width, and
 * grain pieces are thrown out faster as speed rises. OnEnable builds, once per instance, a queue
 * of sixteen rigidbodies cloned from stateRoad's HarvestParticle child. Update takes the oldest
 * from the front, resets and relaunches it, and puts it straight back at the end, so pieces are
 * reused instead of created.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace galveLix{
	public class HarvesterController : VehicleController {

		Transform cutterbarTransform;
		Renderer cutterbarRenderer;
		
		Transform showerTransform;
		Renderer showerRenderer;
		
		Queue<Rigidbody> _harvestRigidQueue;
		Vector3 _harvestPosition;

		float _showerTime;

		public override void OnEnable(){
			base.OnEnable();
			cutterbarTransform = bodyTransform.FindChild("Cutterbar");
			cutterbarRenderer = cutterbarTransform.GetComponent<Renderer>();
			
			showerTransform = bodyTransform.FindChild("Shower");
			showerRenderer = showerTransform.GetComponent<Renderer>();

			Transform harvestTransform = stateRoad.FindChild("HarvestParticle");
			Rigidbody harvestRigidbody = harvestTransform.GetComponent<Rigidbody>();
			_harvestPosition = harvestTransform.localPosition;

			// The null check stops later enables from cloning another batch. The template itself
			// is hidden and becomes the sixteenth entry.
			if(_harvestRigidQueue == null){
				_harvestRigidQueue = new Queue<Rigidbody>();
				for(int i=0;i<15;i++){
					GameObject harvestPrb = (GameObject)Object.Instantiate(harvestTransform.gameObject);
					harvestPrb.transform.SetParent(stateRoad, false);
					harvestPrb.SetActive(false);
					_harvestRigidQueue.Enqueue(harvestPrb.GetComponent<Rigidbody>());
				}
				harvestRigidbody.gameObject.SetActive(false);
				_harvestRigidQueue.Enqueue(harvestRigidbody);
			}
			
			_showerTime = 0;

			materials = new Material[]{avatarRenderer.material, bodyRenderer.material, cutterbarRenderer.material, showerRenderer.material};
		}

		public override void Update ()
		{
			base.Update ();

			// The timer grows with speed. At speed 20 it gains 1 per second and passes 2π/7 ≈ 0.9
			// after about 0.9 s; at speed zero nothing is launched.
			_showerTime += 0.05f * speed * Time.deltaTime;
			if(_showerTime > Mathf.PI * 2 / 7){
				Rigidbody harvestRigid = _harvestRigidQueue.Dequeue();
				// Clearing both velocities before the impulse makes every launch the same, however
				// the piece was last moving.
				harvestRigid.angularVelocity = Vector3.zero;
				harvestRigid.velocity = Vector3.zero;
				Transform harvestTransform = harvestRigid.transform;
				harvestTransform.localPosition = _harvestPosition;
				harvestTransform.localRotation = Quaternion.identity;
				harvestTransform.gameObject.SetActive(true);
				harvestRigid.AddForce(new Vector3(-16, 0, -1.5f * speed),ForceMode.Impulse);
				_harvestRigidQueue.Enqueue(harvestRigid);
				_showerTime = 0;
			}

			Vector3 newShowerScale = showerTransform.localScale;
			// Width scale swings between 0.8 and 1.0 and follows _showerTime, which restarts at
			// each launch.
			newShowerScale.x = 0.9f + Mathf.Cos(_showerTime*14) * 0.1f;
			showerTransform.localScale = newShowerScale;
			
			Vector3 angleRotate = Vector3.left * 350;
			cutterbarTransform.Rotate(angleRotate * Time.deltaTime);
		}
	}
}
