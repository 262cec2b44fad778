// Stand-in for the Android local-notification plugin (NotificationsAndroid); not the real
// library. Nothing is shown: the scheduled notifications are kept in the public static list
// `scheduled` for tests to read. Scheduling an id again replaces it; Remove cancels.
using System;
using System.Collections.Generic;

public static class NotificationsAndroid
{
	public class Scheduled
	{
		public int id;
		public string idString;
		public DateTime timeToFire;
		public long millisToRepeat;
		public string status;
		public string title;
		public string content;
		public bool vibrate;
		public string customSoundId;
	}

	public static List<Scheduled> scheduled = new List<Scheduled>();

	public static void Init()
	{
	}

	/// <summary>
	/// The first free id: one above the highest scheduled one, 0 when none is scheduled.
	/// </summary>
	public static int GetCurrNum()
	{
		int next = 0;
		foreach (Scheduled n in scheduled) {
			if (n.id >= next)
				next = n.id + 1;
		}
		return next;
	}

	public static void SetNotification(int id, DateTime timeToFire)
	{
		SetNotification(id, id.ToString(), timeToFire, 0, null, null, null, false, null);
	}

	public static void SetNotification(int id, DateTime timeToFire, string status, string title, string content)
	{
		SetNotification(id, id.ToString(), timeToFire, 0, status, title, content, false, null);
	}

	public static void SetNotification(string id, DateTime timeToFire, string status, string title, string content)
	{
		int number;
		int.TryParse(id, out number);
		SetNotification(number, id, timeToFire, 0, status, title, content, false, null);
	}

	public static void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat)
	{
		SetNotification(id, id.ToString(), timeToFire, millisToRepeat, null, null, null, false, null);
	}

	public static void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat, string status, string title, string content)
	{
		SetNotification(id, id.ToString(), timeToFire, millisToRepeat, status, title, content, false, null);
	}

	public static void SetNotification(int id, string idString, DateTime timeToFire, long millisToRepeat, string status, string title, string content, bool vibrate, string customSoundId)
	{
		scheduled.RemoveAll(n => n.idString == idString);
		scheduled.Add(new Scheduled {
			id = id, idString = idString, timeToFire = timeToFire, millisToRepeat = millisToRepeat,
			status = status, title = title, content = content, vibrate = vibrate, customSoundId = customSoundId
		});
	}

	public static void Remove(int id)
	{
		scheduled.RemoveAll(n => n.id == id);
	}

	public static void Remove(int[] ids)
	{
		foreach (int id in ids)
			Remove(id);
	}

	/// <summary>
	/// Cancels every scheduled notification (nothing is ever on screen to clear).
	/// </summary>
	public static void RemoveAll(bool clearExisting)
	{
		scheduled.Clear();
	}
}
