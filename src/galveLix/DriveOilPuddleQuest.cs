/*
 * Adds one per OilPuddleController event toward a target of 20; every other trigger argument is
 * ignored.
 */
using UnityEngine;
using branoren;

namespace galveLix
{
	public class DriveOilPuddleQuest : Quest
	{

		public DriveOilPuddleQuest () : base ()
		{
			count = 0;
			overall = 20;
		}

		public override void trigger (object pointer)
		{
			if (pointer is OilPuddleController) {
				count++;
			}
		}
	}
}
