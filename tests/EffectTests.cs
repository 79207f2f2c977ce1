/*
 * Builds bare GameObjects for scene-content interactions and small visual effects, then steps
 * EngineLoop frame by frame and checks where things moved, what plays and what was removed. The
 * helpers Inactive, Pony and Interaction share one pattern: components are added and fields are
 * set while the object is inactive. The object is then woken, so the component's start-up code
 * sees finished settings. Each test begins with GameTestSupport.NewRun or Boot and ends by
 * asserting that GameTestSupport.Errors is empty, so any logged error fails it. Frame counts
 * convert to time at 1/50 s a frame, as the 18 degrees after 10 frames at 90 degrees a second
 * shows.
 */
using System;
using TallenorCommon.GlobalCommon;
using UnityEngine;
using Xunit;

// Scene-content interactions (J56) and the effects whose rules can break, each run by its own component on the engine's frames.
public class EffectTests
{
    // An inactive object, to take components and serialized fields before it wakes.
    private static GameObject Inactive(string pName, Vector3 pPosition)
    {
        // The object is deactivated before any component is added, so the Awake and OnEnable of
        // those components wait until the caller has set their fields and calls SetActive(true).
        GameObject tObject = new GameObject(pName);
        tObject.SetActive(false);
        tObject.transform.position = pPosition;
        return tObject;
    }

    // The pony's body: a collider with a kinematic rigidbody, as the character prefab has.
    private static GameObject Pony(Vector3 pPosition)
    {
        GameObject tPony = Inactive("Pony", pPosition);
        tPony.AddComponent<BoxCollider>();
        // Kinematic, so physics does not move the body while the tests set its position directly;
        // a rigidbody on one side is what lets the area's trigger collider report the pony
        // entering and leaving.
        tPony.AddComponent<Rigidbody>().isKinematic = true;
        tPony.SetActive(true);
        return tPony;
    }

    // A trigger area (2 units wide) and its interaction aimed at the pony, both woken after the interaction is set by pSetup.
    private static T Interaction<T>(GameObject pPony, Vector3 pAreaPosition, Action<T> pSetup) where T : GameSceneContentInteraction
    {
        GameObject tArea = Inactive("InteractionArea", pAreaPosition);
        // A 2-unit cube reaches 1 unit from the area's centre on each axis, so the tests place the
        // pony at z = ±6 to be outside and at 0.5 to be inside.
        tArea.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
        tArea.GetComponent<BoxCollider>().isTrigger = true;
        GameSceneContentInteractionArea tAreaPart = tArea.AddComponent<GameSceneContentInteractionArea>();
        GameObject tContent = Inactive("SceneContent", pAreaPosition);
        T tInteraction = tContent.AddComponent<T>();
        // Links the area and the interaction in both directions before either wakes, so neither
        // sees a null partner at start-up.
        tInteraction.targetTrans = pPony.transform;
        tInteraction.triggerArea = tAreaPart;
        tAreaPart.contentInteraction = tInteraction;
        pSetup(tInteraction);
        // The area wakes before the content, and pSetup has already run, so the custom fields are
        // in place when the interaction starts.
        tArea.SetActive(true);
        tContent.SetActive(true);
        return tInteraction;
    }

