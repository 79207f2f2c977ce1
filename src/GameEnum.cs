/*
 * Declares the shared integer codes for animation states, UI buttons, dress-up and feeding
 * categories, music and sound clip keys, map buildings, coin layouts, feed effects and events, and
 * cover and map screen states. None of these types hold state or run logic. Most enums give 0 to
 * an empty member (None or Non), so a field that is never set holds that member. Several enums pin
 * the first member of each group to a round number, which keeps the groups' values apart. Unity
 * stores enum fields by their integer value, so renumbering a member changes what saved data
 * means.
 */
using System;

/// <summary>
/// Character anim type
/// </summary>
public enum GameCharacterAnimType
{
    /// <summary>
    /// Scene groups start at pinned bases: Fly at 20, Race at 30, Hospital at 40 and Shower at 50.
    /// Each later member counts up by one from its base, so Fly_TakeOff is 25, Race_WinLoop is 36,
    /// Hospital_Medicine is 47 and Shower_SingelCompleteOnce is 60.
    /// </summary>
    None = 0x0,
    /// <summary>
    /// normal
    /// </summary>
    Common_Idle = 1,
	/// <summary>
	///  fly idle
	/// </summary>
	Fly_Idle = 20,
    /// <summary>
    /// fly glide
    /// </summary>
    Fly_Glide,
    /// <summary>
    /// fly sprint
    /// </summary>
    Fly_Sprint,
    /// <summary>
    /// fly slow
    /// </summary>
    Fly_Slow,
    /// <summary>
    /// fly slow Normal speed
    /// </summary>
    Fly_SlowNormal,
    /// <summary>
    /// fly take off
    /// </summary>
    Fly_TakeOff,
    /// <summary>
    /// race run
    /// </summary>
    Race_Run = 30,
    /// <summary>
    /// race jump
    /// </summary>
    Race_Jump,
    /// <summary>
    /// race Crouch
    /// </summary>
    Race_Crouch,
    /// <summary>
    /// race win anim
    /// </summary>
    Race_Win,
    /// <summary>
    /// race Lose
    /// </summary>
    Race_Lose,
    /// <summary>
    /// race Collide
    /// </summary>
    Race_Collide,
    /// <summary>
    /// race Win with loop anim
    /// </summary>
    Race_WinLoop,
    /// <summary>
    /// Hospital Recovery
    /// </summary>
    Hospital_Recovery = 40,
    /// <summary>
    /// Hospital pain thron
    /// </summary>
    Hospital_PainThron,
    /// <summary>
    /// Hospital pain injection
    /// </summary>
    Hospital_PainInjection,
    /// <summary>
    /// Hospital cure idle
    /// </summary>
    Hospital_CureIdle,
    /// <summary>
    /// Hospital Wash
    /// </summary>
    Hospital_Wash,
    /// <summary>
    /// Hospital mission all complete 
    /// </summary>
    Hospital_MessionAllComplete,
    /// <summary>
    /// Hospital Thermometer
    /// </summary>
    Hospital_Thermometer,
    /// <summary>
    /// Hospital Medicine
    /// </summary>
    Hospital_Medicine,
    /// <summary>
    /// Shake water anim
    /// </summary>
    Shower_ShakeWater = 50,
    /// <summary>
    /// Start first item anim
    /// </summary>
    Shower_StartFirst,
    /// <summary>
    /// Update first anim
    /// </summary>
    Shower_UpdateFirst,
    /// <summary>
    /// End first item anim
    /// </summary>
    Shower_EndFirst,
    /// <summary>
    /// Start second item anim
    /// </summary>
    Shower_StartSecond,
    /// <summary>
    /// Update second item anim
    /// </summary>
    Shower_UpdateSecond,
    /// <summary>
    /// End second item anim
    /// </summary>
    Shower_EndSecond,
    /// <summary>
    /// Shower Blower
    /// </summary>
    Shower_Blower,
    /// <summary>
    /// Shower All Complete
    /// </summary>
    Shower_AllComplete,
    /// <summary>
    /// Shower single complete
    /// </summary>
    Shower_SingleComplete,
    /// <summary>
    /// shower single complete only once
    /// </summary>
    Shower_SingelCompleteOnce
}

