/*
 * Adds one per BarrierController event toward a target of 30; other trigger arguments are ignored.
 */
using UnityEngine;
using branoren;

//　和障碍物碰撞多少次
namespace galveLix
{
	public class HitBarrierQuest : Quest
	{

		public HitBarrierQuest () : base ()
		{
			count = 0;
			overall = 30;
		}

		public override void trigger (object pointer)
		{
			if (pointer is BarrierController) {
				count++;
			}
		}
	}
}
