/*
 * Declares what one platform's notification scheduler must offer: setup, scheduling one-off or
 * repeating notifications by id, and removal.
 */
using System;

namespace MIVEFEN.Notifications.Internal
{
    /// <summary>
    /// One platform's way of scheduling local notifications; NotificationsBase forwards to it.
    /// </summary>
    public interface INotificationSetter
    {
        void Init();

        int GetCurrentStartNotifId();

        string GetCurrentStartNotifIdString();

        void SetNotification(Notification notification);

        void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat);

        void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat, string status, string title, string content);

        void SetNotification(int id, DateTime timeToFire);

        void SetNotification(int id, DateTime timeToFire, string status, string title, string content);

        /// <summary>
        /// Unlike the other overloads, this one takes the id as a string.
        /// </summary>
        void SetNotification(string id, DateTime timeToFire, string status, string title, string content);

        /// <summary>
        /// Takes an array, so one call can remove several ids.
        /// </summary>
        void Remove(int[] id);

        /// <summary>
        /// A call with no argument passes true for clearExisting.
        /// </summary>
        void RemoveAll(bool clearExisting = true);

        void SetTileNotificationWP8(string id, DateTime dateTime);
    }
}