/// <summary>
/// App Shelf scene status
/// </summary>
public enum AppShelfSceneStatus
{
    /// <summary>
    /// None is 0, so a field that is never set is neither page; CoverPage is 1 and MapPage is 2.
    /// </summary>
    None = 0,
    CoverPage,
    MapPage,
}

/// <summary>
/// Game buttons status
/// </summary>
public enum GameButtonId
{
    /// <summary>
    /// Each region below pins its first member to an explicit base, and the rest count up by one. A
    /// member added at the end of a region leaves later regions' values unchanged only while it
    /// stays below the next region's base.
    /// </summary>
    None = 0,
    #region Common
    /// <summary>
    /// Common runs from 1 to Common_Effect at 10, which leaves 11 to 20 free before Main_Start.
    /// </summary>
    Common_Home = 1,
    Common_Next,
    Common_Back,
    Common_Close,
    Common_Shoot,
    Common_Music,
    Common_Map,
    Common_Store,
    Common_SystemMenu,
    Common_Effect,
    #endregion
    #region Main
    /// <summary>
    /// Main runs from 21 to Main_TermsOfuse at 26.
    /// </summary>
    Main_Start = 21,
    Main_ForParents,
    Main_Contest,
    Main_MoreGame,
    Main_Facebook,
    Main_TermsOfuse,
    #endregion
    #region Dress
    Dress_Random = 31,
    #endregion
    #region Photo
    /// <summary>
    /// Photo starts at 42, so Photo_ImageNext is 46.
    /// </summary>
    Photo_ModeSwitch = 42,
    Photo_CameraSwitch,
    Photo_ImageAlbum,
    Photo_ImagePrev,
    Photo_ImageNext,
    #endregion
    #region Map
    /// <summary>
    /// Map runs from 51 to Map_Hospital at 57.
    /// </summary>
    Map_Dressup = 51,
    Map_Feed,
    Map_Flying,
    Map_Race,
    Map_Photo,
    Map_Store,
    Map_Hospital,
    #endregion
    #region Role Select
    Role_Reset = 61,
    #endregion
    #region Shopping
    Store_Restore = 71,
    Store_Preview_Buy,
    Store_RemoveAds = 77,
    /// <summary>
    /// Store_Close is pinned to 73, after Store_Preview_Buy's 72. Store_Shop, Store_GodMode and
    /// Store_Mini_BuySucceed are 74 to 76, and Store_RemoveAds takes the free 77.
    /// </summary>
    Store_Close = 73,
    Store_Shop,
	Store_GodMode,
	Store_Mini_BuySucceed,
	#endregion
	#region Share
	Share_PhotoAlbum = 81,
    Share_Mail,
    Share_Contest,
    Share_Facebook,
    Share_SinaWeibo,
    Share_Btn,
    #endregion
    #region Award
    /// <summary>
    /// Award holds 91 and 92, and FeedOutdoor_GetGift is pinned to 93. Another Award member would
    /// therefore need renumbering.
    /// </summary>
    Award_SignCenter = 91,
    Award_Tips,
    #endregion
    #region Feed Outdoor
    FeedOutdoor_GetGift = 93,
    #endregion
    #region Scene lock
    /// <summary>
    /// SceneLock takes 101 and 102, and Invitation starts at 103, so these two regions sit back to
    /// back.
    /// </summary>
    SceneLock_UnLock = 101,
    SceneLock_LeftTime,
    #endregion
    #region Invitation
    Invitation_Go = 103,
    Invitation_Later,
    #endregion
    #region Select
    Select_Yes = 110,
    Select_No,
    #endregion
    #region Feed
    Feed_Prompt = 120,
    Feed_Gift,
    Feed_Stroke,

