/*
 * Quest whose trigger ignores every event; its description prints count over target as plain
 * numbers.
 */
using branoren;
using UnityEngine;

namespace galveLix
{
	public class HandcartQuest : Quest
	{
		public HandcartQuest ()
		{
		}

		public override string getDesciption ()
		{
			return "<color=white>" + count + "/" + overall + "</color> HandcartQuest";
		}

		public override void trigger (object pointer)
		{
		}
	}
}
