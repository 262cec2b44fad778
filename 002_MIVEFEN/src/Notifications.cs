/*
 * Schedules the game's local reminder notifications through NotificationsAndroid for three
 * scenarios picked by an integer id: daily-race reminders on each of the next three days, one
 * reminder once the daily-race waiting time has passed, and two reminders three and four days out.
 * SetNotification reloads every title and message from TextsData on each call. Each case first
 * removes its own notification ids and then adds them again, so repeated calls replace earlier
 * reminders instead of piling up. Case 1 owns ids 1 to 3, case 2 owns id 4 and case 3 owns ids 5
 * and 6. Set starts the Android side and then schedules case 3.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MIVEFEN.Notifications.Internal;

//this is the main notification class

public static class Notifications
{
	/// <summary>
	/// Hour of day used for the case 1 reminders; their minutes and seconds are always zero.
	/// </summary>
	private static int targetHour1 = 8;
	/// <summary>
	/// These starting texts are replaced by localized ones as soon as SetNotification runs.
	/// </summary>
	private static string defaultTitle1 = "New Daily Race is waiting for a skilled driver!";
	private static string defaultMessage1 = "Become Racing Legend";
	
    private static string defaultTitle2 = "Try again in Daily Race right now!";
    private static string defaultMessage2 = "Become Racing Legend";
	
	/// <summary>
	/// Hour of day used for both case 3 reminders.
	/// </summary>
	private static int targetHour3 = 19;
	/// <summary>
	/// Holds exactly two titles, because Random.Range(0,2) with int arguments returns 0 or 1.
	/// </summary>
	private static string[] defaultTitle3 = {"Are you bored? Hit the road!", "The race is on!"};
	private static string defaultMessage3 = "Become Racing Legend";
	
	public static bool dailyIn3Days = false; 
	public static bool dailyToday = false; 
	public static bool looseToday = false; 
	public static bool absentLastDays = false; 
	
	public static void Init()
	{
		NotificationsAndroid.Init();
	}
	
	/// <summary>
	/// Calls Init on every call before scheduling, and schedules case 3 only.
	/// </summary>
	public static void Set()
	{
		Init();
		SetNotification(3);
	}
	
	//notification handling
	public static void SetNotification(int id)
	{
		//load localized texts for the notifications
		defaultTitle1 = TextsData.GetText("notification_newDaily_title");
        defaultMessage1 = TextsData.GetText("notification_newDaily_message");
        defaultTitle2 = TextsData.GetText("notification_dailyAgain_title");
        defaultMessage2 = TextsData.GetText("notification_dailyAgain_message");
        defaultTitle3 = new string[]{TextsData.GetText("notification1_title"), TextsData.GetText("notification2_title")};
        defaultMessage3 = TextsData.GetText("notification2_message");
		
		// Local time. Its Kind is copied into each DateTime built below.
		DateTime date = DateTime.Now;

        // Any id other than 1, 2 or 3 only reloads the texts and schedules nothing.
        switch(id)
        {
            //adding notifications for starting from tomorrow for 3 days
			case 1:
                //cancel all of the older notif
                NotificationsAndroid.Remove(1);
                NotificationsAndroid.Remove(2);
                NotificationsAndroid.Remove(3);

                //set 3 notif for 3 consecutive days
                date = date.AddDays(1);
                // Only the date is kept and the time is set to targetHour1. A call at 23:30 on the
                // 10th gives reminders at 08:00 on the 11th, 12th and 13th.
                NotificationsAndroid.SetNotification(1, new DateTime(date.Year, date.Month, date.Day, targetHour1, 0, 0, 0, date.Kind), TextsData.GetText("notification_newDaily_status"), defaultTitle1, defaultMessage1);
                date = date.AddDays(1);
				NotificationsAndroid.SetNotification(2, new DateTime(date.Year, date.Month, date.Day, targetHour1, 0, 0, 0, date.Kind), TextsData.GetText("notification_newDaily_status"), defaultTitle1, defaultMessage1);
                date = date.AddDays(1);
				NotificationsAndroid.SetNotification(3, new DateTime(date.Year, date.Month, date.Day, targetHour1, 0, 0, 0, date.Kind), TextsData.GetText("notification_newDaily_status"), defaultTitle1, defaultMessage1);	

				break;
			case 2:
				//cancel the older notif
				NotificationsAndroid.Remove(4);

                //set notif after daily waiting time
                date = date.AddHours(GameParameters.instance.dailyRaceWaitingTime);
				// All parts of date are copied, so the exact time is kept. With a waiting time of
				// 24, a call at 14:05 gives a reminder at 14:05 the next day.
				NotificationsAndroid.SetNotification(4, new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, date.Millisecond, date.Kind), TextsData.GetText("notification_dailyAgain_status"), defaultTitle2, defaultMessage2);
				break;
            case 3:
                //cancel the older notif
                NotificationsAndroid.Remove(5);
				NotificationsAndroid.Remove(6);
				
                //set notif after 3 days at day
				date = date.AddDays(3);
				
				// A call on Monday gives reminders at 19:00 on Thursday and Friday. Each one picks
				// its title on its own, so both can show the same title.
				NotificationsAndroid.SetNotification(5, new DateTime(date.Year, date.Month, date.Day, targetHour3, 0, 0, 0, date.Kind), TextsData.GetText("notification1_status"), defaultTitle3[UnityEngine.Random.Range(0,2)], defaultMessage3);
				
				date = date.AddDays(1);
				
				NotificationsAndroid.SetNotification(6, new DateTime(date.Year, date.Month, date.Day, targetHour3, 0, 0, 0, date.Kind), TextsData.GetText("notification2_status"), defaultTitle3[UnityEngine.Random.Range(0,2)], defaultMessage3);
				break;
		}
	}
	
	//notification from scratch - not used now
	public static void NotificationsRegister()
	{   
	}
	
	private static void CreateNotification(DateTime date, string title, string message, int id = 0)
	{
		NotificationsAndroid.SetRepeatingNotification(id, date, 604800000L,  "Highways Await!", title, message);
	}
}
