using UnityEngine;

public class GameSleepTipsController : MonoBehaviour {

	#region Game object editor properties

	public float transitionTotalTime = 1.5f;

	#endregion

	#region Data Definition

	/// <summary>
	/// Tips show state type.
	/// </summary>
	enum GameTipsShowStatus
	{
		// Normal status， just show.
		Show,
		// From show to hide
		ShowToHide,
		// Totally hide
		Hide,
		// From hide to show
		HideToShow,
		// will show the cached items
		WillShow,
		// will hide the showing items
		WillHide,
	};

	#endregion

	#region Internal data member

	// Current show status
	private GameTipsShowStatus mShowStatus;
	
	// Passed time since last update in this state
	private float mPassedTime;

	TweenAlpha tweenAlpha;

	private bool mCharacterIsSleeping;

	#endregion

	#region Properties

	public bool AllowShowTips { private get; set; }

	#endregion

	#region Unity3D method

	// Use this for initialization
	void Start () {
		UpdateShowStatus(GameTipsShowStatus.Hide);
		AllowShowTips = false;

		tweenAlpha = this.gameObject.GetComponent<TweenAlpha>();
		if (tweenAlpha == null)
			tweenAlpha = this.gameObject.AddComponent<TweenAlpha>();

	}
		
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () 
	{
		switch(mShowStatus)
		{
		case GameTipsShowStatus.Show:

			// Prepare to hide if we don't allow to show
			if(!AllowShowTips || mCharacterIsSleeping)
			{
				UpdateShowStatus(GameTipsShowStatus.WillHide);
			}

			break;
		case GameTipsShowStatus.WillHide:

			this.gameObject.GetComponent<Collider>().enabled = false;
			tweenAlpha.from = 1;
			tweenAlpha.to = 0;
			tweenAlpha.duration = transitionTotalTime;
			tweenAlpha.ResetToBeginning();
			tweenAlpha.Play(true);
			UpdateShowStatus(GameTipsShowStatus.ShowToHide);

			break;
		case GameTipsShowStatus.ShowToHide:

			mPassedTime += Time.deltaTime;

			// Update to final status
			if(mPassedTime > transitionTotalTime)
			{
				UpdateShowStatus(GameTipsShowStatus.Hide);
			}

			break;
		case GameTipsShowStatus.Hide:

			// Prepare to show if we allow show
			if(AllowShowTips && !mCharacterIsSleeping)
			{
				UpdateShowStatus(GameTipsShowStatus.WillShow);
			}

			break;
		case GameTipsShowStatus.WillShow:

			tweenAlpha.from = 0;
			tweenAlpha.to = 1;
			tweenAlpha.duration = transitionTotalTime;
			tweenAlpha.ResetToBeginning();
			tweenAlpha.Play(true);
			UpdateShowStatus(GameTipsShowStatus.HideToShow);

			break;
		case GameTipsShowStatus.HideToShow:

			mPassedTime += Time.deltaTime;
			
			// Update to final status
			if(mPassedTime > transitionTotalTime)
			{
				UpdateShowStatus(GameTipsShowStatus.Show);
				this.gameObject.GetComponent<Collider>().enabled = true;
			}

			break;
		}
	}

	public void OnSleepStart()
	{
		mCharacterIsSleeping = true;
	}

	public void OnSleepEnd()
	{
		mCharacterIsSleeping = false;
	}
	#endregion

	#region Private method

	private void UpdateShowStatus(GameTipsShowStatus pStatus)
	{
		mShowStatus = pStatus;
		mPassedTime = 0;
	}
	#endregion
}
