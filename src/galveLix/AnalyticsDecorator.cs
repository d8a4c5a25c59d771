/*
 * Forwards game and UI events to two analytics libraries, GameAnalytics and Unity Analytics,
 * through one lazily created shared instance. Every public method writes a trace line, and most
 * send a GameAnalytics progression, design, resource or business event built from their arguments.
 * Many also send a Unity Analytics custom event carrying the same value. Design event ids are
 * colon-separated paths, so a caller's string becomes one segment, e.g. playVehicle("Truck") sends
 * "Vehicle:Truck". The class holds no state besides the singleton, so its methods can be called in
 * any order.
 */
using System;
using GameAnalyticsSDK;
using UnityEngine.Analytics;
using System.Collections.Generic;

namespace galveLix
{
	public class AnalyticsDecorator
	{
		/// <summary>
		/// Set on the first read of instance and then reused; the private constructor below leaves
		/// that getter as the only way to get an object.
		/// </summary>
		private static AnalyticsDecorator _instance = null;

		private AnalyticsDecorator ()
		{
		}

		public static AnalyticsDecorator instance {
			get {
				if (_instance == null) {
					_instance = new AnalyticsDecorator ();
				}
				return _instance;
			}
		}

		/// <summary>
		/// The phase string is the progression id, so finishGame must receive the same string for
		/// GameAnalytics to pair the Start and Complete events.
		/// </summary>
		public void startGame (string phase)
		{
			Console.trace ("AnalyticsDecorator::startGame(): " + phase);
			GameAnalytics.NewProgressionEvent (GAProgressionStatus.Start, phase);
			Analytics.CustomEvent("gameStart", new Dictionary<string, object>(){ {"phase", phase} });
		}

		public void finishGame (string phase)
		{
			Console.trace ("AnalyticsDecorator::finishGame(): " + phase);
			GameAnalytics.NewProgressionEvent (GAProgressionStatus.Complete, phase);
			// The Unity Analytics name here is "gameOver", not "gameFinish", so reports must look
			// for that name.
			Analytics.CustomEvent("gameOver", new Dictionary<string, object>(){ {"phase", phase} });
		}

		public void playLanguage (string locale)
		{
			Console.trace ("AnalyticsDecorator::playLanguage(): locale="+ locale);
			// The locale becomes the second id segment, e.g. "en" sends "Locale:en".
			GameAnalytics.NewDesignEvent ("Locale:" + locale);
		}

		public void playVehicle (string vehicle)
		{
			Console.trace ("AnalyticsDecorator::playVehicle(): vehicle="+ vehicle);
			GameAnalytics.NewDesignEvent ("Vehicle:" + vehicle);
		}

		public void questStart (string name)
		{
			Console.trace ("AnalyticsDecorator::questStart(): name="+ name);
			// A quest named "Intro" sends "Quest:Intro:Start"; questComplete sends the matching
			// ":Complete" id.
			GameAnalytics.NewDesignEvent ("Quest:" + name + ":Start");
			Analytics.CustomEvent("questStart", new Dictionary<string, object>(){ {"quest", name} });
		}

		public void questComplete (string name)
		{
			Console.trace ("AnalyticsDecorator::questComplete(): name="+ name);
			GameAnalytics.NewDesignEvent ("Quest:" + name + ":Complete");
			Analytics.CustomEvent("questComplete", new Dictionary<string, object>(){ {"quest", name} });
		}

		public void showNotification (NotificationBar notificationBar)
		{
			// A null bar is still reported, under the type "Empty".
			string type = "Empty";
			if(notificationBar != null)
			{
				// Uses the runtime type's full name, namespace included, so each NotificationBar
				// subclass is counted separately rather than as the base class.
				type = ""+notificationBar.GetType();
			}
			Console.trace ("AnalyticsDecorator::showNotification(): type="+type);
			GameAnalytics.NewDesignEvent ("Notification:" + type + ":Show");
			Analytics.CustomEvent("notificationType", new Dictionary<string, object>(){ {"type", type} });
		}

		public void rateUsButtonClick ()
		{
			Console.trace ("AnalyticsDecorator::rateUsButtonClick()");
			GameAnalytics.NewDesignEvent ("RateUs:Open");
			Analytics.CustomEvent("rateUsButtonClick");
		}

		public void continueButtonClick ()
		{
			Console.trace ("AnalyticsDecorator::continueButtonClick()");
			GameAnalytics.NewDesignEvent ("Continue");
		}
		
		public void everyplayCamera ()
		{
			Console.trace ("AnalyticsDecorator::everyplayCamera()");
			GameAnalytics.NewDesignEvent ("Everyplay:Camera");
		}
		
		public void everyplayCommunity ()
		{
			Console.trace ("AnalyticsDecorator::everyplayCommunity()");
			GameAnalytics.NewDesignEvent ("Everyplay:Community");
		}

		public void everyplayOpen ()
		{
			Console.trace ("AnalyticsDecorator::everyplayOpen()");
			GameAnalytics.NewDesignEvent ("Everyplay:Open");
		}
		
		public void everyplayRecord ()
		{
			Console.trace ("AnalyticsDecorator::everyplayRecord()");
			GameAnalytics.NewDesignEvent ("Everyplay:Record");
		}
		
		public void everyplayShare ()
		{
			Console.trace ("AnalyticsDecorator::everyplayShare()");
			GameAnalytics.NewDesignEvent ("Everyplay:Share");
		}

