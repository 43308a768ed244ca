/*
 * Concrete notification manager adding two inspector-tunable bonus times, both defaulting to 1.
 */
using UnityEngine;

public class RunbotNotificationManager : NotificationManager
{
    public float XpBonusTime = 1f;
    public float BatteriesBonusTime = 1f;
}
