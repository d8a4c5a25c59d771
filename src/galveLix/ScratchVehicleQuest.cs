/*
 * Adds the PlayerController's whole scratchCount on each player event toward a target of 30.
 */
using UnityEngine;
using branoren;

namespace galveLix
{
	public class ScratchVehicleQuest : Quest
	{

		public ScratchVehicleQuest () : base ()
		{
			count = 0;
			overall = 30;
		}

		public override void trigger (object pointer)
		{
			if (pointer is PlayerController) {
				count += (pointer as PlayerController).scratchCount;
			}
		}
	}
}
