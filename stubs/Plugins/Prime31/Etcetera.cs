// Stand-in for Prime31's Etcetera Android plugin (Prime31.EtceteraAndroid, Prime31.AndroidNotificationConfiguration):
// sharing logs what would be shared; local notifications are kept pending in a dictionary until cancelled.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Prime31
{
	public class AndroidNotificationConfiguration
	{
		public long secondsFromNow;
		public string title;
		public string subtitle;
		public string tickerText;
		public string smallIcon;
		public bool sound;
		public bool vibrate;

		public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
		{
			this.secondsFromNow = secondsFromNow;
			this.title = title;
			this.subtitle = subtitle;
			this.tickerText = tickerText;
		}
	}

	public static class EtceteraAndroid
	{
		// scheduled notifications not yet cancelled, by id
		public static readonly Dictionary<int, AndroidNotificationConfiguration> pendingNotifications = new Dictionary<int, AndroidNotificationConfiguration>();
		private static int _lastNotificationId = 0;

		/// <summary>
		/// Only logs the share, or logs an error and returns when imagePath names a missing file;
		/// no chooser appears, whereas the Android plugin hands the content to the system share
		/// intent.
		/// </summary>
		public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string imagePath)
		{
			if (imagePath != null && !File.Exists(imagePath))
			{
				Debug.LogError("EtceteraAndroid.shareWithNativeShareIntent: image file not found: " + imagePath);
				return;
			}
			Debug.Log("EtceteraAndroid.shareWithNativeShareIntent: text=\"" + text + "\", subject=\"" + subject + "\", chooser=\"" + chooserText + "\", image=" + imagePath);
		}

		public static int scheduleNotification(AndroidNotificationConfiguration config)
		{
			int id = ++_lastNotificationId;
			pendingNotifications[id] = config;
			Debug.Log("EtceteraAndroid.scheduleNotification: id=" + id + " in " + config.secondsFromNow + "s, \"" + config.title + "\" / \"" + config.subtitle + "\"");
			return id;
		}

		public static void cancelNotification(int notificationId)
		{
			pendingNotifications.Remove(notificationId);
			Debug.Log("EtceteraAndroid.cancelNotification: id=" + notificationId);
		}
	}
}
