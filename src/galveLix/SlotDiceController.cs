/*
 * A vehicle with no materials or wheels whose OnEnable and Update skip the base class entirely.
 */
using UnityEngine;

namespace galveLix{
	public class SlotDiceController : VehicleBase {

		public override void OnEnable(){
			materials = new Material[0];
			wheels = new Transform[0];
		}

		public override void Update(){
		}
	}
}
