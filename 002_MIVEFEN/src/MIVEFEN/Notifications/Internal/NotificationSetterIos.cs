using System;

namespace MIVEFEN.Notifications.Internal
{
  /// <summary>
  /// Most members do nothing; the plain int-id SetNotification and SetTileNotificationWP8 throw
  /// NotImplementedException.
  /// </summary>
  public class NotificationSetterIos : INotificationSetter
  {
    public void Init()
    {
    }

    public int GetCurrentStartNotifId()
    {
      // -1 and an empty string are returned as the start id, not numbers from a platform.
      return -1;
    }

    public string GetCurrentStartNotifIdString()
    {
      return string.Empty;
    }

    public void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat)
    {
      //no implementation for iOS
    }

    public void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat, string status, string title,
      string content)
    {
      //no implementation for iOS
    }

    public void SetNotification(int id, DateTime timeToFire)
    {
      throw new NotImplementedException();
    }

    public void SetNotification(int id, DateTime timeToFire, string status, string title, string content)
    {
      //no implementation for iOS
    }

    public void SetNotification(string id, DateTime timeToFire, string status, string title, string content)
    {
      //no implementation for iOS
    }

    public void Remove(int[] id)
    {
      //no implementation for iOS
    }

    public void RemoveAll(bool clearExisting = true)
    {
      //no implementation for iOS
    }
    
    public void SetTileNotificationWP8(string id, DateTime dateTime)
    {
        throw new NotImplementedException();
    }

    public void SetNotification(Notification notification)
    {
      //no implementation for iOS
    }
  }
}
