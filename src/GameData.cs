/*
 * The game's central data. It holds the tables the scenes read (character animations and sounds,
 * feed items, background music, scene names, store products) and the player's record (feed counts,
 * invitations, the daily present date, purchases and unlocked scenes, the ads flag and the gesture
 * hints already used). Init loads the record from GameRecord.xml under the persistent data path; a
 * missing or unreadable file gives a fresh record. SaveRecord writes it back. A purchase grants its
 * product, unlocks its scenes and saves at once. Feed items of a bought product, and items with no
 * count limit, count as unlimited (int.MaxValue).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using TallenorCommon.GlobalCommon;
using TallenorCommon.SceneManagement;

/// <summary>
/// A single instance is created lazily. It first fills its read-only tables from code, then gets a
/// default record, so feed counts exist even before Init runs. Init later swaps in the stored
/// record and drops the cached store list. Scene code reads the tables through lookups keyed by
/// enum values, which give null, 0 or an empty list for a missing key. Feed counts sit in a record
/// array indexed by the category's integer value, and whether an item is counted at all depends on
/// the products bought in that same record. Only PurchaseStoreProduct writes to disk by itself;
/// every other change stays in memory until SaveRecord is called.
/// </summary>
public class GameData
{
    /// <summary>
    /// Stamped on every record by CompleteRecord. A loaded record carrying another number still
    /// keeps its feed counts and other fields; only RecordVersionIsChanged reports the difference.
    /// </summary>
    private const int RecordVersion = 1;
    private const string RecordFileName = "GameRecord.xml";

    // One feed category: its button, its count rule and what an interaction with it uses.
    private class FeedItem
    {
        /// <summary>
        /// Built by AddFeedItem; its count style decides whether the item is counted at all.
        /// </summary>
        public GameFeedDragFrameButtonData uiData;
        /// <summary>
        /// Starting count for a record that has no saved value at this category's index.
        /// </summary>
        public int defaultCount;
        /// <summary>
        /// Product whose purchase makes the item unlimited; null means only the count style
        /// decides.
        /// </summary>
        public GameStoreProductId? unlimitedByProduct;
        /// <summary>
        /// Null when the interaction adds neither power nor feeling.
        /// </summary>
        public GameInteractionAddStrengthData strengthData;
        public string prefabName;
        /// <summary>
        /// Null for toys and for items with no count limit; the foods and the gift have one.
        /// </summary>
        public TallenorRoleIdleAnimPlayerData eatAnimPlayerData;
        /// <summary>
        /// Set only for the seven foods, after AddFeedItem returns.
        /// </summary>
        public TallenorRoleIdleAnimData foodIsEatedAnimData;
    }

    /// <summary>
    /// Created on the first SharedData read; the code here never sets it back to null.
    /// </summary>
    private static GameData mSharedData = null;

    /// <summary>
    /// The only player state. The constructor gives it defaults and Init replaces it.
    /// </summary>
    private GameRecord mRecord;
    /// <summary>
    /// The constructor leaves it false, so it reads false until Init has run.
    /// </summary>
    private bool mRecordVersionIsChanged;
    /// <summary>
    /// Cache built by StoreProductDatas; null means the next read rebuilds it from the current
    /// record.
    /// </summary>
    private List<TallenorStoreProductItemData> mStoreProductDatas;
    private Dictionary<GameFeedCategory, FeedItem> mFeedItems = new Dictionary<GameFeedCategory, FeedItem>();
    /// <summary>
    /// Button order of each feeding set; the lists stored here are the same objects built in
    /// InitFeedItems.
    /// </summary>
    private Dictionary<GameFeedMainCategory, List<GameFeedCategory>> mFeedStepOrders = new Dictionary<GameFeedMainCategory, List<GameFeedCategory>>();
    private Dictionary<GameBgMusicType, GameBgMusicContentInfo> mBgMusics = new Dictionary<GameBgMusicType, GameBgMusicContentInfo>();
    private Dictionary<GameCharacterAnimType, GameSceneSimpleAnimData> mSceneAnimDatas = new Dictionary<GameCharacterAnimType, GameSceneSimpleAnimData>();
    /// <summary>
    /// Several clips per type, unlike mSceneAnimDatas, which holds exactly one clip per type.
    /// </summary>
    private Dictionary<GameCharacterAnimType, List<GameSceneSimpleAnimData>> mScenePlayerAnimDatas = new Dictionary<GameCharacterAnimType, List<GameSceneSimpleAnimData>>();
    private TallenorRoleIdleAnimPlayerData mCharacterFeedPoseAnimPlayerData;

    // analytics name of each scene ("<name>_duration_locked/_unlocked", "Scene_Name" of a purchase)
    public Dictionary<GameSceneId, string> mSceneName = new Dictionary<GameSceneId, string>();

    #region Character animations and sounds of the feed scenes

    /// <summary>
    /// Field initializers call the static Anim, so these clips exist before the constructor body
    /// runs. A second argument attaches a sound by its resource name, and Sleep's third argument
    /// makes that sound loop.
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterWalk = Anim("walk");
    public TallenorRoleIdleAnimData animCharacterRun = Anim("run");
    public TallenorRoleIdleAnimData animCharacterHappyJump = Anim("happy_jump", "5.02");
    public TallenorRoleIdleAnimData animCharacterFlySpeed = Anim("fly_speed");
    public TallenorRoleIdleAnimData animCharacterInteractionBalloonFright = Anim("balloon_fright", "5.05");
    public TallenorRoleIdleAnimData animCharacterInteractionDance1 = Anim("dance_01");
    public TallenorRoleIdleAnimData animCharacterInteractionDance2 = Anim("dance_02");
    public TallenorRoleIdleAnimData animCharacterInteractionDance3 = Anim("dance_03");
    public TallenorRoleIdleAnimData animCharacterInteractionDance4 = Anim("dance_04");
    public TallenorRoleIdleAnimData animCharacterInteractionDanceToIdle = Anim("dance_to_idle");
    public TallenorRoleIdleAnimData animCharacterInteractionDizzyAfterLove = Anim("dizzy_after_love", "5.06");
    public TallenorRoleIdleAnimData animCharacterInteractionFlyToSky = Anim("fly_to_sky");
    public TallenorRoleIdleAnimData animCharacterInteractionFlying = Anim("flying");
    public TallenorRoleIdleAnimData animCharacterInteractionIdleToDance = Anim("idle_to_dance");
    public TallenorRoleIdleAnimData animCharacterInteractionIdleToFly = Anim("idle_to_fly");
    public TallenorRoleIdleAnimData animCharacterInteractionIdleToNozzle = Anim("idle_to_nozzle");
    public TallenorRoleIdleAnimData animCharacterInteractionIdleToSleep = Anim("idle_to_sleep");
    public TallenorRoleIdleAnimData animCharacterInteractionNozzleToIdle = Anim("nozzle_to_idle");
    public TallenorRoleIdleAnimData animCharacterInteractionPlayingBalloon = Anim("playing_balloon");
    public TallenorRoleIdleAnimData animCharacterInteractionShakeHead = Anim("shake_head", "5.03");
    public TallenorRoleIdleAnimData animCharacterInteractionShyAfterKiss = Anim("shy_after_kiss", "5.07");
    public TallenorRoleIdleAnimData animCharacterInteractionSkyToIdle = Anim("sky_to_idle");
    public TallenorRoleIdleAnimData animCharacterInteractionSleep = Anim("sleep", "5.04", true);
    public TallenorRoleIdleAnimData animCharacterInteractionSleepToEnd = Anim("sleep_to_end");
    public TallenorRoleIdleAnimData animCharacterInteractionThinkPrompt = Anim("think_prompt");
    public TallenorRoleIdleAnimData animCharacterInteractionToyball = Anim("toyball");
    public TallenorRoleIdleAnimData animCharacterInteractionWhistle = Anim("whistle");
    public TallenorRoleIdleAnimData animChatacterInteractionPlayingNozzle = Anim("playing_nozzle");
    public TallenorRoleIdleAnimData animIdleToStrokeBody = Anim("idle_to_stroke_body");
    public TallenorRoleIdleAnimData animStrokeBody = Anim("stroke_body");
    public TallenorRoleIdleAnimData animStrokeBodyToIdle = Anim("stroke_body_to_idle");
    public TallenorRoleIdleAnimData animStrokeBodyToLongStroke = Anim("stroke_body_to_long_stroke");
    public TallenorRoleIdleAnimData animLongStroke = Anim("long_stroke");
    public TallenorRoleIdleAnimData animLongStrokeToIdle = Anim("long_stroke_to_idle");

    /// <summary>
    /// The second argument is the loop flag, as Anim passes it; only the nozzle spray and the
    /// stroke scene sounds loop.
    /// </summary>
    public TallenorRoleIdleAnimAudioData animCharacterHeartedAudioData = new TallenorRoleIdleAnimAudioData("2.02", false);
    public TallenorRoleIdleAnimAudioData animCharacterKissedAudioData = new TallenorRoleIdleAnimAudioData("2.01", false);
    public TallenorRoleIdleAnimAudioData animFullStrengthAudioData = new TallenorRoleIdleAnimAudioData("1.07", false);
    public TallenorRoleIdleAnimAudioData animGotoBedAudioData = new TallenorRoleIdleAnimAudioData("5.08", false);
    public TallenorRoleIdleAnimAudioData animHitGroundAudioData = new TallenorRoleIdleAnimAudioData("2.03", false);
    public TallenorRoleIdleAnimAudioData animNozzleSprayingAudioData = new TallenorRoleIdleAnimAudioData("2.04", true);
    public TallenorRoleIdleAnimAudioData animRadioDanceAudioData = new TallenorRoleIdleAnimAudioData("2.05", false);
    public TallenorRoleIdleAnimAudioData animStrokeBodyAudioData = new TallenorRoleIdleAnimAudioData("5.09", false);
    public TallenorRoleIdleAnimAudioData animStrokeSceneAudioData = new TallenorRoleIdleAnimAudioData("2.06", true);
    public TallenorRoleIdleAnimAudioData animTonyballAudioData = new TallenorRoleIdleAnimAudioData("2.07", false);
    public TallenorRoleIdleAnimAudioData animWhistleAudioData = new TallenorRoleIdleAnimAudioData("2.08", false);

    #endregion

    public static GameData SharedData
    {
        get
        {
            // The first read creates the instance and runs every table builder; loading the saved
            // file still needs a separate Init call.
            if (mSharedData == null)
            {
                mSharedData = new GameData();
            }
            return mSharedData;
        }
    }

    private GameData()
    {
        InitSceneNames();
        // InitFeedItems must run before CompleteRecord below, which reads mFeedItems for the
        // default counts. In the other order, every count would start at 0.
        InitFeedItems();
        InitBgMusics();
        InitSceneAnimDatas();
        // Gives a usable record before Init: for example, Carrot starts at 5 and Kiss at 3.
        mRecord = CompleteRecord(new GameRecord());
    }

    #region Record

    private static string RecordFilePath
    {
        get { return Path.Combine(Application.persistentDataPath, RecordFileName); }
    }

    // Loads the saved record (a fresh one when the file is missing or unreadable).
    public void Init()
    {
        GameRecord tRecord = null;
        if (File.Exists(RecordFilePath))
        {
            try
            {
                using (StreamReader tReader = new StreamReader(RecordFilePath))
                {
                    // A file that fails to parse throws here and is handled by the catch, leaving
                    // tRecord null.
                    tRecord = (GameRecord)new XmlSerializer(typeof(GameRecord)).Deserialize(tReader);
                }
            }
            catch (Exception tException)
            {
                Debug.LogWarning("[GameData] record unreadable, starting fresh: " + tException.Message);
            }
        }

        // A file saved with version 1 gives false. A missing file, a parse failure or a different
        // version number gives true.
        mRecordVersionIsChanged = (tRecord == null) || (tRecord.recordVersion != RecordVersion);
        mRecord = CompleteRecord(tRecord ?? new GameRecord());
        // Makes StoreProductDatas rebuild its obtained flags from the newly loaded purchases.
        mStoreProductDatas = null;
    }

    public void SaveRecord()
    {
        // StreamWriter replaces any existing file. Exceptions are not caught here, so a write
        // failure reaches the caller.
        using (StreamWriter tWriter = new StreamWriter(RecordFilePath))
        {
            new XmlSerializer(typeof(GameRecord)).Serialize(tWriter, mRecord);
        }
    }

    // true when no record of this record version was saved before
    public bool RecordVersionIsChanged
    {
        get { return mRecordVersionIsChanged; }
    }

    // Gives every feed category a count (its default where the record has none) and stamps the version.
    private GameRecord CompleteRecord(GameRecord pRecord)
    {
        // Sized by the number of GameFeedCategory values and indexed by each value's integer, the
        // same indexing FeedRemainingCount uses. Categories without a FeedItem start at 0.
        int[] tCounts = new int[Enum.GetValues(typeof(GameFeedCategory)).Length];
        foreach (KeyValuePair<GameFeedCategory, FeedItem> tPair in mFeedItems)
        {
            tCounts[(int)tPair.Key] = tPair.Value.defaultCount;
        }
        if (pRecord.feedRemainingCounts != null)
        {
            // Saved values win position by position. A saved array of 10 over 20 categories keeps
            // its 10 values and takes defaults for the rest; a longer saved array is cut to
            // length.
            Array.Copy(pRecord.feedRemainingCounts, tCounts, Math.Min(pRecord.feedRemainingCounts.Length, tCounts.Length));
        }
        pRecord.feedRemainingCounts = tCounts;
        pRecord.recordVersion = RecordVersion;
        return pRecord;
    }

    #endregion

    #region Store

    public List<TallenorStoreProductItemData> StoreProductDatas
    {
        get
        {
            // Built once per record, one entry per product in enum order. GrantStoreProduct flips
            // flags on these same objects, so the cache stays in step without a rebuild.
            if (mStoreProductDatas == null)
            {
                mStoreProductDatas = new List<TallenorStoreProductItemData>();
                foreach (GameStoreProductId tProductId in Enum.GetValues(typeof(GameStoreProductId)))
                {
                    TallenorStoreProductItemData tItem = new TallenorStoreProductItemData(ProductBundleId(tProductId));
                    tItem.IsContentsObtained = mRecord.purchasedProducts.Contains(tProductId);
                    mStoreProductDatas.Add(tItem);
                }
            }
            return mStoreProductDatas;
        }
    }

    private static string ProductBundleId(GameStoreProductId pProductId)
    {
        // Products are matched by this string. If two products shared an identifier,
        // PurchaseStoreProduct would grant only the first in enum order.
        return GamePluginManager.ShareManager.StoreProductBundleIdentifier(pProductId);
    }

    // Grants the product with this bundle identifier and saves the record.
    public void PurchaseStoreProduct(string pBundleId)
    {
        foreach (GameStoreProductId tProductId in Enum.GetValues(typeof(GameStoreProductId)))
        {
            if (ProductBundleId(tProductId) == pBundleId)
            {
                GrantStoreProduct(tProductId);
                // Saves once after the whole grant, including the products that Unlock_All grants
                // through recursion.
                SaveRecord();
                return;
            }
        }
        // An unknown identifier changes nothing and saves nothing.
        Debug.LogWarning("[GameData] unknown product: " + pBundleId);
    }

    private void GrantStoreProduct(GameStoreProductId pProductId)
    {
        // The check keeps purchasedProducts free of duplicates when a product is granted twice,
        // for example directly and again through Unlock_All.
        if (!mRecord.purchasedProducts.Contains(pProductId))
        {
            mRecord.purchasedProducts.Add(pProductId);
        }
        // Reading StoreProductDatas here builds the cache if it is null, and that build already
        // counts the product just added.
        foreach (TallenorStoreProductItemData tItem in StoreProductDatas)
        {
            if (tItem.BundleId == ProductBundleId(pProductId))
            {
                tItem.IsContentsObtained = true;
            }
        }

        switch (pProductId)
        {
        // Each recursive call adds its product and runs its own case. After Unlock_All, seven
        // products are recorded, four scenes are unlocked and ads are removed. Unlock_All is not
        // granted again inside, so the recursion ends.
        case GameStoreProductId.Unlock_All:
            GrantStoreProduct(GameStoreProductId.SceneLimitation_Feed);
            GrantStoreProduct(GameStoreProductId.SceneLimitation_Hospital);
            GrantStoreProduct(GameStoreProductId.SceneLimitation_Photo);
            GrantStoreProduct(GameStoreProductId.SceneLimitation_Shower);
            // Dresses has no case of its own. Being in purchasedProducts is what makes the food
            // items unlimited through FeedIsUnlimited.
            GrantStoreProduct(GameStoreProductId.Dresses);
            GrantStoreProduct(GameStoreProductId.RemoveAds);
            break;
        // Buying the park also makes every toy unlimited, because the toys name
        // SceneLimitation_Feed as their product.
        case GameStoreProductId.SceneLimitation_Feed:
            UnlockScene(GameSceneId.FeedOutdoor);
            break;
        case GameStoreProductId.SceneLimitation_Hospital:
            UnlockScene(GameSceneId.Hospital);
            break;
        case GameStoreProductId.SceneLimitation_Photo:
            UnlockScene(GameSceneId.Photo);
            break;
        case GameStoreProductId.SceneLimitation_Shower:
            UnlockScene(GameSceneId.Shower);
            break;
        case GameStoreProductId.RemoveAds:
            // Read through AdsIsRemoved; like every grant, it reaches disk through the save in
            // PurchaseStoreProduct.
            mRecord.adsRemoved = true;
            break;
        }
    }

    private void UnlockScene(GameSceneId pSceneId)
    {
        if (!mRecord.unlockedScenes.Contains(pSceneId))
        {
            mRecord.unlockedScenes.Add(pSceneId);
        }
    }

    public bool AdsIsRemoved
    {
        get { return mRecord.adsRemoved; }
    }

    #endregion

    #region Scene access and invitations

    private void InitSceneNames()
    {
        // Dictionary.Add throws on a repeated key, so each scene appears once; a scene left out
        // has no entry here.
        mSceneName.Add(GameSceneId.Main, "map");
        mSceneName.Add(GameSceneId.Dressup, "dressup");
        mSceneName.Add(GameSceneId.FeedIndoor, "home");
        mSceneName.Add(GameSceneId.FeedOutdoor, "play_park");
        mSceneName.Add(GameSceneId.Race, "race");
        mSceneName.Add(GameSceneId.Hospital, "clinic");
        mSceneName.Add(GameSceneId.Shower, "spa");
        mSceneName.Add(GameSceneId.Photo, "photo_booth");
        mSceneName.Add(GameSceneId.Store, "store");
    }

    // The park, clinic, photo booth and spa must be bought; the park also opens while an invitation remains.
    public bool IsSceneAllowEnter(GameSceneId pSceneId)
    {
        // Example: with the park not bought and 2 invitations left, FeedOutdoor is allowed. At 0
        // invitations, the check falls through to the purchase check and fails.
        if ((pSceneId == InvitationAllowSceneId) && InvitationHasRemainingTimes)
        {
            return true;
        }
        return IsSceneReleasedAllowEnter(pSceneId);
    }

    // true when the scene is free or bought for good
    public bool IsSceneReleasedAllowEnter(GameSceneId pSceneId)
    {
        // Only these four scenes need an unlock; every other id, including Main, Race and Store,
        // is always open.
        switch (pSceneId)
        {
        case GameSceneId.FeedOutdoor:
        case GameSceneId.Hospital:
        case GameSceneId.Photo:
        case GameSceneId.Shower:
            return mRecord.unlockedScenes.Contains(pSceneId);
        default:
            return true;
        }
    }

    public GameSceneId InvitationAllowSceneId
    {
        get { return GameSceneId.FeedOutdoor; }
    }

    public int InvitationRemainingTimes
    {
        get { return mRecord.invitationRemainingTimes; }
    }

    public bool InvitationHasRemainingTimes
    {
        get { return mRecord.invitationRemainingTimes > 0; }
    }

    public void InvitationAddRemainingTimes(int pDeltaTimes)
    {
        // Clamped at 0. For example, 1 plus -3 stores 0, not -2.
        mRecord.invitationRemainingTimes = Math.Max(0, mRecord.invitationRemainingTimes + pDeltaTimes);
    }

    // days since the last daily present was taken; 0 means it was taken today
    public int DailyPresentIntervalDays
    {
        // Only the date parts are compared, so a present taken yesterday at any hour gives 1. A
        // saved date after today gives a negative number.
        get { return (DateTime.Today - mRecord.dailyPresentDate.Date).Days; }
    }

    public void DailyPresentSaveDate()
    {
        // Changes only memory; the date reaches disk at the next SaveRecord.
        mRecord.dailyPresentDate = DateTime.Today;
    }

    #endregion

    #region Gesture hints

    public bool GestureIconIsUsed(GameSceneId pSceneId, TallenorGestureType pGestureType)
    {
        // The key joins the two enum member names with a colon, so renaming either member leaves
        // earlier saved keys unmatched.
        return mRecord.usedGestureIcons.Contains(pSceneId + ":" + pGestureType);
    }

    public void GestureIconUsed(GameSceneId pSceneId, TallenorGestureType pGestureType)
    {
        if (!GestureIconIsUsed(pSceneId, pGestureType))
        {
            // The check keeps each key in the list once.
            mRecord.usedGestureIcons.Add(pSceneId + ":" + pGestureType);
        }
    }

    #endregion

    #region Music

    private void InitBgMusics()
    {
        // Every entry plays at the class default volume of 1.0. A GameBgMusicType not added here
        // has no entry.
        AddBgMusic(GameBgMusicType.MainMap, "bgmusic_map");
        AddBgMusic(GameBgMusicType.Feed, "bgmusic_home");
        AddBgMusic(GameBgMusicType.Play, "bgmusic_park");
        AddBgMusic(GameBgMusicType.Hospital, "bgmusic_clinic");
        AddBgMusic(GameBgMusicType.Race, "bgmusic_race");
        AddBgMusic(GameBgMusicType.Spa, "bgmusic_spa");
        AddBgMusic(GameBgMusicType.Store, "bgmusic_store");
    }

    private void AddBgMusic(GameBgMusicType pType, string pName)
    {
        GameBgMusicContentInfo tInfo = new GameBgMusicContentInfo();
        tInfo.BgMusicName = pName;
        // Add throws on a repeated type, so each type is registered once.
        mBgMusics.Add(pType, tInfo);
    }

    // the same instance each time for a type, so callers may compare references
    public GameBgMusicContentInfo BgMusicResourceName(GameBgMusicType pType)
    {
        GameBgMusicContentInfo tInfo;
        // TryGetValue leaves tInfo null for an unlisted type, and that null is returned.
        mBgMusics.TryGetValue(pType, out tInfo);
        return tInfo;
    }

    #endregion

    #region Character animations of the scenes

    public string CharacterRootBoneName
    {
        get { return "Bip001"; }
    }

    private static TallenorRoleIdleAnimData Anim(string pAnimName, string pAudioName = null, bool pAudioIsLoop = false)
    {
        // A null audio name gives a clip with no sound. The third constructor argument is always
        // null here.
        TallenorRoleIdleAnimAudioData tAudioData = (pAudioName == null) ? null : new TallenorRoleIdleAnimAudioData(pAudioName, pAudioIsLoop);
        return new TallenorRoleIdleAnimData(pAnimName, tAudioData, null);
    }

    private void InitSceneAnimDatas()
    {
        // Each type gets one clip with an empty second argument; Add throws if a type is repeated.
        AddSceneAnim(GameCharacterAnimType.Common_Idle, "idle");
        AddSceneAnim(GameCharacterAnimType.Fly_Glide, "fly_glide");
        AddSceneAnim(GameCharacterAnimType.Race_Run, "race_run");
        AddSceneAnim(GameCharacterAnimType.Race_Jump, "race_jump");
        AddSceneAnim(GameCharacterAnimType.Race_Crouch, "race_crouch");
        AddSceneAnim(GameCharacterAnimType.Race_Win, "race_win");
        AddSceneAnim(GameCharacterAnimType.Race_Lose, "race_lose");
        AddSceneAnim(GameCharacterAnimType.Race_Collide, "race_collide");
        AddSceneAnim(GameCharacterAnimType.Hospital_CureIdle, "hospital_cure_idle");
        AddSceneAnim(GameCharacterAnimType.Hospital_Wash, "hospital_wash");
        AddSceneAnim(GameCharacterAnimType.Hospital_Thermometer, "hospital_thermometer");
        AddSceneAnim(GameCharacterAnimType.Hospital_Medicine, "hospital_medicine");
        AddSceneAnim(GameCharacterAnimType.Hospital_PainThron, "hospital_pain_thorn");
        AddSceneAnim(GameCharacterAnimType.Hospital_PainInjection, "hospital_pain_injection");
        AddSceneAnim(GameCharacterAnimType.Shower_StartFirst, "shower_start_first");
        AddSceneAnim(GameCharacterAnimType.Shower_UpdateFirst, "shower_update_first");
        AddSceneAnim(GameCharacterAnimType.Shower_EndFirst, "shower_end_first");
        AddSceneAnim(GameCharacterAnimType.Shower_StartSecond, "shower_start_second");
        AddSceneAnim(GameCharacterAnimType.Shower_UpdateSecond, "shower_update_second");
        AddSceneAnim(GameCharacterAnimType.Shower_EndSecond, "shower_end_second");
        AddSceneAnim(GameCharacterAnimType.Shower_Blower, "shower_blower");
        AddSceneAnim(GameCharacterAnimType.Shower_ShakeWater, "shower_shake_water");
        AddSceneAnim(GameCharacterAnimType.Shower_SingleComplete, "shower_single_complete");
        AddSceneAnim(GameCharacterAnimType.Shower_SingelCompleteOnce, "shower_single_complete_once");

        // the celebration clips the dress-up poses share: the clinic listens for "dress_01"
        mScenePlayerAnimDatas.Add(GameCharacterAnimType.Race_WinLoop, AnimList("dress_01", "dress_04"));
        // A single-clip list, kept in the list table so that callers read every celebration type
        // the same way.
        mScenePlayerAnimDatas.Add(GameCharacterAnimType.Hospital_MessionAllComplete, AnimList("dress_01"));
        mScenePlayerAnimDatas.Add(GameCharacterAnimType.Shower_AllComplete, AnimList("dress_02", "dress_03", "dress_04"));
    }

    private void AddSceneAnim(GameCharacterAnimType pType, string pAnimName)
    {
        mSceneAnimDatas.Add(pType, new GameSceneSimpleAnimData(pAnimName, string.Empty));
    }

    /// <summary>
    /// Each name becomes its own entry, in argument order.
    /// </summary>
    private static List<GameSceneSimpleAnimData> AnimList(params string[] pAnimNames)
    {
        List<GameSceneSimpleAnimData> tList = new List<GameSceneSimpleAnimData>();
        foreach (string tAnimName in pAnimNames)
        {
            tList.Add(new GameSceneSimpleAnimData(tAnimName, string.Empty));
        }
        return tList;
    }

    // the single clip of a type, or null when it has none
    public GameSceneSimpleAnimData GameSceneAnimDatas(GameCharacterAnimType pType)
    {
        GameSceneSimpleAnimData tData;
        // TryGetValue leaves tData null for a type that has no single clip, such as Race_WinLoop.
        mSceneAnimDatas.TryGetValue(pType, out tData);
        return tData;
    }

    // the clip list of a type, or null when it has none
    public List<GameSceneSimpleAnimData> GameScenePlayerAnimDatas(GameCharacterAnimType pType)
    {
        List<GameSceneSimpleAnimData> tList;
        // Null for every type except the three celebration types added in InitSceneAnimDatas.
        mScenePlayerAnimDatas.TryGetValue(pType, out tList);
        return tList;
    }

    #endregion

    #region Feed items

    private void InitFeedItems()
    {
        // List order is the button order. This same list object is stored in mFeedStepOrders
        // below.
        List<GameFeedCategory> tFoods = new List<GameFeedCategory>
        {
            GameFeedCategory.Carrot, GameFeedCategory.Grape, GameFeedCategory.Grass, GameFeedCategory.Water,
            GameFeedCategory.Icecream, GameFeedCategory.Lemon, GameFeedCategory.Lolly,
        };
        foreach (GameFeedCategory tCategory in tFoods)
        {
            // Grass and Water are eaten from the ground; the other foods use the eat_food clip.
            bool tFromGround = (tCategory == GameFeedCategory.Grass) || (tCategory == GameFeedCategory.Water);
            // For Carrot this gives "indoor_carrot_001", and the eaten clip below becomes
            // "indoor_carrot_001_01".
            string tPrefabName = "indoor_" + tCategory.ToString().ToLower() + "_001";
            // Each food starts at 5, becomes unlimited once Dresses is bought, and adds 20 power
            // and 5 feeling.
            FeedItem tItem = AddFeedItem(tCategory, FeedCountStyleType.HasShowCount, 5, GameStoreProductId.Dresses, 20, 5, tPrefabName, tFromGround ? "eat_ground" : "eat_food");
            tItem.foodIsEatedAnimData = Anim(tPrefabName + "_01");
        }
        mFeedStepOrders.Add(GameFeedMainCategory.Fish, tFoods);

        List<GameFeedCategory> tToys = new List<GameFeedCategory>
        {
            GameFeedCategory.Kiss, GameFeedCategory.Heart, GameFeedCategory.Whistle, GameFeedCategory.Balloon,
            GameFeedCategory.Nozzle, GameFeedCategory.Toyball, GameFeedCategory.Radio,
        };
        foreach (GameFeedCategory tCategory in tToys)
        {
            // the whistle is only heard: it has no object
            string tPrefabName = (tCategory == GameFeedCategory.Whistle) ? null : "play_" + tCategory.ToString().ToLower() + "_001";
            // Each toy starts at 3, becomes unlimited once the park is bought, adds 20 feeling and
            // no power, and has no eat clip.
            AddFeedItem(tCategory, FeedCountStyleType.HasShowCount, 3, GameStoreProductId.SceneLimitation_Feed, 0, 20, tPrefabName, null);
        }
        mFeedStepOrders.Add(GameFeedMainCategory.Toy, tToys);

        // gifts come from the race, the park and the finished clinic or spa; never unlimited
        AddFeedItem(GameFeedCategory.Gift, FeedCountStyleType.HasShowCount, 1, null, 0, 0, "indoor_box_003", "open_gift");
        // The items with no count limit start at 0 but read as int.MaxValue through
        // FeedIsUnlimited. Sleep adds 50 power and Stroke adds 10 feeling; the Want items add
        // nothing.
        AddFeedItem(GameFeedCategory.Sleep, FeedCountStyleType.NoCountLimit, 0, null, 50, 0, null, null);
        AddFeedItem(GameFeedCategory.Stroke, FeedCountStyleType.NoCountLimit, 0, null, 0, 10, null, null);
        AddFeedItem(GameFeedCategory.WantToRace, FeedCountStyleType.NoCountLimit, 0, null, 0, 0, null, null);
        AddFeedItem(GameFeedCategory.WantToHospital, FeedCountStyleType.NoCountLimit, 0, null, 0, 0, null, null);
        AddFeedItem(GameFeedCategory.WantToShower, FeedCountStyleType.NoCountLimit, 0, null, 0, 0, null, null);

        // the pony's idle while feeding: mostly "idle", now and then a look around or a tail swish
        mCharacterFeedPoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(Anim("idle"), Anim("idle_look_around"), Anim("idle_swish_tail"));
    }

    // Counted items bought with a product may also be had free through a rewarded ad.
    private FeedItem AddFeedItem(GameFeedCategory pCategory, FeedCountStyleType pCountStyle, int pDefaultCount,
                                 GameStoreProductId? pUnlimitedByProduct, int pAddPower, int pAddFeeling,
                                 string pPrefabName, string pEatAnimName)
    {
        // Carrot gives "feed_category_carrot", which is used both as the button id and as the
        // style name.
        string tName = pCategory.ToString().ToLower();
        FeedItem tItem = new FeedItem();
        // The fourth argument is true only for counted items tied to a product. Carrot gives true,
        // Gift gives false because it has no product, and Sleep gives false because it has no
        // count limit.
        tItem.uiData = new GameFeedDragFrameButtonData("feed_category_" + tName, pCategory, pCountStyle,
                                                       (pCountStyle != FeedCountStyleType.NoCountLimit) && pUnlimitedByProduct.HasValue,
                                                       new GameFeedDragFrameButtonStyleData("feed_category_" + tName));
        tItem.defaultCount = pDefaultCount;
        tItem.unlimitedByProduct = pUnlimitedByProduct;
        // Zero on both sides stores null, as for Gift and the Want items, so callers get null
        // rather than an empty bonus.
        tItem.strengthData = ((pAddPower > 0) || (pAddFeeling > 0)) ? new GameInteractionAddStrengthData(pAddPower, pAddFeeling) : null;
        tItem.prefabName = pPrefabName;
        tItem.eatAnimPlayerData = (pEatAnimName == null) ? null : new TallenorRoleIdleAnimPlayerData(Anim(pEatAnimName));
        // Add throws on a repeated category, so each category is registered once.
        mFeedItems.Add(pCategory, tItem);
        return tItem;
    }

    private FeedItem FindFeedItem(GameFeedCategory pCategory)
    {
        FeedItem tItem;
        mFeedItems.TryGetValue(pCategory, out tItem);
        return tItem;
    }

    // the categories of a feeding set in button order: the first four fill page 1
    public List<GameFeedCategory> FeedStepOrderCategorys(GameFeedMainCategory pMainCategory)
    {
        List<GameFeedCategory> tCategorys;
        mFeedStepOrders.TryGetValue(pMainCategory, out tCategorys);
        // A known set returns the stored list itself, so changes a caller makes to it change the
        // table. An unknown set gets a new empty list.
        return tCategorys ?? new List<GameFeedCategory>();
    }

    public GameFeedDragFrameButtonData FeedUICategoryData(GameFeedCategory pCategory)
    {
        FeedItem tItem = FindFeedItem(pCategory);
        return (tItem == null) ? null : tItem.uiData;
    }

    private bool FeedIsUnlimited(FeedItem pItem)
    {
        // Example: before Dresses is bought, Carrot is counted; after the purchase it is
        // unlimited, while its stored count stays in the record unchanged.
        return (pItem.uiData.FeedCountShowType == FeedCountStyleType.NoCountLimit)
            || (pItem.unlimitedByProduct.HasValue && mRecord.purchasedProducts.Contains(pItem.unlimitedByProduct.Value));
    }

    // int.MaxValue for an unlimited item
    public int FeedRemainingCount(GameFeedCategory pCategory)
    {
        FeedItem tItem = FindFeedItem(pCategory);
        if (tItem == null)
        {
            // A category without a FeedItem reads as 0, not as unlimited.
            return 0;
        }
        // Example: a fresh record gives Carrot 5. After Dresses is bought, the same call gives
        // int.MaxValue.
        return FeedIsUnlimited(tItem) ? int.MaxValue : mRecord.feedRemainingCounts[(int)pCategory];
    }

    public bool FeedHasRemainingCount(GameFeedCategory pCategory)
    {
        // Unlimited items always pass, since int.MaxValue is above 0.
        return FeedRemainingCount(pCategory) > 0;
    }

    // An unlimited item keeps its count; a count never drops below 0.
    public void AddFeedRemainingCount(GameFeedCategory pCategory, int pDeltaCount)
    {
        FeedItem tItem = FindFeedItem(pCategory);
        // The stored count of an unlimited item is left as it is, so it is still there if the item
        // ever reads as counted again.
        if ((tItem == null) || FeedIsUnlimited(tItem))
        {
            return;
        }
        // Example: Gift at 1 with a delta of -1 becomes 0, and a further -1 keeps it at 0. The
        // change stays in memory until SaveRecord.
        mRecord.feedRemainingCounts[(int)pCategory] = Math.Max(0, mRecord.feedRemainingCounts[(int)pCategory] + pDeltaCount);
    }

    public void AddFeedGiftCount(int pDeltaCount)
    {
        // Gift is never unlimited, so this always changes the stored count.
        AddFeedRemainingCount(GameFeedCategory.Gift, pDeltaCount);
    }

    // the power and feeling an interaction adds, or null when it adds none
    public GameInteractionAddStrengthData GetInteractionAddStrengthData(GameFeedCategory pCategory)
    {
        FeedItem tItem = FindFeedItem(pCategory);
        // Null both for an unknown category and for items that add nothing.
        return (tItem == null) ? null : tItem.strengthData;
    }

    // the Resources texture of the icon a gift of this category shows
    public string GetCategoryGiftSpriteName(GameFeedCategory pCategory)
    {
        // Built from the category name alone, with no table check, so it returns a name for any
        // category; Carrot gives "feed_gift_icon_carrot".
        return "feed_gift_icon_" + pCategory.ToString().ToLower();
    }

    // the Resources prefab of the object an interaction brings in, or null when it has none
    public string GetInteractionPrefabName(GameFeedCategory pCategory)
    {
        FeedItem tItem = FindFeedItem(pCategory);
        // Null for the whistle and for every item with no count limit.
        return (tItem == null) ? null : tItem.prefabName;
    }

    public TallenorRoleIdleAnimPlayerData CharacterFeedPoseAnimPlayerData
    {
        get { return mCharacterFeedPoseAnimPlayerData; }
    }

    public TallenorRoleIdleAnimPlayerData GetCharacterEatFoodAnimPlayerData(GameFeedCategory pCategory)
    {
        FeedItem tItem = FindFeedItem(pCategory);
        // Set only for the foods (eat_food or eat_ground) and the gift (open_gift); toys and items
        // with no count limit give null.
        return (tItem == null) ? null : tItem.eatAnimPlayerData;
    }

    // the clip the food object plays while eaten, or null
    public TallenorRoleIdleAnimData GetFoodIsEatedAnimData(GameFeedCategory pCategory)
    {
        FeedItem tItem = FindFeedItem(pCategory);
        // Only the seven foods have this clip; every other category gives null.
        return (tItem == null) ? null : tItem.foodIsEatedAnimData;
    }

    #endregion
}
