/*
 * Every member throws NotImplementedException, Init included, so the first call of any kind fails
 * when this setter is used. Callers that need a no-op setter for an unsupported platform cannot
 * substitute this one.
 */
using System;

namespace MIVEFEN.Notifications.Internal
{
    public class NotificationSetterWp8 : INotificationSetter
    {

        public void Init()
        {
            throw new NotImplementedException();
        }

        public int GetCurrentStartNotifId()
        {
            throw new NotImplementedException();
        }

        public string GetCurrentStartNotifIdString()
        {
            throw new NotImplementedException();
        }

        public void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat)
        {
            throw new NotImplementedException();
        }

        public void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat, string status, string title, string content)
        {
            throw new NotImplementedException();
        }


        public void SetNotification(int id, DateTime timeToFire)
        {
            throw new NotImplementedException();
        }

        public void SetNotification(int id, DateTime timeToFire, string status, string title, string content)
        {
            throw new NotImplementedException();
        }

        public void SetNotification(string id, DateTime timeToFire, string status, string title, string content)
        {
            throw new NotImplementedException();
        }

        public void Remove(int[] id)
        {
            throw new NotImplementedException();
        }

        public void RemoveAll(bool clearExisting=true)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws like every other member, even though the method name refers to this platform.
        /// </summary>
        public void SetTileNotificationWP8(string id, DateTime dateTime)
        {
            throw new NotImplementedException();
        }

        public void SetNotification(Notification notification)
        {
            throw new NotImplementedException();
        }
    }
}
