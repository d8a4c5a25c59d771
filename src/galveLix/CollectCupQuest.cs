/*
 * Counts bonus pickups toward a target of 15, adding each BonusController's multiplier, so one
 * pickup with multiplier 2 adds 2.
 */
using branoren;
using UnityEngine;

// 收集多少金杯
namespace galveLix
{
	public class CollectCupQuest : Quest
	{
		public CollectCupQuest () : base ()
		{
			count = 0;
			overall = 15;
		}

		public override void trigger (object pointer)
		{
			if (pointer is BonusController) {
				count += (pointer as BonusController).multiplier;
			}
		}
	}
}
