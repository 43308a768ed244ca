/*
 * Survives scene loads and, whenever the app is paused with lives missing, schedules one local
 * notification for the moment lives will be full. It cancels that notification on resume and at
 * start, so it only fires while the app is in the background.
 */
using UnityEngine;

public class NManager : MonoBehaviour
{
    private void Start()
    {
        DontDestroyOnLoad(this);
        RegisterForNotif();
        CancelAllNotifications();
    }
    
    private void OnApplicationPause(bool _paused)
    {
        if (_paused)
        {
            PushLocalNotifications();
        }
        else
        {
            CancelAllNotifications();
        }
    }

    private void RegisterForNotif() 
    {
    }

    private void PushLocalNotifications()
    {
        // With full lives the delay is 0, and nothing is refilled to tell of.
        int delay = Singleton<LivesManager>.Instance.SecondsToFullLives();
        Debug.Log("Segundos de delay: " + delay);
        if (delay > 0)
            LocalNotification.SendNotification(1, delay /*seconds*/, "Runbot", "RunBot energy refilled!", new Color32(0xff,0x44,0x44,255), false, false, true, "app_icon", LocalNotification.NotificationExecuteMode.Inexact);
    }

    private void CancelAllNotifications()
    {
        // The id is 1, the same id that PushLocalNotifications schedules, so this cancels that
        // notification.
        LocalNotification.CancelNotification(1);
    }
}
