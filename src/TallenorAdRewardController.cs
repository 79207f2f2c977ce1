/*
 * Wraps the game's ad and analytics SDK behind one component that is created on demand.
 * InitAdReward must run first. It subscribes the SDK event handlers, sets up the SDK and caches
 * the rewarded-ad, location, AppsFlyer and analytics services that the other methods use. A
 * rewarded video runs as a coroutine that shows the ad, polls flags set by the SDK close callback,
 * and then passes the reward decision to a callback. Named location placements (session start,
 * more apps, scene transitions) are shown on request, and their shown, closed and failed events
 * update public flags, toggle NGUI input and mute the audio listener.
 */
using UnityEngine;
using System.Collections;
using TabTale.Plugins.PSDK;
using System.Collections.Generic;
public class TallenorAdRewardController : MonoBehaviour {
	#region  Singleton
	
	public bool IsAppShelfLocationSucceed = false;
	public bool mInterstitialEnd = false;

	static TallenorAdRewardController mTallenorAdRewardController = null;
	public static TallenorAdRewardController SharedController
	{
		get	
		{
			// On first access this creates a new GameObject carrying this component, so callers
			// always get an instance. An instance created any other way is never stored here.
			if(mTallenorAdRewardController == null)
			{
				GameObject tempGameObject = new GameObject("TallenorAdRewardController");
				mTallenorAdRewardController = tempGameObject.AddComponent<TallenorAdRewardController>();
			}
			return mTallenorAdRewardController;
		}
	}
	#endregion
	#region Rewarded Ads
	private IPsdkRewardedAds _rewardedAdsService;
	private IPsdkLocationManagerService _locationManager;
	private bool _logMgrVisible;
	#endregion
	private GameMainController mGameMainController; 
	#region interstitial ads
	#endregion
	#region analytics
	private IPsdkAnalytics analyticsService;
	public IPsdkAnalytics AnalyticsService
	{
		get
		{
			return this.analyticsService;
		}
	}
	#endregion
	#region App flyers
	public IPsdkAppsFlyer AppFlyerService
	{
		get
		{
			return this.appFlyerService;
		}
	}
	#endregion
	private IPsdkAppsFlyer appFlyerService;
	#region 初始化 
	
