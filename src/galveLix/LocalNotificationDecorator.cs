/*
 * Schedules Android local notifications through EtceteraAndroid and keeps their ids so they can be
 * cancelled later, including in a later session. The ids are stored in PlayerPrefs under
 * "LocalNotification" as one semicolon-joined string, e.g. "3;7;12". scheduleNotification appends
 * to that string, and cancelNotifications cancels each id and then deletes the key. Both methods
 * rebuild the in-memory list from PlayerPrefs before using it.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace galveLix
{
	public class LocalNotificationDecorator
	{
		private static LocalNotificationDecorator _instance = null;

		private List<string> _notificationIdentifierList = new List<string>();

		private LocalNotificationDecorator () {}

		public static LocalNotificationDecorator instance {
			get {
				if(_instance == null) {
					_instance = new LocalNotificationDecorator ();
				}
				return _instance;
			}
		}

		public void cancelNotifications ()
		{
			Console.trace ("cancelNotifications()");
			if(PlayerPrefs.HasKey("LocalNotification"))
			{
				string identifers = PlayerPrefs.GetString("LocalNotification");
				string[] identifierList = identifers.Split(';');
				_notificationIdentifierList = new List<string>(identifierList);
				
				for(int i = 0; i < _notificationIdentifierList.Count; i++)
				{
					// int.Parse throws on any non-numeric segment. The stored string only ever
					// holds ids written by scheduleNotification.
					EtceteraAndroid.cancelNotification(int.Parse(_notificationIdentifierList[i]));
				}
				_notificationIdentifierList.Clear();
				
				// Deleting the key means the next schedule call starts a fresh id list.
				PlayerPrefs.DeleteKey("LocalNotification");
			}
		}

		public void resetAppIconBudgeNumber ()
		{
			Console.trace ("resetAppIconBudgeNumber()");
		}

		public void registerNotifications ()
		{
		}
		
		public void scheduleNotification (string title, string text, DateTime date, int identifier = 1)
		{
			DateTime currentDate = DateTime.Now;
			TimeSpan span = date.Subtract (currentDate);
			// The delay is in whole seconds, truncated: a date 90.7 s ahead gives 90. A past date
			// gives a negative delay.
			int delay = (int)span.TotalSeconds;
			
			AndroidNotificationConfiguration notification = new AndroidNotificationConfiguration(delay, title, text, title);
			notification.smallIcon = "notify_icon_small";
			notification.sound = true;
			notification.vibrate = false;
			
			// Reloading first keeps ids saved in earlier sessions; without it, the SetString below
			// would overwrite them with only this session's ids.
			if(PlayerPrefs.HasKey("LocalNotification"))
			{
				string identifers = PlayerPrefs.GetString("LocalNotification");
				Console.trace ("load notificationIds: " + identifers);
				string[] identifierList = identifers.Split(';');
				_notificationIdentifierList = new List<string>(identifierList);
			}
			
			int notificationId = EtceteraAndroid.scheduleNotification(notification);
			_notificationIdentifierList.Add("" + notificationId);
			
			string[] identifierArray = _notificationIdentifierList.ToArray();
			PlayerPrefs.SetString("LocalNotification", string.Join(";", identifierArray));
		}
	}
}
