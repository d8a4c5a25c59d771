/*
 * Tracks driven distance toward a target of 999, stored as hundredths so the integer count keeps
 * two decimals.
 */
using UnityEngine;
using branoren;

namespace galveLix
{
	public class DriveDistanceQuest : Quest
	{
		public DriveDistanceQuest () : base ()
		{
			count = 0;
			overall = 999;
		}

		/// <summary>
		/// 获取格式化任务的描述
		/// </summary>
		/// <returns>The desciption.</returns>
		public override string getDesciption ()
		{
			// The class name minus "Quest" builds the key "quest_DriveDistance", whose {0}
			// receives the progress text.
			string name = this.GetType ().Name;
			name = name.Replace ("Quest", string.Empty);

			string desciption = LocaleManager.getString ("quest_" + name);

			// Dividing by 100 turns count 247 into 2.47 and the target into 9.99.
			desciption = string.Format (desciption, "<color=white>" + (float)count / 100 + "/" + NumberFormatter.format ((float)overall / 100) + " " + LocaleManager.getString ("interface_km") + "</color>");

			return desciption;
		}

		public override void trigger (object pointer)
		{
			if (pointer is PlayerController) {
				// Distance 1234 gives 2.468, so 247 hundredths are added after rounding.
				float distance = (pointer as PlayerController).distance / 500f;
				count += UnityEngine.Mathf.RoundToInt (distance * 100);
			}
		}
	}
}