	private const long MINIMUM_SESSIONS_TIMEOUT_TIME = 300L;
	public void InitAdReward() 
	{
		// Reading SharedController creates the shared instance if none exists. An instance that
		// was not made by the getter therefore sees a different object and removes itself, so only
		// the shared instance goes on to subscribe handlers.
		if (SharedController != null && SharedController != this) 
		{
			Destroy (this);
			return;
		}
		// Keeps the component alive across scene loads, so the subscribed handlers and cached
		// services stay valid.
		DontDestroyOnLoad (this);
		// Clears the reward flags so that PlayRewardVideo never starts with values left over from
		// an earlier ad.
		ResetAdsStatus ();
		mGameMainController = GameMainController.SharedController;
		// The app-shelf sound callbacks are static and play through this source, so one is added
		// here if the object has none.
		_as = (GetComponent<UnityEngine.AudioSource>());
		if(_as == null)
		{
			
			_as = (gameObject.AddComponent<UnityEngine.AudioSource>());
			
		}

		// Handlers are attached before Setup is called, so they receive SDK events raised once
		// setup begins.
		PsdkSingleton<PsdkEventSystem>.Instance.onRewardedAdWillShowEvent += adWillShow;
		PsdkSingleton<PsdkEventSystem>.Instance.onRewardedAdIsNotReadyEvent += adIsNotReady;
		PsdkSingleton<PsdkEventSystem>.Instance.onRewardedAdIsReadyEvent += adIsReady;
		PsdkSingleton<PsdkEventSystem>.Instance.onRewardedAdDidClosedWithResultEvent += OnRewardedVideoClosedWithResult;
		PsdkSingleton<PsdkEventSystem>.Instance.onPlaySoundEvent += appShelfOnPlaySound;
		PsdkSingleton<PsdkEventSystem>.Instance.onStartAnimationEndedEvent += appShelfOnStartAnimationEnded;
		PsdkSingleton<PsdkEventSystem>.Instance.onPsdkReady += OnPsdkReady;
		PsdkSingleton<PsdkEventSystem>.Instance.pauseGameMusicEvent += pauseGameMusic;
		PsdkSingleton<PsdkEventSystem>.Instance.onLocationLoadedEvent += OnLocationLoaded;
		PsdkSingleton<PsdkEventSystem>.Instance.onLocationFailedEvent += OnLocationFailed;
		PsdkSingleton<PsdkEventSystem>.Instance.onShownEvent += OnShown;
		PsdkSingleton<PsdkEventSystem>.Instance.onClosedEvent += OnClosed;
		PsdkSingleton<PsdkEventSystem>.Instance.onConfigurationLoadedEvent += OnConfigurationLoaded;
		PsdkSingleton<PsdkEventSystem>.Instance.onResumeEvent += onPsdkResumeEvent;

		// Services are fetched only when Setup succeeds. Otherwise they stay null, and the null
		// checks in IsAdReady, Show and the location methods handle that.
		if(PSDKMgr.Instance.Setup(null, null))
		{            
			_rewardedAdsService = PSDKMgr.Instance.GetRewardedAdsService();
			_locationManager = PSDKMgr.Instance.GetLocationManagerService();
			appFlyerService =PSDKMgr.Instance.GetAppsFlyerService();
			analyticsService = PSDKMgr.Instance.GetAnalyticsService();
			
			// Returning here leaves the rewarded, location and AppsFlyer services set but skips
			// the lifecycle configuration. The analytics methods below call analyticsService
			// without a null check, so they depend on this step having succeeded.
			if(analyticsService == null)
			{
				Debug.LogError("PSDK Analytics was not initialized, please check psdk json configuration !");
				return;
			}
			
			IPsdkAppLifeCycleManager lcm = PSDKMgr.Instance.GetAppLifecycleManager();
			if(lcm != null)
			{
				lcm.SetConfigParams(MINIMUM_SESSIONS_TIMEOUT_TIME, 3600L, 10L);
			}
		}
	}
	#endregion
	#region reward ad
	
	/// <summary>
	/// Plaies the reward video.
	/// </summary>
	/// <param name="pEndAction">P end action.</param>
	private bool mIsAdsClosed = false;
	/// <summary>
	/// Set together with mShouldReward by the close callback. PlayRewardVideo waits on it before it
	/// reads the result.
	/// </summary>
	private bool mResultNotified = false;
	private bool mShouldReward = false;
	/// <summary>
	/// Guards PlayRewardVideo against overlapping runs. It stays true from just before Show until
	/// the reward result arrives.
	/// </summary>
	private bool mIsAdPlaying =false ; 
	/// <summary>
	/// Run this with StartCoroutine. If an ad is already playing through it, the coroutine ends
	/// without calling pEndAction. If no ad is ready, pEndAction gets false at once. Otherwise it
	/// turns game music off, shows the ad and waits frame by frame until mIsAdsClosed is set. It
	/// then restores music, waits for mResultNotified and passes mShouldReward to pEndAction.
	/// </summary>
	public IEnumerator PlayRewardVideo(System.Action<bool> pEndAction)
	{
		if(mIsAdPlaying)
		{
			yield break;
		}
		// set whether is rewarded
		bool result = false;

		// rewarded ad is ready, show it
		if( IsAdReady())
		{
			mIsAdPlaying = true;
			// should record the status of music
			// if music is on, close it
			bool tIsMusicOn = mGameMainController.MusicIsOn;
			// The earlier setting is kept in tIsMusicOn, so music that was already off stays off
			// after the ad.
			if(tIsMusicOn)
			{
				mGameMainController.MusicIsOn = false;
			}
			 
			Show ();
			// wait the Ads is closed
			while(!mIsAdsClosed)
			{
				yield return new WaitForEndOfFrame();
			}

			//resume the music status	
			mGameMainController.MusicIsOn = tIsMusicOn;

			// OnRewardedVideoClosedWithResult sets both flags in one call, so with that handler
			// this loop ends on the same frame as the first one.
			while(!mResultNotified)
			{
				yield return new WaitForEndOfFrame();
			}
			
			mIsAdPlaying = false;
			result = mShouldReward;
		}
		if(pEndAction!= null)
			pEndAction(result);
		
	}

