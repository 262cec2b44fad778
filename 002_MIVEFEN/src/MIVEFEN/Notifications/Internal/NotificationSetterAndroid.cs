/*
 * Implements INotificationSetter by forwarding each call to the static NotificationsAndroid API
 * with the same arguments. SetTileNotificationWP8 is the only member that does nothing.
 * NotificationsBase creates this setter for all of its calls, so this is the path every
 * notification request takes.
 */
using System;

namespace MIVEFEN.Notifications.Internal
{
    public class NotificationSetterAndroid : INotificationSetter
    {
        public void Init()
        {
            NotificationsAndroid.Init();
        }

        public int GetCurrentStartNotifId()
        {
            return NotificationsAndroid.GetCurrNum();
        }

        /// <summary>
        /// Formats the value from GetCurrentStartNotifId with int.ToString, so -5 becomes "-5".
        /// </summary>
        public string GetCurrentStartNotifIdString()
        {
            int notifId = GetCurrentStartNotifId();
            return notifId.ToString();
        }

        /// <summary>
        /// millisToRepeat is passed through unchanged as the repeat interval in milliseconds.
        /// </summary>
        public void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat)
        {
            NotificationsAndroid.SetRepeatingNotification(id, timeToFire, millisToRepeat); 
        }

        public void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat, string status, string title, string content)
        {
            NotificationsAndroid.SetRepeatingNotification(id, timeToFire, millisToRepeat, status, title, content);
        }

        public void SetNotification(int id, DateTime timeToFire)
        {
            NotificationsAndroid.SetNotification(id, timeToFire);
        }

        public void SetNotification(int id, DateTime timeToFire, string status, string title, string content)
        {
            NotificationsAndroid.SetNotification(id, timeToFire, status, title, content);
        }

        public void SetNotification(string id, DateTime timeToFire, string status, string title, string content)
        {
            NotificationsAndroid.SetNotification(id, timeToFire, status, title, content);
        }

        public void Remove(int[] id)
        {
            NotificationsAndroid.Remove(id);
        }

        public void RemoveAll(bool clearExisting = true)
        {
            NotificationsAndroid.RemoveAll(clearExisting);
        }

        public void SetTileNotificationWP8(string id, DateTime dateTime)
        {
            //do nothing, this is iOS-WP8 stuff
        }

        /// <summary>
        /// Unpacks all nine Notification properties, including the repeat interval, vibration flag
        /// and sound id, into a single NotificationsAndroid call.
        /// </summary>
        public void SetNotification(Notification notification)
        {
            NotificationsAndroid.SetNotification(
                notification.Id, 
                notification.IdString, 
                notification.TimeToFire, 
                notification.MillisToRepeat, 
                notification.Status, 
                notification.Title,
                notification.Content, 
                notification.Vibrate, 
                notification.CustomSoundId);
        }
    }
}
