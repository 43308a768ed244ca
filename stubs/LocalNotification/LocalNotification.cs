// Stand-in for the Android local notifications plug-in: it records and logs the notifications it is
// asked to schedule or cancel, and shows nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotification
{
    public enum NotificationExecuteMode { Inexact, Exact, ExactAndAllowWhileIdle }

    /// <summary>A notification as it was scheduled.</summary>
    public class Scheduled
    {
        public int id;
        public long delaySeconds;
        public DateTime fireTime;
        public string title;
        public string message;
    }

    /// <summary>Every call, one line each, in order.</summary>
    public static readonly List<string> Recorded = new List<string>();

    /// <summary>The notifications scheduled and not cancelled, by id.</summary>
    public static readonly Dictionary<int, Scheduled> Pending = new Dictionary<int, Scheduled>();

    static void Record(string line)
    {
        Recorded.Add(line);
        Debug.Log("[LocalNotification] " + line);
    }

    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
    {
        Pending[id] = new Scheduled { id = id, delaySeconds = delay, fireTime = DateTime.Now.AddSeconds(delay), title = title, message = message };
        Record("send " + id + " in " + delay + "s: " + title + " / " + message);
    }

    public static void CancelNotification(int id)
    {
        Pending.Remove(id);
        Record("cancel " + id);
    }
}
