// The player's saved record, written by GameData as XML: feed counts, invitations, the last daily
// present date, purchases and unlocked scenes, the ads flag and the gesture hints already used.
using System;
using System.Collections.Generic;

public class GameRecord
{
    public int recordVersion;
    // indexed by (int)GameFeedCategory
    public int[] feedRemainingCounts;
    public int invitationRemainingTimes;
    public DateTime dailyPresentDate = DateTime.MinValue;
    public List<GameStoreProductId> purchasedProducts = new List<GameStoreProductId>();
    public List<GameSceneId> unlockedScenes = new List<GameSceneId>();
    public bool adsRemoved;
    // "<scene>:<gesture>" of each gesture hint icon already used
    public List<string> usedGestureIcons = new List<string>();
}
