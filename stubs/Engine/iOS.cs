// Stand-in for Unity's UnityEngine.iOS local notifications (engine stand-in, not Unity's code): nothing is shown, the schedule is kept for callers to see.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.iOS
{
	// Repeat intervals; 0 (the default) means no repeat.
	[Flags]
	public enum CalendarUnit
	{
		Era = 2,
		Year = 4,
		Month = 8,
		Day = 16,
		Hour = 32,
		Minute = 64,
		Second = 128,
		Week = 256,
		Weekday = 512,
		WeekdayOrdinal = 1024,
		Quarter = 2048,
	}

	public sealed class LocalNotification
	{
		public DateTime fireDate { get; set; }
		public string alertBody { get; set; }
		public string alertAction { get; set; }
		public string soundName { get; set; }
		public int applicationIconBadgeNumber { get; set; }
		public CalendarUnit repeatInterval { get; set; }
		public IDictionary userInfo { get; set; }

		public LocalNotification()
		{
			fireDate = DateTime.Now;
		}
	}

	// Scheduled notifications stay until cancelled or, when they do not repeat, until their
	// fire date (local time) has passed; then they count as delivered until cleared.
	public static class NotificationServices
	{
		static readonly List<LocalNotification> sScheduled = new List<LocalNotification>();
		static readonly List<LocalNotification> sDelivered = new List<LocalNotification>();
		static readonly HashSet<LocalNotification> sDeliveredRepeating = new HashSet<LocalNotification>();

		static void Deliver()
		{
			DateTime now = DateTime.Now;
			for (int i = 0; i < sScheduled.Count; i++)
			{
				LocalNotification n = sScheduled[i];
				if (n.fireDate > now) continue;
				if (n.repeatInterval == 0)
				{
					sDelivered.Add(n);
					sScheduled.RemoveAt(i--);
				}
				else if (sDeliveredRepeating.Add(n))
				{
					// A repeating one stays scheduled; it is delivered once here.
					sDelivered.Add(n);
				}
			}
		}

		public static void ScheduleLocalNotification(LocalNotification notification)
		{
			if (notification == null) throw new ArgumentNullException("notification");
			sScheduled.Add(notification);
		}

		public static void CancelLocalNotification(LocalNotification notification)
		{
			sScheduled.Remove(notification);
			sDeliveredRepeating.Remove(notification);
		}

		public static void CancelAllLocalNotifications()
		{
			sScheduled.Clear();
			sDeliveredRepeating.Clear();
		}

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

		public static LocalNotification[] localNotifications
		{
			get { Deliver(); return sDelivered.ToArray(); }
		}

		public static int localNotificationCount
		{
			get { Deliver(); return sDelivered.Count; }
		}
	}
}
