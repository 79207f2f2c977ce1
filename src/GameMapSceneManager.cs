/*
 * Manages the map scene. It turns map button ids into moves to other game scenes and starts the
 * main-map background music, looped by its true argument, when play begins. A play status field,
 * set to Play in PlayStart and reset to None in PlayEnd, decides whether touch input, the back
 * event and the idle check are allowed. InitUI subscribes each sprite button under the UI root,
 * and CleanUI unsubscribes them before base cleanup.
 */
using UnityEngine;

using TallenorCommon.GlobalCommon;



[ AddComponentMenu( "Game/Global/Scene Manager - Map" ) ]
public class GameMapSceneManager : GameSceneManagerBase
{
	private PlayStatus	mPlayStatus;
	
	protected override void Init()
	{
		base.Init();
	}
	
	protected override void InitSceneElementTypes()
	{
		base.InitSceneElementTypes();
		
		// Adds UI to the element types this manager owns, on top of whatever the base set.
		mOwnedSceneElementTypes |= TallenorCommon.SceneManagement.TallenorSceneManagerBase.SceneElementType.UI;
	}
	
	protected override void InitUI()
	{
		base.InitUI();
		
		GameUISpriteIDButton[]	buttons		= mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach ( GameUISpriteIDButton thisButton in buttons )
		{
			thisButton.onWidgetClicked	+= OnSpriteButtonClicked;
			thisButton.onWidgetPressed	+= OnSpriteButtonPressed;
		}
	}
	
	protected override void CleanUI()
	{
		// With no UI root there are no buttons to detach, so this step is skipped.
		if ( mUiRootTrans != null )
		{
			GameUISpriteIDButton[]	buttons		= mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
			foreach ( GameUISpriteIDButton thisButton in buttons )
			{
				thisButton.onWidgetClicked	-= OnSpriteButtonClicked;
				thisButton.onWidgetPressed	-= OnSpriteButtonPressed;
			}
		}
		
		base.CleanUI();
	}
	
	protected override void PlayStart()
	{
		base.PlayStart();
		
		mPlayStatus		= PlayStatus.Play;
		
		GameMainController.SharedController.PlayBgMusic( GameData.SharedData.BgMusicResourceName( GameBgMusicType.MainMap ), true );
	}
	
	protected override void PlayEnd()
	{
		// Reset before base teardown, so touch and back handling are refused from here on.
		mPlayStatus		= PlayStatus.None;
		
		base.PlayEnd();
	}
	
	protected override void PlayUpdate()
	{
		base.PlayUpdate();
	}
	
	public override bool ProcessBackEvent()
	{
		// The base gets first chance; otherwise back goes to Main only while playing, and false
		// leaves the event unhandled.
		if ( base.ProcessBackEvent() )
			return	true;
		
		if ( mPlayStatus != PlayStatus.Play )
			return	false;
		
		EnterGameScene( GameSceneId.Main );
		
		return	true;
	}
	
	protected override bool ProcessButtonClick( IGameUIButtonIdentifier pButton )
	{
		// Assumed handled; only ids not listed fall through to the base.
		bool	processed	= true;
		
		switch ( pButton.ButtonId )
		{
		case GameButtonId.Map_Dressup:
			EnterGameScene( GameSceneId.Dressup );
			break;
		case GameButtonId.Map_Feed:
			EnterGameScene( GameSceneId.FeedIndoor );
			break;
		case GameButtonId.Map_Race:
			EnterGameScene( GameSceneId.Race );
			break;
		case GameButtonId.Map_Photo:
			EnterGameScene( GameSceneId.Photo );
			break;
		case GameButtonId.Map_Store:
			EnterGameScene( GameSceneId.Store );
			break;
		case GameButtonId.Map_Hospital:
			EnterGameScene( GameSceneId.Hospital );
			break;
		case GameButtonId.Common_Back:
			EnterGameScene( GameSceneId.Main );
			break;
		default:
			processed	= false;
			break;
		}
		
		if ( !processed )
		{
			processed	= base.ProcessButtonClick( pButton );
		}
		
		return	processed;
	}
	
	protected override bool AllowUITouch
	{
		get
		{
			if ( mPlayStatus != PlayStatus.Play )
				return	false;
			
			return	base.AllowUITouch;
		}
	}
	
	private bool	SceneIsIdling
	{
		get
		{
			// Idle needs both Play status and no store product request in progress.
			if ( mPlayStatus != PlayStatus.Play )
				return	false;
			if ( mStoreProductInfoIsProcessing )
				return	false;
			
			return	true;
		}
	}
	
	
	/// <summary>
	/// Of these values, only None and Play are assigned in this class.
	/// </summary>
	private enum PlayStatus
	{
		None			= 0,
		Play,			// idle - allow touch
		Animationing,	// animationing - forbid touch
		
		VerifyParentalGate,
	}
}