	/// <summary>
	/// Returns false rather than failing when setup has not supplied the rewarded-ad service.
	/// </summary>
	public bool IsAdReady()
	{
		if(_rewardedAdsService == null)
		{
			Debug.Log("Null -- appShelf");
			return false;
		}
		
		return _rewardedAdsService.IsAdReady();
	}

	public bool IsAdPlaying()
	{
		if(_rewardedAdsService == null)
		{
			Debug.Log("Null -- RewardedAds");
			return false;
		}
		
		return _rewardedAdsService.IsAdPlaying();
	}

	/// <summary>
	/// Subscribed in InitAdReward. It sets the closed flag and the result flags in one step, which
	/// releases both waiting loops in PlayRewardVideo. shouldReward becomes the value handed to
	/// that coroutine's callback.
	/// </summary>
	public void OnRewardedVideoClosedWithResult (bool shouldReward)
	{
		Debug.Log("ContinuePanel.OnRewardedVideoClosedWithResult " + shouldReward);
		// set the ads status is closed !
		mIsAdsClosed = true;
		Debug.Log("DemoRewardedAds::adDidClose !");
		if( shouldReward)
		{
			mResultNotified = true;
			mShouldReward = true;
			Debug.Log("DemoRewardedAds::adShouldReward !");
		}
		else
		{
			mResultNotified = true;
			mShouldReward = false;
			Debug.Log("DemoRewardedAds::adShouldNotReward !");
		}
	}

	/// <summary>
	/// Fetches the service again in case it was unavailable during InitAdReward, then shows the ad
	/// only if the SDK reports one ready; an ad not ready or refused closes at once with no reward.
	/// </summary>
	private void Show()
	{
		if(_rewardedAdsService == null)
		{
			_rewardedAdsService = PSDKMgr.Instance.GetRewardedAdsService();
		}
		
		if(_rewardedAdsService == null)
		{
			Debug.Log("Null --- rewardedAds service");
			return;
		}
		
		Debug.Log("1) Is Rewarded Ad playing before show : " + _rewardedAdsService.IsAdPlaying());
		
		if(_rewardedAdsService.IsAdReady())
		{
			Debug.Log("Show Rewarded Ad");
			// The flags are cleared just before ShowAd, so only callbacks for this ad can end
			// PlayRewardVideo's waits.
			ResetAdsStatus();

			if(! _rewardedAdsService.ShowAd())
			{
				OnRewardedVideoClosedWithResult(false);
				return;
			}

			Debug.Log("2) Is Rewarded Ad playing after show : " + _rewardedAdsService.IsAdPlaying());
		}
		else
		{
			Debug.Log("RewardedAd  not ready !!");
			OnRewardedVideoClosedWithResult(false);
			return;
		}

	}

	private void adIsReady()
	{
		Debug.Log("DemoRewardedAds::adIsReady !");
	}
	
	private void adIsNotReady()
	{
		Debug.Log("DemoRewardedAds::adIsNotReady !");
	}
	
	private void adWillShow()
	{
		Debug.Log("DemoRewardedAds::adWillShow !");
	}
	
	/// <summary>
	/// Sets only the closed flag. The reward outcome comes separately through adShouldReward or
	/// adShouldNotReward, which set the result flags that PlayRewardVideo waits on next.
	/// </summary>
	private void adDidClose()
	{
		mIsAdsClosed = true;
		Debug.Log("DemoRewardedAds::adDidClose !");
	}
	
	private void adShouldReward()
	{
		mResultNotified = true;
		mShouldReward = true;
		Debug.Log("DemoRewardedAds::adShouldReward !");
	}
	
	private void adShouldNotReward()
	{
		mResultNotified = true;
		mShouldReward = false;
		Debug.Log("DemoRewardedAds::adShouldNotReward !");
	}

	private void ResetAdsStatus()
	{
		mResultNotified = false;
		mIsAdsClosed = false;
		mShouldReward = false;
	}
	#endregion
	
	#region events
	// event device state
	private void OnPsdkReady()
	{
		// Shows the default session-start placement once the SDK reports it is ready.
		StartCoroutine(SessionStartShow ());
	}
	#endregion

	#region analytics function
	
