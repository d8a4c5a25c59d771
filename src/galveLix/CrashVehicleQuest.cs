/*
 * Counts collisions toward a target of 25, taking only ConcreteController events whose isSolid
 * flag is set and ignoring everything else.
 */
using UnityEngine;
using branoren;

// 和不可撞的物体碰撞多少次
namespace galveLix
{
	public class CrashVehicleQuest : Quest
	{
		public CrashVehicleQuest () : base ()
		{
			count = 0;
			overall = 25;
		}

		public override void trigger (object pointer)
		{
			if (pointer is ConcreteController && (pointer as ConcreteController).isSolid) {
				count++;
			}
		}
	}
}