    #endregion
    #region Scene select
    Scene_Fly = 130,
    Scene_Race,
    #endregion
    #region Fly
    /// <summary>
    /// Fly runs from 140 to Fly_ChangeImageEffect at 144.
    /// </summary>
    Fly_RocekerCenter = 140,
    Fly_Faster,
    Fly_Slow,
    Fly_Change,
    Fly_ChangeImageEffect,
    #endregion
    #region Race
    /// <summary>
    /// Race runs from 150 to Race_Next at 157.
    /// </summary>
    Race_ChangeCamera = 150,
    Race_Faster,
    Race_Pause,
    Race_Restart,
    Race_Continue,
    Race_Back,
    Race_Jump,
    Race_Next,
    #endregion
    #region Hospital
    Hospital_CloseXRay = 160,
    Hospital_CloseWoundplast,
    Hospital_CloseCheckList,
    #endregion
    #region Shower
    Shower_MessionComb = 170,
    Shower_MessionShampoo,
    Shower_MessionNozzle,
    Shower_MessionTowel,
    /// <summary>
    /// Shower_MessionBLower is pinned to 175, so no member takes 174 after Shower_MessionTowel at
    /// 173.
    /// </summary>
    Shower_MessionBLower = 175,
    #endregion
    #region Gutaus
    Gutaus_Point = 180,
    Gutaus_Close,
    Gutaus_FeedBack,
    Gutaus_GoGutaus,
    #endregion
    #region FeedBack
    /// <summary>
    /// Gutaus runs from 180 to 183, and FeedBack_Close is pinned to 184, the very next value. A new
    /// Gutaus member would get 184 and share it with FeedBack_Close.
    /// </summary>
    FeedBack_Close = 184,
    #endregion
    #region CrossPromo
    /// <summary>
    /// CrossPromo stands alone at 200.
    /// </summary>
    CrossPromo = 200,
    #endregion
}

/// <summary>
/// Dress main category
/// </summary>
public enum GameDressMainCategory
{
    /// <summary>
    /// Non is 0 and is the value of an unset field; Dressup, Makeup and Spa have fixed values 1 to
    /// 3.
    /// </summary>
    Non = 0,
    /// <summary>
    /// Dress up
    /// </summary>
    Dressup = 1,
    /// <summary>
    /// Make up
    /// </summary>
    Makeup = 2,
    /// <summary>
    /// Spa
    /// </summary>
    Spa = 3,
}

/// <summary>
/// Dress sub category
/// </summary>
public enum GameDressSubCategory
{
    /// <summary>
    /// Every member has an explicit value from 1 to 12, so reordering the members does not change
    /// their numbers.
    /// </summary>
    Non = 0,
    /// <summary>
    /// Accessories
    /// </summary>
    Accessories = 1,
    /// <summary>
    /// Dress
    /// </summary>
    Dress = 2,
    /// <summary>
    /// Eye color
    /// </summary>
    Eyecolor = 3,
    /// <summary>
    /// Eye lash
    /// </summary>
    Eyelash = 4,
    /// <summary>
    /// Eyeshadow
    /// </summary>
    Eyeshadow = 5,
    /// <summary>
    /// Hair
    /// </summary>
    Hair = 6,

    /// <summary>
    /// Horn
    /// </summary>
    Horn = 7,
    /// <summary>
    /// Shoes
    /// </summary>
    Shoes = 8,
    /// <summary>
    /// Skin
    /// </summary>
    Skin = 9,
    /// <summary>
    /// Tail
    /// </summary>
    Tail = 10,
    /// <summary>
    /// Tattoo
    /// </summary>
    Tattoo = 11,
    /// <summary>
    /// Wing
    /// </summary>
    Wing = 12,
}

/// <summary>
/// Feed category
/// </summary>
public enum GameFeedCategory
{
    /// <summary>
    /// The item members have fixed values from 1 to 17.
    /// </summary>
    Non = 0,
    Carrot = 1,
    Grape = 2,
    Grass = 3,
    Icecream = 4,
    Kiss = 5,
    Heart = 6,
    Sleep = 7,
    Water = 8,
    Whistle = 9,
    Balloon = 10,
    Nozzle = 11,
    Gift = 12,
    Lemon = 13,
    Lolly = 14,
    Toyball = 15,
    Stroke = 16,
    Radio = 17,
    
    /// <summary>
    /// The three WantTo members continue the same numbering at 18, 19 and 20, so any value above 17
    /// belongs to this group and not to the items.
    /// </summary>
    WantToRace = 18,
    WantToHospital = 19,
    WantToShower = 20,
}



