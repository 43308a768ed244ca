/*
 * ScriptableObject asset holding an array of publishing platform entries.
 */
using UnityEngine;

public class PlatformsCollection : ScriptableObject
{
    public MarketingScreenshots.PublishingPlatform[] platforms;
}