	/// <summary>
	/// Activities the number count not with para. 计算活动次数 不带参数
	/// </summary>
	/// <param name="pEvent">P event.</param>
	public void ActivitiesNumberCountNotWithPara(string pEvent)
	{
		Debug.Log("TallenorAdRewardController -> ActivitiesNumberCountNotWithPara");
		analyticsService.LogEvent(pEvent);
		
	}
	
	/// <summary>
	/// Activities the time count not with para. 计算活动时间 不带参数
	/// </summary>
	/// <param name="pEvent">P event.</param>
	public void ActivitiesTimeCountNotWithPara(string pEvent)
	{
		Debug.Log("TallenorAdRewardController -> ActivitiesTimeCountNotWithPara");
		Dictionary<string,object> dic = new Dictionary<string, object>();
		dic.Add(string.Empty,string.Empty);
		
		// Passes the same flag as ActivitiesTimeCount. The matching end call is
		// EndActivitiesTimeCountNotWithPara with the same event name.
		analyticsService.LogEvent(pEvent, null,true);
	}
	
	/// <summary>
	/// Ends the activities time count not with para.结束 计算活动时间 不带参数
	/// </summary>
	/// <param name="pEvent">P event.</param>
	public void EndActivitiesTimeCountNotWithPara(string pEvent)
	{
		Debug.Log("TallenorAdRewardController -> EndActivitiesTimeCountNotWithPara");
		Dictionary<string,object> dic = new Dictionary<string, object>();
		dic.Add(string.Empty,string.Empty);
		
		analyticsService.EndLogEvent(pEvent, dic);
	}
	
	/// <summary>
	/// Activities the number count. 计算活动次数 带参数
	/// </summary>
	public void ActivitiesNumberCount(string pEvent , Dictionary<string , object> pPara )
	{
		Debug.Log("TallenorAdRewardController -> ActivitiesNumberCountWithPara");
		analyticsService.LogEvent(1,pEvent,pPara);
	}
	
	/// <summary>
	/// Activities the time count. 计算活动时间 带参数
	/// </summary>
	public void ActivitiesTimeCount(string pEvent , Dictionary<string , string> pPara)
	{
		Debug.Log("TallenorAdRewardController -> ActivitiesTimeCountWithPara");
		// Pair this with EndActivitiesTimeCount under the same event name to close the timing.
		analyticsService.LogEvent(pEvent,pPara,true);
	}
	
	/// <summary>
	/// Ends the activities time count. 结束 计算活动时间 带参数
	/// </summary>
	public void EndActivitiesTimeCount(string pEvent , Dictionary<string , string> pPara)
	{
		Debug.Log("TallenorAdRewardController -> EndActivitiesTimeCountWithPara");
		analyticsService.EndLogEvent(pEvent,pPara);
	}
	#endregion


	/// <summary>
	/// Logs an untimed event with two parameters, then starts a timed event. After two seconds of
	/// game time it ends that timed event with a new parameter set.
	/// </summary>
	IEnumerator analyticsEventsTestCoro(IPsdkAnalytics analyticsService)
	{	
		Dictionary<string,string> param;
		
		//log event with parameters
		param = new Dictionary<string, string>();
		param.Add("firstParam", "firstValue");
		param.Add("secondParam", "secondValue");
		analyticsService.LogEvent("firstNoneTimedEvent", param);
		
		
		//log event with parameters and with autoEndTimedEvents (autoEndTimedEvents  is true by default)
		param = new Dictionary<string, string>();
		param.Add("waiting", "2 seconds");
		param.Add("secondParam", "secondValue");
		analyticsService.LogEvent("timedEvent", param, true);
		
		yield return new WaitForSeconds(2f);
		
		//end the timed event with parameters
		param = new Dictionary<string, string>();
		param.Add("waited", "2 seconds");
		param.Add("secondParam", "secondValue");
		analyticsService.EndLogEvent("timedEvent", param);
	}

