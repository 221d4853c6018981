// Stand-in for Unity's UnityEngine.iOS local notifications (engine stand-in, not Unity's code): nothing is shown, the schedule is kept for callers to see.
using System;
using System.Collections.Generic;

namespace UnityEngine.iOS
{
	// Repeat intervals; 0 (the default) means no repeat.
	public enum CalendarUnit
	{
		Day = 16,
	}

	public sealed class LocalNotification
	{
		public DateTime fireDate { get; set; }
		public string alertBody { get; set; }
		public CalendarUnit repeatInterval { get; set; }
	}

	// Scheduled notifications stay until cancelled or, when they do not repeat, until their fire date
	// (local time) has passed; then they count as delivered until cleared.
	public static class NotificationServices
	{
		static readonly List<LocalNotification> sScheduled = new List<LocalNotification>();
		static readonly List<LocalNotification> sDelivered = new List<LocalNotification>();

		static void Deliver()
		{
			DateTime now = DateTime.Now;
			foreach (LocalNotification n in sScheduled.ToArray())
			{
				if (n.fireDate > now || sDelivered.Contains(n)) continue;
				sDelivered.Add(n);
				if (n.repeatInterval == 0) sScheduled.Remove(n);
			}
		}

		public static void ScheduleLocalNotification(LocalNotification notification) { sScheduled.Add(notification); }

		public static void CancelAllLocalNotifications() { sScheduled.Clear(); }

		// Clears the delivered notifications (the notification centre), not the schedule.
		public static void ClearLocalNotifications()
		{
			Deliver();
			sDelivered.Clear();
		}

		public static LocalNotification[] scheduledLocalNotifications
		{
			get { Deliver(); return sScheduled.ToArray(); }
		}
	}
}