    [Fact]
    public void J56_PonyInTheAreaPlaysItsMusicAndLeavingResumesTheMapMusic()
    {
        GameMainController tMain = GameTestSupport.Boot(10);
        AudioSource tMusic = tMain.GetComponent<AudioSource>();
        // At z = -6 the pony is 5 units beyond the area's edge, so the first frames must not
        // switch the music.
        GameObject tPony = Pony(new Vector3(0f, 0f, -6f));
        Interaction<GameSceneContentInteractionPlayAudio>(tPony, Vector3.zero,
            i => i.gameAudioClipResourceName = new GameBgMusicContentInfo { BgMusicName = "bgmusic_birds", BgMusicVolum = 0.5f });
        EngineLoop.RunFrames(3);
        // The clip may still be unset after boot, hence the null check before the name is read.
        Assert.True(tMusic.clip == null || tMusic.clip.name != "bgmusic_birds");

        // x = 0.5 lies within the ±1 extent of the 2-unit trigger, so the pony has entered.
        tPony.transform.position = new Vector3(0.5f, 0f, 0f);
        EngineLoop.RunFrames(3);
        Assert.Equal("bgmusic_birds", tMusic.clip.name);
        Assert.True(tMusic.isPlaying);
        // The area's clip plays once, with loop off, at the 0.5 volume from its content info.
        Assert.False(tMusic.loop);
        Assert.Equal(0.5f, tMusic.volume);

        // Leaving on the far side, at z = 6, must bring back the main-map track looping, not just
        // stop the area's clip.
        tPony.transform.position = new Vector3(0f, 0f, 6f);
        EngineLoop.RunFrames(3);
        Assert.Equal(GameData.SharedData.BgMusicResourceName(GameBgMusicType.MainMap).BgMusicName, tMusic.clip.name);
        Assert.True(tMusic.loop && tMusic.isPlaying);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J56_ReachLocationPutsItsPrefabAtTheLocationOnlyOnArrival()
    {
        GameTestSupport.NewRun();
        GameObject tPrefab = Inactive("Sparkle", new Vector3(0f, 1f, 0f));
        // Registered under the path listed in objectResNames, so the interaction's resource load
        // finds this object.
        Resources.Register("Effects/sparkle", tPrefab);
        tPrefab.SetActive(true);
        GameObject tPony = Pony(new Vector3(5f, 0f, -6f));
        GameSceneContentInteractionInstantiatePrefabObject tInteraction = Interaction<GameSceneContentInteractionInstantiatePrefabObject>(
            tPony, new Vector3(5f, 0f, 0f), i =>
            {
                i.triggerType = GameSceneInteractTriggerType.ReachLocation;
                i.triggerRelativePosition = new Vector3(0f, 0f, 0.5f);
                i.objectResNames = new[] { "Effects/sparkle" };
                i.objectDuration = 1f;
            });
        Transform tArea = tInteraction.triggerArea.transform;

        // Standing at the area's centre is inside the trigger but not at the reach location, so
        // nothing spawns.
        tPony.transform.position = new Vector3(5f, 0f, 0f);
        EngineLoop.RunFrames(3);
        Assert.Equal(0, tArea.childCount);

        // TargetTriggerPosition is read from the interaction, so the test does not repeat how
        // triggerRelativePosition is combined with the area.
        tPony.transform.position = tInteraction.TargetTriggerPosition;
        EngineLoop.RunFrames(3);
        Assert.Equal(1, tArea.childCount);
        // The spawned object is a child of the area at (5, 0, 0), with the prefab's own (0, 1, 0)
        // added, which gives (5, 1, 0).
        Assert.Equal(new Vector3(5f, 1f, 0f), tArea.GetChild(0).position);
        EngineLoop.RunFrames(10);
        // 13 frames is 0.26 s, well under the objectDuration of 1 s, so the object stays.
        Assert.Equal(1, tArea.childCount);

        // 58 frames in all is 1.16 s, past the 1 s duration, so the spawned object has been
        // removed.
        EngineLoop.RunFrames(45);
        Assert.Equal(0, tArea.childCount);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J56_RoleAnimationTakesThePonyToTheSwingAndGivesControlBack()
    {
        GameTestSupport.NewRun();
        GameObject tPony = Pony(new Vector3(3f, 0.5f, -6f));
        // The agent lets the test see the interaction switch it off during the ride and back on
        // afterwards.
        tPony.AddComponent<NavMeshAgent>();
        GameObject tHorse = Inactive("Horse", tPony.transform.position);
        // The horse is a child of the pony, so moving the pony carries the main-character
        // animation with it.
        tHorse.transform.SetParent(tPony.transform);
        Animation tHorseAnim = tHorse.AddComponent<Animation>();
        tHorseAnim.AddClip(new AnimationClip { length = 1f }, "swing_ride");
        tHorse.AddComponent<TallenorRoleIdleAnimationPlayer>();
        tHorse.SetActive(true);
        // Stays null until onInteractionFinished runs, so the test can tell "not finished" apart
        // from "finished without interruption".
        bool? tInterrupted = null;
        GameSceneContentInteractionPlayRoleAnimation tSwing = Interaction<GameSceneContentInteractionPlayRoleAnimation>(
            tPony, new Vector3(3f, 0f, 0f), i =>
            {
                i.roleAnim = i.gameObject.AddComponent<Animation>();
                i.roleAnim.AddClip(new AnimationClip { length = 1f }, "swing");
                i.roleAnimName = "swing";
                i.playWithMainCharacter = true;
                i.mainCharacterAnim = tHorseAnim;
                i.mainCharacterAnimName = "swing_ride";
                i.animAudioClip = new AudioClip { name = "swing_creak" };
                i.gameObject.AddComponent<AudioSource>();
                i.onInteractionFinished = (pInteraction, pInterrupted) => tInterrupted = pInterrupted;
            });

        // Near the area's centre but off by 0.5 in x and z, to show that the interaction snaps the
        // pony onto the seat.
        tPony.transform.position = new Vector3(3.5f, 0.5f, 0.5f);
        EngineLoop.RunFrames(3);
        // x and z come from the area position (3, 0, 0), while the pony's own height of 0.5 is
        // kept.
        Assert.Equal(new Vector3(3f, 0.5f, 0f), tPony.transform.position);
        Assert.Equal(180f, tPony.transform.eulerAngles.y, 3);
        Assert.True(tSwing.roleAnim.IsPlaying("swing") && tHorseAnim.IsPlaying("swing_ride"));
        // Navigation and idle animation are switched off, so nothing moves or re-animates the pony
        // during the swing.
        Assert.False(tPony.GetComponent<NavMeshAgent>().enabled);
        Assert.False(tHorse.GetComponent<TallenorRoleIdleAnimationPlayer>().enabled);
        Assert.Equal("swing_creak", tSwing.GetComponent<AudioSource>().clip.name);
        Assert.Null(tInterrupted);

        // 58 frames in all is 1.16 s, past both 1 s clips, so the interaction has finished and
        // reported interrupted = false.
        EngineLoop.RunFrames(55);
        Assert.False(tInterrupted.Value);
        Assert.True(tPony.GetComponent<NavMeshAgent>().enabled);
        Assert.True(tHorse.GetComponent<TallenorRoleIdleAnimationPlayer>().enabled);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void UvScrollWaitsItsDelayWrapsBelowZeroAndStopsAfterItsPlayTime()
    {
        GameTestSupport.NewRun();
        GameObject tStrip = Inactive("SpeedStrip", Vector3.zero);
        Renderer tRenderer = tStrip.AddComponent<Renderer>();
        GameUVAnimationEffect tEffect = tStrip.AddComponent<GameUVAnimationEffect>();
        tEffect.delayTime = 0.1f;
        tEffect.playTime = 0.2f;
        tEffect.uvChangeSpeed = 0.5f;
        tStrip.SetActive(true);

        // 4 frames is 0.08 s, still inside the 0.1 s delay, so the offset has not moved.
        EngineLoop.RunFrames(4);
        Assert.Equal(0f, tRenderer.material.mainTextureOffset.x);
        // By 8 frames (0.16 s) a few frames of scrolling at 0.5 a second have run. The offset
        // moves down from 0 and wraps back into the 0 to 1 range, so it reads just under 1.
        EngineLoop.RunFrames(4);
        float tScrolled = tRenderer.material.mainTextureOffset.x;
        Assert.InRange(tScrolled, 0.95f, 0.995f);
        // At 28 frames (0.56 s) the 0.2 s play time ended near 0.3 s. About 0.1 of scrolling in
        // all leaves the offset near 0.9, lower than the earlier reading.
        EngineLoop.RunFrames(20);
        float tStopped = tRenderer.material.mainTextureOffset.x;
        Assert.InRange(tStopped, 0.85f, tScrolled - 0.01f);
        // Ten more frames must not change the offset: the effect stops rather than resetting.
        EngineLoop.RunFrames(10);
        Assert.Equal(tStopped, tRenderer.material.mainTextureOffset.x);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void UIEffectSetForOneAxisWobblesOnItAndLeavesTheOtherAlone()
    {
        GameTestSupport.NewRun();
        GameObject tGift = Inactive("GiftEffect", new Vector3(0f, 40f, 0f));
        GameUIEffectController tEffect = tGift.AddComponent<GameUIEffectController>();
        tEffect.targetObj = tGift;
        // Only the right limit on x is set, so the wobble runs along x and y must stay at 40.
        tEffect.rightLimitX = 10f;
        tGift.SetActive(true);
        // One frame lets the controller start before PlayTargetEffect is called.
        EngineLoop.RunFrame();

        tEffect.PlayTargetEffect();
        EngineLoop.RunFrames(25);
        Assert.True(tGift.transform.localPosition.x > 0f);
        Assert.Equal(40f, tGift.transform.localPosition.y);
        // After 65 frames (1.3 s) the wobble has ended and the object is back at its starting
        // local position.
        EngineLoop.RunFrames(40);
        Assert.Equal(new Vector3(0f, 40f, 0f), tGift.transform.localPosition);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void ScaleEffectSpinsShrinksAndRemovesItselfAfterItsShowTime()
    {
        GameTestSupport.NewRun();
        GameObject tStar = Inactive("StarEffect", Vector3.zero);
        GameScaleEffect tEffect = tStar.AddComponent<GameScaleEffect>();
        tEffect.speed = 90f;
        tEffect.showTimes = 0.5f;
        tStar.SetActive(true);

        EngineLoop.RunFrames(10);
        // 10 frames at 1/50 s is 0.2 s, so 90 × 0.2 = 18 degrees about y; the scale lies somewhere
        // between full size and gone.
        Assert.Equal(18f, tStar.transform.eulerAngles.y, 2);
        Assert.InRange(tStar.transform.localScale.x, 0.05f, 0.95f);
        EngineLoop.RunFrames(17);
        // 27 frames is 0.54 s, past showTimes of 0.5 s; Unity's overloaded == reports a destroyed
        // object as null.
        Assert.True(tStar == null);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void ScrollViewArrowsMoveTheMenuToTheirPageInItsParent()
    {
        GameTestSupport.NewRun();
        GameObject tPanel = Inactive("ToolPanel", new Vector3(100f, 50f, 0f));
        GameObject tMenu = Inactive("ToolMenu", Vector3.zero);
        // worldPositionStays false keeps the menu at local zero under the panel at (100, 50, 0).
        tMenu.transform.SetParent(tPanel.transform, false);
        GameObject tNext = Inactive("Arrow_Right", Vector3.zero);
        GameScrollViewArrawController tNextArrow = tNext.AddComponent<GameScrollViewArrawController>();
        tNextArrow.targetMoveTrans = tMenu.transform;
        // The back arrow gets no targetPos; the checks below expect it to send the menu to the
        // origin.
        tNextArrow.targetPos = new Vector3(-800f, 0f, 0f);
        GameObject tBack = Inactive("Arrow_Left", Vector3.zero);
        GameScrollViewArrawController tBackArrow = tBack.AddComponent<GameScrollViewArrawController>();
        tBackArrow.targetMoveTrans = tMenu.transform;
        foreach (GameObject tObject in new[] { tPanel, tMenu, tNext, tBack })
        {
            tObject.SetActive(true);
        }
        // One frame lets the arrows and the menu start before the click.
        EngineLoop.RunFrame();

        UICamera.Notify(tNext, "OnClick", null);
        EngineLoop.RunFrames(20);
        // After 20 frames (0.4 s) the menu is past halfway, so it moves over time rather than
        // jumping.
        Assert.True(tMenu.transform.localPosition.x < -400f);
        EngineLoop.RunFrames(30);
        Assert.Equal(new Vector3(-800f, 0f, 0f), tMenu.transform.localPosition);

        UICamera.Notify(tBack, "OnClick", null);
        EngineLoop.RunFrames(50);
        Assert.Equal(Vector3.zero, tMenu.transform.localPosition);
        // The world position is back at the panel's (100, 50, 0), so the arrows move the menu
        // within its parent's space.
        Assert.Equal(new Vector3(100f, 50f, 0f), tMenu.transform.position);
        Assert.Empty(GameTestSupport.Errors());
    }

    private static Camera MainCamera(Vector3 pPosition)
    {
        GameObject tCamera = Inactive("Main Camera", pPosition);
        // Camera.main finds a camera by this tag.
        tCamera.tag = "MainCamera";
        Camera tPart = tCamera.AddComponent<Camera>();
        tCamera.SetActive(true);
        return tPart;
    }

    [Fact]
    public void LookAtCameraRisesAtItsSpeedAndTurnsToTheCamera()
    {
        GameTestSupport.NewRun();
        MainCamera(new Vector3(0f, 0f, -10f));
        GameObject tBubble = Inactive("Bubble", new Vector3(4f, 0f, 0f));
        GameObjectLookAtMainCamera tLook = tBubble.AddComponent<GameObjectLookAtMainCamera>();
        tLook.mMoveSpeed = 1f;
        tBubble.SetActive(true);

        EngineLoop.RunFrames(50);
        // 50 frames is 1 s at an mMoveSpeed of 1, so y rises from 0 to 1.
        Assert.Equal(1f, tBubble.transform.position.y, 2);
        Vector3 tToCamera = (new Vector3(0f, 0f, -10f) - tBubble.transform.position).normalized;
        // A dot product above 0.999 means forward points at the camera to within about 2.5
        // degrees.
        Assert.True(Vector3.Dot(tBubble.transform.forward, tToCamera) > 0.999f);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Theory]
    [InlineData(true, false, false)]
    [InlineData(false, true, false)]
    [InlineData(true, true, true)]
    public void AutoEvadeShiftsByTheViewportOffsetOnItsAxesAndReturnsAtZero(bool pHorizontally, bool pVertically, bool pRootSet)
    {
        GameTestSupport.NewRun();
        MainCamera(new Vector3(0f, 0f, -10f));
        GameObject tCloud = Inactive("Cloud", new Vector3(2f, 1f, 0f));
        GameSceneContentAutoEvade tEvade = tCloud.AddComponent<GameSceneContentAutoEvade>();
        // In the third case the root is the cloud itself, checked with the same expected positions
        // as a null root.
        tEvade.evadedRootTrans = pRootSet ? tCloud.transform : null;
        tEvade.evadedHorizontally = pHorizontally;
        tEvade.evadedVertically = pVertically;
        tCloud.SetActive(true);
        // One frame at zero offset before the change, so the evade starts from the resting
        // position.
        EngineLoop.RunFrame();

        tEvade.evadedOffset = new Vector2(0.25f, 0.1f);
        EngineLoop.RunFrame();
        // The camera is 10 units from the cloud's plane with Unity's default 60-degree vertical
        // field of view, so the half height there is 10 × tan 30° ≈ 5.77; the half width scales by
        // the screen aspect.
        float tHalfHeight = 10f * (float)Math.Tan(Math.PI / 6);
        float tHalfWidth = tHalfHeight * Screen.width / Screen.height;
        Vector3 tPos = tCloud.transform.position;
        // The viewport spans twice each half extent, so 0.25 of it is 0.5 × halfWidth and 0.1 is
        // 0.2 × halfHeight ≈ 1.15 units, applied only on the enabled axes.
        Assert.Equal(pHorizontally ? 2f + 0.5f * tHalfWidth : 2f, tPos.x, 3);
        Assert.Equal(pVertically ? 1f + 0.2f * tHalfHeight : 1f, tPos.y, 3);
        Assert.Equal(0f, tPos.z, 3);

        // Setting the offset back to zero must return the cloud exactly to where it started.
        tEvade.evadedOffset = Vector2.zero;
        EngineLoop.RunFrame();
        Assert.Equal(new Vector3(2f, 1f, 0f), tCloud.transform.position);
        Assert.Empty(GameTestSupport.Errors());
    }

    // The pony's animation player on its own Animation: the race win pose and the dress poses of GameData's lists.
    [Fact]
    public void AnimPlayerStopEndsItsQueueAndOnlyTheLatestListCallPlays()
    {
        GameTestSupport.NewRun();
        GameObject tPony = new GameObject("Pony");
        Animation tAnimation = tPony.AddComponent<Animation>();
        tAnimation.AddClip(new AnimationClip { length = 1f }, "race_win");
        tAnimation.AddClip(new AnimationClip { length = 1f }, "dress_01");
        foreach (string tName in new[] { "dress_02", "dress_03", "dress_04" })
        {
            // 10 s poses, so any pose that has started is still playing at the checks below.
            tAnimation.AddClip(new AnimationClip { length = 10f }, tName);
        }
        GameAnimPlayerController tPlayer = tPony.AddComponent<GameAnimPlayerController>();
        // One frame lets the controller start before InitAnimationCompoment is called.
        EngineLoop.RunFrame();
        tPlayer.InitAnimationCompoment();

        // the win pose (1 s), then the poses in turn; a stop ends them for good
        tPlayer.PlayCharacterAnimsQueue(GameCharacterAnimType.Race_Win, GameCharacterAnimType.Race_WinLoop, true, AnimListPlayMode.OneByOneCycle);
        // 75 frames is 1.5 s: race_win (1 s) has ended and dress_01 has begun.
        EngineLoop.RunFrames(75);
        Assert.True(tAnimation.IsPlaying("dress_01"));
        tPlayer.StopCharacterAnim();
        EngineLoop.RunFrames(100);
        // 2 s is long enough for a queued pose to start, yet nothing plays after the stop.
        Assert.False(tAnimation.isPlaying);

        // dress_01 (1 s), then long random poses: called again after 0.5 s, only the second call goes on, at 1.5 s
        tPlayer.PlayCharacterAnimListToList(GameCharacterAnimType.Hospital_MessionAllComplete, GameCharacterAnimType.Shower_AllComplete);
        EngineLoop.RunFrames(25);
        tPlayer.PlayCharacterAnimListToList(GameCharacterAnimType.Hospital_MessionAllComplete, GameCharacterAnimType.Shower_AllComplete);
        EngineLoop.RunFrames(35);
        // At 1.2 s after the first call, nothing plays, so the first call's follow-up due at 1 s
        // did not start.
        Assert.False(tAnimation.isPlaying);
        EngineLoop.RunFrames(20);
        // At 1.6 s, the second call's follow-up, due 1 s after that call at 1.5 s, is playing.
        Assert.True(tAnimation.isPlaying);
        Assert.Empty(GameTestSupport.Errors());
    }
}