	#region	SESSION START 
	/// <summary>
	/// Coroutine that checks the placement's readiness every half second for up to about ten
	/// seconds, then reports and shows it. Example: timeout starts at 9.9 and drops by 0.5 per
	/// wait, so it is 0.4 after 19 waits and -0.1 after the 20th, which ends the loop. A placement
	/// that becomes ready only at that point is treated as not ready.
	/// </summary>
	public IEnumerator SessionStartShow(string pLocation = "sessionStart")
	{
		// get the location manager
		if(_locationManager == null)
		{
			_locationManager = PSDKMgr.Instance.GetLocationManagerService();
			
		}
		
		if(_locationManager == null)
		{
			Debug.LogError("location manager ----- null");
			yield break;
		}
		
		float timeout = 9.9f;
		while(!_locationManager.IsLocationReady(pLocation) && timeout > 0)
		{
			yield return new WaitForSeconds(.5f);
			timeout -= 0.5f;
		}
		
		if( timeout > 0)
		{
			Debug.LogWarning("show Session Start !!!");
			// The location is reported only when it becomes ready in time, unlike AppShelfShow and
			// InterstitialShow, which report before checking.
			_locationManager.ReportLocation(pLocation);
			
			// if failed to show. must judge it
			if(_locationManager.Show(pLocation)== 0)	
			{
				Debug.LogError("SessionStart pLocation " + pLocation + "failed to show  !!!");
			}
		}
		else
		{
			Debug.LogWarning("SessionStart pLocation " + pLocation + "not ready !!!");
		}
	}
	/// <summary>
	/// Shows the shelf. 展示墙得接口
	/// </summary>
	
	public void AppShelfShow(string pLocation = "moreApps")
	{
		// get the location manager
		if(_locationManager == null)
		{
			_locationManager = PSDKMgr.Instance.GetLocationManagerService();
			
		}
		
		if(_locationManager == null)
		{
			Debug.LogError("location manager ----- null");
			return;
		}

		// report the location

			_locationManager.ReportLocation(pLocation);
			// Reporting happens before the readiness check, so the location is reported even when
			// nothing is shown.
			if(_locationManager.IsLocationReady(pLocation))
			{
				Debug.LogWarning("show app shelf !!!");

				// if failed to show. must judge it
				if(_locationManager.Show(pLocation)== 0)	
				{
					Debug.LogError("AppShelf pLocation " + pLocation + "failed to show  !!!");
				}
			}
			else
			{
				Debug.LogWarning("AppShelf pLocation " + pLocation + "not ready !!!");
			}

	}
	
	/// <summary>
	/// Returns true only when the placement was ready and Show gave a nonzero result. An
	/// interstitial shown this way later sets mInterstitialEnd through OnClosed.
	/// </summary>
	public bool InterstitialShow(string pLocation = "sceneTransitions")
	{
		// get the location manager
		if(_locationManager == null)
		{
			_locationManager = PSDKMgr.Instance.GetLocationManagerService();
			
		}
		
		if(_locationManager == null)
		{
			Debug.LogError("location manager ----- null");
			return false;
		}
		
		// report the location
		
		_locationManager.ReportLocation(pLocation);
		if(_locationManager.IsLocationReady(pLocation))
		{
			Debug.LogWarning("show interstitial !!!");
			
			// if failed to show. must judge it
			
			if(_locationManager.Show(pLocation)== 0)	
			{
				Debug.LogError("Interstitial pLocation " + pLocation + "failed to show  !!!");
				return false;
			}
			return true;
		}
		else
		{
			Debug.LogWarning("Interstitial pLocation " + pLocation + " not ready !!!");
			return false;
		}
	}


	/// <summary>
	/// Shows the named location directly, with no report and no readiness check.
	/// </summary>
	public void Show(string location)
	{
		// get the location manager
		if(_locationManager == null)
		{
			_locationManager = PSDKMgr.Instance.GetLocationManagerService();
			
		}
		
		if(_locationManager == null)
		{
			Debug.LogError("location manager ----- null");
			return;
		}
		
		if(_locationManager.Show(location)== 0)	
		{
			Debug.LogError("Interstitial location " + location + "failed to show  !!!");
		}
	}
	#endregion
	#region AppShelf 
	// check the ready status
	public bool AppShelfLocationIsReady(string pLocation = "moreApps")
	{
		// Unlike the show methods, this does not fetch a missing location manager and returns
		// false instead.
		if(_locationManager == null)
		{
			Debug.LogError("Null -- appShelf");
			return false;
		}

		Debug.Log ("AppShelf::IsLocationReady:" + pLocation);
		return _locationManager.IsLocationReady(pLocation);
	}
	
	