		public void freeCupsButtonClick ()
		{
			Console.trace ("AnalyticsDecorator::freeCupsButtonClick()");
			GameAnalytics.NewDesignEvent ("FreeCups:Open");
			Analytics.CustomEvent("freeCups");
		}
		
		public void freeGiftButtonClick ()
		{
			Console.trace ("AnalyticsDecorator::freeGiftButtonClick()");
			GameAnalytics.NewDesignEvent ("FreeGift:Open");
			Analytics.CustomEvent("freeGift");
		
		}
		
		public void marketButtonClick ()
		{
			Console.trace ("AnalyticsDecorator::marketButtonClick()");
			GameAnalytics.NewDesignEvent ("Market:Open");
			Analytics.CustomEvent("marketButtonClick");
		}
		
		public void settingsButtonClick ()
		{
			Console.trace ("AnalyticsDecorator::settingsButtonClick()");
			GameAnalytics.NewDesignEvent ("Settings:Open");
			Analytics.CustomEvent("settingsButtonClick");
		}

		public void shareButtonClick ()
		{
			Console.trace ("AnalyticsDecorator::shareButtonClick()");
			GameAnalytics.NewDesignEvent ("Share:Open");
			Analytics.CustomEvent("shareButtonClick");
		}
		
		public void shareSendClick ()
		{
			Console.trace ("AnalyticsDecorator::shareSendClick()");
			GameAnalytics.NewDesignEvent ("Share:Send");
			Analytics.CustomEvent("shareSend");
		}
		
		public void workshopButtonClick ()
		{
			Console.trace ("AnalyticsDecorator::workshopButtonClick()");
			GameAnalytics.NewDesignEvent ("Workshop:Open");
			Analytics.CustomEvent("workshopButtonClick");
		}

		public void leaderboardButtonClick ()
		{
			Console.trace ("AnalyticsDecorator::leaderboardButtonClick()");
			GameAnalytics.NewDesignEvent ("Leaderboard:Open");
			Analytics.CustomEvent("leaderboardButtonClick");
		}
		
		public void proceedTutorial (string slide, bool isComplete = false)
		{
			// Replace removes every "tutorial_" in the string, not only a leading one:
			// "tutorial_hit_barrel" becomes "hit_barrel" and, with isComplete false, the design id
			// is "Tutorial:hit_barrel:Start".
			slide = slide.Replace("tutorial_", string.Empty);
			Console.trace ("AnalyticsDecorator::tutorialProceed(): slide=" + slide + ", isComplete=" + isComplete);
			GameAnalytics.NewDesignEvent (isComplete ? "Tutorial:" + slide + ":Complete" : "Tutorial:" + slide + ":Start" );
			// The Unity event gets the stripped slide name but not the completion flag.
			Analytics.CustomEvent("tutorialProceed", new Dictionary<string, object>(){ {"slide", slide} });
		}

		public void startAds ()
		{
			Console.trace ("AnalyticsDecorator::startAds()");
			GameAnalytics.NewDesignEvent ("Ads:Start");
			Analytics.CustomEvent("startAds");
		}

		public void sinkCups (int amount, string itemType, string identifier)
		{
			Console.trace ("AnalyticsDecorator::sinkCups(): amount=" + amount + ", itemType="+itemType+", identifier="+identifier);
			// Cups spent are a Sink in the "Cups" currency, with the caller's item type and
			// identifier describing what was bought.
			GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Cups", amount,  itemType, identifier);
		}

		public void sourceCups (int amount, string identifier)
		{
			Console.trace ("AnalyticsDecorator::sourceCups(): identifier="+identifier+", amount=" + amount);
			// Cups earned are always filed under the item type "Reward"; only the identifier
			// varies.
			GameAnalytics.NewResourceEvent (GAResourceFlowType.Source, "Cups", amount, "Reward", identifier);
		}
		
		public void sourceSpare (int amount, string identifier)
		{
			Console.trace ("AnalyticsDecorator::sourceSpare(): identifier="+identifier+", amount=" + amount);
			// Spares use their own currency, "Spares", with the fixed item type "Spare".
			GameAnalytics.NewResourceEvent (GAResourceFlowType.Source, "Spares", amount, "Spare", identifier);
		}

		public void transactionGooglePlay (string productIdentifier, decimal amount, string currency, string receiptPurchaceData, string signature)
		{
			Console.trace ("AnalyticsDecorator::transactionGooglePlay(): productIdentifier="+productIdentifier+", amount="+amount + ", currency = "+currency+", receiptPurchaceData=" + receiptPurchaceData + ", signature=" + signature);
			// The price is sent in minor units: amount*100 is cast to int, which truncates toward
			// zero, so 1.99 gives 199 and 0.995 gives 99. A decimal outside int range makes the
			// cast throw OverflowException. Item type and cart type are fixed as "Vehicle" and
			// "Market".
			GameAnalytics.NewBusinessEventGooglePlay (currency, (int)(amount*100), "Vehicle", productIdentifier, "Market", receiptPurchaceData, signature);
		}
		
		public void transactionIOS (string productIdentifier, decimal amount, string currency, string receiptPurchaceData)
		{
			Console.trace ("AnalyticsDecorator::transaction(): productIdentifier="+productIdentifier+", amount="+amount + ", currency = "+currency+", receiptPurchaceData=" + receiptPurchaceData);
		}
	}
}
