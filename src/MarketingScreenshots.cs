/*
 * The marketing-screenshot tool: takes the game's screenshots for each publishing platform's store.
 * Only its platform entry is used by the game's code (PlatformsCollection keeps a list of them).
 */
using System;

public class MarketingScreenshots
{
    /// <summary>One store that screenshots are made for, as listed in a PlatformsCollection asset.</summary>
    [Serializable]
    public class PublishingPlatform
    {
    }
}
