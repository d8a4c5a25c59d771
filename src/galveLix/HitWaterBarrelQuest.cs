/*
 * Adds one for each ReductionController event toward a target of 50; anything else passed to
 * trigger is ignored.
 */
using UnityEngine;
using branoren;

//　和障碍物碰撞多少次
namespace galveLix
{
	public class HitWaterBarrelQuest : Quest
	{

		public HitWaterBarrelQuest () : base ()
		{
			count = 0;
			overall = 50;
		}

		public override void trigger (object pointer)
		{
			if (pointer is ReductionController) {
				count++;
			}
		}
	}
}