/// <summary>
/// Background Music AudioClip Type
/// </summary>
public enum GameBgMusicType
{
    /// <summary>
    /// This enum has no empty member. MainMap is 0, so a field of this type that is never set holds
    /// MainMap. The values run up to Play at 8.
    /// </summary>
    MainMap = 0,
    Dressup,
    Feed,
    Hospital,
    Race,
    Photo,
    Store,
    Spa,
    Play,
}

/// <summary>
/// game audio clip type
/// </summary>
public enum GameAudioClipType
{
    /// <summary>
    /// Only None is pinned, so each later clip's value is its position in the list, and
    /// Race_ShowSysUIAudio is 46. Inserting a clip in the middle renumbers every clip after it, and
    /// that changes how stored values of this type read back.
    /// </summary>
    None = 0,
    FireWork_Audio,
    AllCompleteAudio,
    Shower_ToolFinishedAudio,
    Shower_BrushMoveAudio,
    Shower_BrushDropAudio,
    Shower_ShampooMoveAudio,
    Shower_NozzleWorkAudio,
    Shower_TowelWorkAudio,
    Shower_BlowerWorkAudio,
    Shower_FlourWorkAudio,
    Shower_PerfumeWorkAudio,
    Shower_TipAudio,
    Shower_TapBubbleAudio,
    Hospital_MessionCompletePersonAudio,
    Hospital_CureListShowAudio,
    Hospital_MessionCompleteAudio,
    Hospital_ClipCollideAudio,
    Hospital_InjectionWorkAudio,
    Hospital_WashAudion,
    Hospital_InPlateAudio,
    Hospital_SprayAudio,
    Hospital_ThermometerAudio,
    Hospital_WoundplastWorkAudio,
    Hospital_HeartWorkAudio,
    Hospital_SpliceBoneAudio,
    Hospital_XRayMachineMoveAudio,
    Hospital_EatMedcineAudio,
    Hospital_XRayFindAudio,
    Hospital_SingleCompleteAudio,
    Hospital_EatMedcinePersonAudio,
    Hospital_SickPersonAudio,
    Hospital_SprayPersonAudio,
    Hospital_InjectionOrClipPersonAudio,
    Hospital_RecoveryPersonAudio,
    Hospital_TapToolAudio,
    Race_TimeCutAudio,
    Race_GetCoinAudio,
    Race_GetFlyPropAudio,
    Race_GetPropAudio,
    Race_CollideObstacleAudio,
    Race_JumpAudio,
    Race_CrouchAudio,
    Race_CollideEndAudio,
    Race_ScoreAddingAudio,
    Race_FontUIFallEffectAudio,
    Race_ShowSysUIAudio,
}

/// <summary>
/// Feed Effect Type
/// </summary>
public enum FeedPopEffectType
{
    None = 0,
    FeelingEffect,
    PowerEffect,
}

/// <summary>
/// Feed count style
/// </summary>
public enum FeedCountStyleType
{
    /// <summary>
    /// NoCountLimit is 0 and is the default for an unset field; HasHideCount is 1 and HasShowCount
    /// is 2.
    /// </summary>
    NoCountLimit = 0,
    HasHideCount,
    HasShowCount,
}

/// <summary>
/// Coin born type
/// </summary>
public enum GameCoinBornType
{
    /// <summary>
    /// Bridge is 1 and Line is 2; None at 0 is the default.
    /// </summary>
    None = 0,
    Bridge,
    Line,
}

/// <summary>
/// Game Building type
/// </summary>
public enum GameBuildingType
{
    /// <summary>
    /// These values run from 1 to Map_Shower at 7 and do not match GameButtonId's Map members. For
    /// example, Map_Feed is 1 here but 52 in GameButtonId, and the two enums list feed and dress-up
    /// in opposite order. A cast between the two types therefore gives a different member.
    /// </summary>
    None = 0,
    Map_Feed,
    Map_DressUp,
    Map_Race,
    Map_Hospital,
    Map_Photo,
    Map_Store,
    Map_Shower,
}

/// <summary>
/// Feed Event Type
/// </summary>
public enum FeedEventType
{
    /// <summary>
    /// Stroke tips and stroking each have a Start and End pair, with values 1 to 4 after None.
    /// </summary>
    None = 0,
    StartDragStrokeTips,
    EndDragStrokeTips,
    StartStroking,
    EndStroking,
}
