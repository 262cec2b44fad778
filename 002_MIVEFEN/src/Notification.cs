/*
 * Mutable value holder describing one notification, passed whole to
 * INotificationSetter.SetNotification. Only the numeric id, string id and fire time are required;
 * the Android setter forwards all nine properties.
 */
using System;

public class Notification
{
    private int id;
    private string idString;
    private DateTime timeToFire;
    private long millisToRepeat;
    private string status;
    private string title;
    private string content;
    private bool vibrate;
    private string customSoundId;

    /// <summary>
    /// Omitted arguments default to no repeat (0), null texts, no vibration and a null sound id.
    /// </summary>
    public Notification(
        int id, string idString, 
        DateTime timeToFire, long millisToRepeat = 0, 
        string status = null, string title = null, string content = null, 
        bool vibrate = false, string customSoundId = null)
    {
        Id = id;
        IdString = idString;
        TimeToFire = timeToFire;
        MillisToRepeat = millisToRepeat;
        Status = status;
        Title = title;
        Content = content;
        Vibrate = vibrate;
        CustomSoundId = customSoundId;
    }

    public int Id
    {
        get { return id; }
        set { id = value;  }
    }

    public string IdString
    {
        get { return idString; }
        set { idString = value;  }
    }

    public DateTime TimeToFire
    {
        get { return timeToFire; }
        set { timeToFire = value;  }
    }

    /// <summary>
    /// Repeat interval in milliseconds; 0 is the default.
    /// </summary>
    public long MillisToRepeat
    {
        get { return millisToRepeat; }
        set { millisToRepeat = value;  }
    }

    public string Status
    {
        get { return status; }
        set { status = value;  }
    }

    public string Title
    {
        get { return title; }
        set { title = value;  }
    }

    public string Content
    {
        get { return content; }
        set { content = value; }
    }

    public bool Vibrate
    {
        get { return vibrate; }
        set { vibrate = value;  }
    }

    public string CustomSoundId
    {
        get { return customSoundId; }
        set { customSoundId = value;  }
    }
}
