// Stand-in for the GameAnalytics Unity SDK's GameAnalyticsSDK.GameAnalytics: keeps every event in a list and logs it.
// The SDK's enums (GAProgressionStatus, GAResourceFlowType, ...) are declared in src/GooglePlayGames/GPG_BasicApi.cs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		// every event sent so far, as "Kind:field:field..." text
		public static readonly List<string> events = new List<string>();

		private static void add(string e)
		{
			events.Add(e);
			Debug.Log("GameAnalytics: " + e);
		}

		public static void NewDesignEvent(string eventName)
		{
			add("Design:" + eventName);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
		{
			add("Progression:" + progressionStatus + ":" + progression01);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			add("Resource:" + flowType + ":" + currency + ":" + amount + ":" + itemType + ":" + itemId);
		}

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			add("Business:" + currency + ":" + amount + ":" + itemType + ":" + itemId + ":" + cartType + ":receipt=" + receipt + ":signature=" + signature);
		}
	}
}
