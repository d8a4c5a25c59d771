/*
 * Tracks airborne distance toward a target of 25 hundredths, measured per player event as how far
 * the avatar distance runs ahead of the vehicle distance.
 */
using System;
using branoren;
using UnityEngine;

namespace galveLix
{
	public class FlyDistanceQuest : Quest
	{
		public FlyDistanceQuest () : base ()
		{
			count = 0;
			overall = 25;
		}

		/// <summary>
		/// 获取格式化任务的描述
		/// </summary>
		/// <returns>The desciption.</returns>
		public override string getDesciption ()
		{
			string name = this.GetType ().Name;
			name = name.Replace ("Quest", string.Empty);

			string desciption = LocaleManager.getString ("quest_" + name);

			// The target goes out without NumberFormatter, so overall 25 shows as 0.25.
			desciption = string.Format (desciption, "<color=white>" + (float)count / 100 + "/" + (float)overall / 100 + " " + LocaleManager.getString ("interface_km") + "</color>");

			return desciption;
		}

		public override void trigger (object pointer)
		{
			if (pointer is PlayerController) {
				float distance = (pointer as PlayerController).distance / 500f;
				float distanceAvatar = (pointer as PlayerController).distanceAvatar / 500f;
				// The clamp drops negative gaps, so an avatar behind adds nothing; avatar 1500 and
				// vehicle 1000 give (3 - 2) * 100 = 100 hundredths.
				float flyDistance = Mathf.Clamp (distanceAvatar - distance, 0f, float.MaxValue);
				count += UnityEngine.Mathf.RoundToInt (flyDistance * 100);
			}
		}
	}
}
