/*
 * Vehicle-specific quest that places pit stops on the road and adds one per PitStopController
 * event toward a target of 25.
 */
using System;
using System.Collections.Generic;
using branoren;
using UnityEngine;

namespace galveLix
{
	public class FormulaTwoQuest : Quest
	{
		private const float pitStopProbability = 0.25f;

		public FormulaTwoQuest ()
		{
			// The PitStop pool is loaded with two instances only when ObjectPool reports none, so
			// getRoadObject has something to draw from.
			if (!ObjectPool.hasInstance ("PitStop")) {
				ObjectPool.poolInstanceFromResourses ("Quests/PitStop", 2);
			}
			count = 0;
			overall = 25;
		}

		public override string getDesciption ()
		{
			return "<color=white>" + count + "/" + overall + "</color> FormulaTwoQuest";
		}

		public override GameObject getRoadObject (List<int> positionList)
		{
			// Each call yields a pit stop with 25% probability; null means this quest adds no road
			// object.
			if (UnityEngine.Random.value < FormulaTwoQuest.pitStopProbability) {
				return ObjectPool.getInstance ("PitStop", true);
			}

			return null;
		}

		public override void trigger (object pointer)
		{
			if (pointer is PitStopController) {
				count++;
			}
		}
	}
}
