/*
 * Abstract base component that holds inspector-configured local notification definitions, a flag
 * for scheduling a random notification, and an enum of two bonus kinds.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class NotificationManager : MonoBehaviour
{
    public enum BONUS_TYPES
    {
        XP,
        Batteries,
    }
    /// <summary>
    /// Serializable so the definitions array can be edited in the inspector. Each entry defaults to
    /// firing after 1 day, then repeating every 3 days, 10 times.
    /// </summary>
    [System.Serializable]
    public class LocalNotificationWraper
    {
        public string notificationNameID;
        public string alertAction;
        public string alertBody;
        public bool repeatEachDay = false;
        public bool hasAction = true;
        public int applicationIconBadgeNumber = 1;
        public int fireDateInDays = 1;
        public int repeatEachNDays = 3;
        public int numberOfRepetitions = 10;
        public string soundName = "Notification.caf";
    }

    public bool scheduleRandomNotification = true;
    public LocalNotificationWraper[] localNotificationsDefinition;
    /// <summary>
    /// A private string-keyed table that starts empty.
    /// </summary>
    private Dictionary<string, LocalNotificationWraper> notificationsDictionary = new Dictionary<string, LocalNotificationWraper>();
}
