/*
 * Maps quest names to quest types and builds quests either fresh or from saved data. create checks
 * the vehicle table first, where a match keeps that quest only 35% of the time and otherwise picks
 * a random shared quest; names found in neither table also fall back to a random shared quest.
 * restore uses no randomness and needs the name to exist in one table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using branoren;
using UnityEngine;

namespace galveLix
{
	public class QuestFactory
	{
		// 用车辆可以做的个性化任务
		private static readonly Dictionary<string, System.Type> vehicleQuestTable = new Dictionary<string, System.Type> {
			{ "FormulaTwoQuest", typeof(FormulaTwoQuest) }
		};

		// 所有车辆都可以做的任务
		private static readonly Dictionary<string, System.Type> sharedQuestTable = new Dictionary<string, System.Type> {
			{ "CollectCupQuest", typeof(CollectCupQuest) },
			{ "CrashVehicleQuest", typeof(CrashVehicleQuest) },
			{ "DriveDistanceQuest", typeof(DriveDistanceQuest) },
			{ "DriveOilPuddleQuest", typeof(DriveOilPuddleQuest) },
			{ "FlyDistanceQuest", typeof(FlyDistanceQuest) },
			{ "HitBarrierQuest", typeof(HitBarrierQuest) },
			{ "HitWaterBarrelQuest", typeof(HitWaterBarrelQuest) },
			{ "ScratchVehicleQuest", typeof(ScratchVehicleQuest) }
		};

		public QuestFactory ()
		{
		}

		/// <summary>
		/// Create the specified quest by name.
		/// </summary>
		/// <param name="questName">Quest name.</param>
		public static Quest create (string questName)
		{
			Type type;

			if (vehicleQuestTable.ContainsKey (questName)) {
				// A value of 0.2 keeps FormulaTwoQuest, 0.5 swaps in a shared quest; questName is
				// overwritten so the quest is named and reported as the one actually built.
				if (UnityEngine.Random.value < 0.35f) {
					// 35% 的概率抽到限定任务
					type = vehicleQuestTable [questName];
				} else {
					// 65% 的概率抽到随机通用任务
					questName = sharedQuestTable.ElementAt (UnityEngine.Random.Range (0, sharedQuestTable.Count)).Key;
					type = sharedQuestTable [questName];
				}
			} else {
				// 如果找不到就抽随机的任务
				if (!sharedQuestTable.ContainsKey (questName)) {
					// Range with int bounds excludes the upper one, so the index runs 0 to 7 over
					// the eight shared entries.
					questName = sharedQuestTable.ElementAt (UnityEngine.Random.Range (0, sharedQuestTable.Count)).Key;
				}
				type = sharedQuestTable [questName];
			}

			Quest quest = Activator.CreateInstance (type) as Quest;
			quest.name = questName;

			// Analytics receive the final name, which may differ from the requested one.
			AnalyticsDecorator.instance.questStart (questName);

			return quest;
		}

		public static Quest restore (string questName, string questData)
		{
			Type type;
			if (vehicleQuestTable.ContainsKey (questName)) {
				type = vehicleQuestTable [questName];
			} else {
				// With no fallback here, an unknown name makes the dictionary indexer throw
				// KeyNotFoundException.
				type = sharedQuestTable [questName];
			}

			Quest quest = Activator.CreateInstance (type) as Quest;
            // The constructor's defaults are already set when questData is applied.
            quest.restore (questData);
			quest.name = questName;

			Console.trace (new System.Object[]{ "QuestFactory::restore(): " + quest });
			return quest;
		}
	}
}