	#endregion

	#region appshelf 
	/// <summary>
	/// Static because the sound handlers are static. InitAdReward assigns it, so those handlers
	/// need InitAdReward to have run.
	/// </summary>
	private static UnityEngine.AudioSource _as;
	private static void appShelfOnPlaySound(UnityEngine.AudioClip ac)
	{
		_as.clip = ac;
		_as.Play();
	}
	
	private static void appShelfOnStartAnimationEnded()
	{
		UnityEngine.Debug.Log("appShelfOnStartAnimationEnded");
		
		_as.Stop();
	}
	#endregion


	private float recordedVolume;
	/// <summary>
	/// Handler for the SDK's pauseGameMusicEvent. On pause it saves the listener volume only when
	/// it is above zero, so a second pause while muted does not overwrite the saved level with 0.
	/// Example: volume 0.8, then pause, pause again and unpause gives 0.8. If an unpause comes
	/// before any pause, the field still holds its default of 0.
	/// </summary>
	private void pauseGameMusic(bool pause)
	{
		if(pause)
		{
			if(AudioListener.volume > 0f)
			{
				recordedVolume = AudioListener.volume;
			}
			
			AudioListener.volume = 0f;
		}
		else
		{
			AudioListener.volume = recordedVolume;
		}
	}

	#region IUnityLocationMgrDelegate implementation loading events
	public void OnLocationLoaded(string location, long attributes)
	{
		UnityEngine.Debug.Log("AppShelf : UnityLocationMgrDelegate::OnLocationLoaded " + location);
		// Only the moreApps location updates IsAppShelfLocationSucceed, which holds the outcome of
		// that location's latest load event.
		if(location == "moreApps")
		{
			IsAppShelfLocationSucceed = true;
		}
		
	}

	// fail  the location is failed to load
	public void OnLocationFailed(string location, string message)
	{

		UnityEngine.Debug.Log("AppShelf : UnityLocationMgrDelegate::OnLocationFailed " + location + ", msg:" + message);
		if(location == "moreApps")
		{
			IsAppShelfLocationSucceed = false;
		}
		
		// A failed load marks the scene-transition interstitial as ended, so mInterstitialEnd
		// becomes true whether the interstitial closes or fails to load.
		if(location == "sceneTransitions")
		{
			mInterstitialEnd = true;
			
		}
	}
	
	// start screen
	public void OnShown(string location, long attributes)
	{
		// True from OnShown until the next OnClosed, for any location.
		_logMgrVisible = true;
		
		UnityEngine.Debug.Log("AppShelf : UnityLocationMgrDelegate::OnShown " + location);

		// While the session-start placement is on screen, every NGUI camera found at this moment
		// stops taking touch and mouse input. OnClosed turns input back on.
		if( location == "sessionStart")
		{
			UICamera[] uiCameras = UICamera.FindObjectsOfType<UICamera>();			
			foreach( UICamera uiCamera in uiCameras)
			{
				uiCamera.useTouch = false;
				uiCamera.useMouse = false;
			}
		}
	}

	void onPsdkResumeEvent (AppLifeCycleResumeState rs)
	{
		// Calls AppIsReady on every SDK resume event.
		PSDKMgr.Instance.AppIsReady();
	}

	// the page is closed
	public void OnClosed(string location, long attributes)
	{
		_logMgrVisible = false;
		UnityEngine.Debug.Log("AppShelf : UnityLocationMgrDelegate::OnClosed " + location);
		if( location =="sceneTransitions")
		{
			mInterstitialEnd = true;
		}
		// Re-enables input on every UICamera present at close time, including cameras created
		// while the placement was showing.
		if( location =="sessionStart")
		{
			UICamera[] uiCameras = UICamera.FindObjectsOfType<UICamera>();			
			foreach( UICamera uiCamera in uiCameras)
			{
				uiCamera.useTouch = true;
				uiCamera.useMouse = true;
			}
		}
	}

	public void OnConfigurationLoaded()
	{
		UnityEngine.Debug.Log("AppShelf : UnityLocationMgrDelegate::OnConfigurationLoaded ");
	}
	#endregion
}
