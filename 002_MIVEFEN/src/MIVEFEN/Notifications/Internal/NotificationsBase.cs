/*
 * Base MonoBehaviour for notification components that route every scheduling call through one
 * INotificationSetter. The setter is created as the Android implementation in a field initializer,
 * so each subclass instance forwards to NotificationsAndroid. Subclasses call InitInternal before
 * scheduling, then use SetNotification(Notification) or the overloads marked Obsolete, and Remove
 * or RemoveAll to cancel.
 */
using System;
using UnityEngine;

namespace MIVEFEN.Notifications.Internal
{
    public abstract class NotificationsBase<T> : MonoBehaviour where T : NotificationsBase<T>
    {
        private static string logTag = "[NotificationsBase] ";

        /// <summary>
        /// Fixed per instance at construction; nothing in this class swaps it for another setter.
        /// </summary>
        private INotificationSetter notif = new NotificationSetterAndroid();

        protected void InitInternal()
        {
            notif.Init();
        }

        protected int GetCurrentStartNotifId()
        {
            return notif.GetCurrentStartNotifId();
        }

        protected string GetCurrentStartNotifIdString()
        {
            // Formats through GetCurrentStartNotifId rather than the setter's own string method.
            return GetCurrentStartNotifId().ToString();
        }

        protected void SetNotification(Notification notification)
        {
            notif.SetNotification(notification);
        }

        /// <summary>
        /// The overloads marked Obsolete take loose parameters; SetNotification(Notification)
        /// carries the same values plus vibration and sound.
        /// </summary>
        [Obsolete]
        protected void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat)
        {
            notif.SetRepeatingNotification(id, timeToFire, millisToRepeat);
        }

        [Obsolete]
        protected void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat, string status, string title, string content)
        {
            notif.SetRepeatingNotification(id, timeToFire, millisToRepeat, status, title, content);
        }

        [Obsolete]
        protected void SetNotification(int id, DateTime timeToFire)
        {
            notif.SetNotification(id, timeToFire);
        }

        [Obsolete]
        protected void SetNotification(int id, DateTime timeToFire, string status, string title, string content)
        {
			notif.SetNotification(id, timeToFire, status, title, content);
		}

        [Obsolete]
        protected void SetNotification(string id, DateTime timeToFire, string status, string title, string content)
        {
			notif.SetNotification(id, timeToFire, status, title, content);
		}

        protected void Remove(int[] id)
        {
			notif.Remove(id);
		}

        protected void RemoveAll(bool clearExisting=true)
        {
            notif.RemoveAll(clearExisting);
        }

        protected void SetTileNotificationWP8(string id, DateTime dateTime)
        {
            notif.SetTileNotificationWP8(id, dateTime);
        }
    }
}
