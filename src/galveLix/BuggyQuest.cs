/*
 * Quest whose trigger ignores every event; its description prints count over target as plain
 * numbers.
 */
using branoren;
using UnityEngine;

namespace galveLix
{
	public class BuggyQuest : Quest
	{
		public BuggyQuest ()
		{
		}

		public override string getDesciption ()
		{
			return "<color=white>" + count + "/" + overall + "</color> BuggyQuest";
		}

		public override void trigger (object pointer)
		{
		}
	}
}
