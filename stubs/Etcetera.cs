// Stand-in for the Prime31 Etcetera Android plugin (Prime31.EtceteraAndroid): plain, prints and remembers
// toasts and scheduled local notifications.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public class ScheduledNotification
	{
		public DateTime Time;
		public string Title;
	}

	public static class EtceteraAndroid
	{
		public static readonly List<string> Toasts = new List<string>();
		// Pending notifications by request code.
		public static readonly Dictionary<int, ScheduledNotification> Notifications = new Dictionary<int, ScheduledNotification>();

		/// <summary>
		/// Prints and records the text; no Android toast is shown.
		/// </summary>
		public static void showToast(string text, bool useShortDuration)
		{
			Console.WriteLine("Toast: " + text);
			Toasts.Add(text);
		}

		/// <summary>
		/// Records only time and title; no system notification is posted.
		/// </summary>
		public static void scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
		{
			ScheduledNotification n = new ScheduledNotification {
				Time = DateTime.Now.AddSeconds(secondsFromNow),
				Title = title
			};
			Notifications[requestCode] = n;
			Console.WriteLine("[Notification] #" + requestCode + " scheduled for " + n.Time + ": " + title);
		}

		public static void cancelNotification(int requestCode)
		{
			if (Notifications.Remove(requestCode))
				Console.WriteLine("[Notification] #" + requestCode + " cancelled");
			else
				Console.WriteLine("[Notification] #" + requestCode + " cancelled (none pending)");
		}
	}
}
