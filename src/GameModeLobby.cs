/*
 * Runs the lobby scene. Awake finds the camera path animators and the lobby camera, then creates
 * one UI per lobby mode and hides them all. OnInit enters the starting mode held in the static
 * _InitLobbyMode. A mode switch goes through SetLobbyMode, which hides the old mode's UI, marks
 * the camera as moving and plays a camera path. When the path finishes, its callback clears the
 * moving flag and calls initSubScene to show the new mode's UI and tutorial. A request made while
 * the camera is moving is held in one reserve slot and replayed from Update. Event start-up
 * coroutines wait on the _receivedEventData flags, which are set true only through
 * SetReceiveEventData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

//? 로비 모드. 

public class GameModeLobby : GameModeBase
{
	/// <summary>
	/// Values index _lobbyUI, _lobbyUIName and _lobbyUIDelayDisable, so the first five must stay in
	/// the same order as _lobbyUIName. Count sizes the per-mode arrays, and StoryMode is only
	/// another name for ScenarioLobby.
	/// </summary>
	public enum LobbyMode
	{
		MainLobby,
		ScenarioLobby,
		CastleDefenseLobby,
		BossLobby,
		ScoreChallengeLobby,
		Count,
		StoryMode = ScenarioLobby,
	}

	/// <summary>
	/// Being static, this outlives the component. OnInit enters this mode with equal pre and next
	/// modes, and OnLeaveScene resets it to MainLobby.
	/// </summary>
	public static LobbyMode _InitLobbyMode = LobbyMode.MainLobby;

	private int _cameraScenarioIndex = 0;

	/// <summary>
	/// Each value indexes _cameraPathNameArray and _cameraPathAnimatorArray. A path runs from the
	/// main lobby to one sub-lobby, and the way back plays the same path reversed.
	/// </summary>
	public enum CameraPath
	{
		ToScenario,
		ToCastleDefense,
		ToBoss,
		ToScoreChallenge,
		Count,
	}

	public bool regTest = true;

	public LobbyMode CurrentMode { get; private set; }
	public LobbyMode MoveTargetMode { get { return moveTargetMode; } private set { moveTargetMode = value; } }
	/// <summary>
	/// The moving flag is stored on PlayDataManager, not in this object. Whenever it is set through
	/// this property, the lobby camera's MotionBlur is switched to match it.
	/// </summary>
	public bool IsMoving
	{
		get { return Singleton<PlayDataManager>.Instance.IsLobbyCameraMoving; }
		private set
		{
			Singleton<PlayDataManager>.Instance.IsLobbyCameraMoving = value;
			if ( _lobbyCamera != null )
			{
				UnityStandardAssets.ImageEffects.MotionBlur blur = _lobbyCamera.gameObject.GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
				if ( blur != null )
				{
					blur.enabled = value;
				}
			}
		}
	}

	private UnityEngine.Camera _lobbyCamera;
	/// <summary>
	/// Scene object names are looked up in Awake in CameraPath order. GameObject.Find matches by
	/// exact name, so the spelling must match the scene.
	/// </summary>
	private string[] _cameraPathNameArray = {
		"Camera Path_ToScenario",
		"Camera Path_ToCastleDefence",
		"Camera Path_ToBossMode",
		"Camera Path_ToScoreChallenge"
	};

	/// <summary>
	/// A slot stays null when its named path object is not found, and MoveCamera then returns
	/// without doing anything for that path.
	/// </summary>
	private CameraPathAnimator[] _cameraPathAnimatorArray = new CameraPathAnimator[ ( int )CameraPath.Count ];

	/// <summary>
	/// Name and coroutine of the one UI whose destruction is pending. reserveUIDestroy and
	/// UIDestroyimmediately keep the two together so the pending destroy can be run early.
	/// </summary>
	private string _reserveDestoryUIName = string.Empty;
	private Coroutine _corDestroyUI = null;
	/// <summary>
	/// Delay in seconds before corutineUIDestroy destroys a reserved UI.
	/// </summary>
	private float _destroyTime = 3.0f;

	private void Awake()
	{
		// This is set directly rather than through IsMoving, so the camera's blur component is not
		// touched at this point.
		Singleton<PlayDataManager>.Instance.IsLobbyCameraMoving = false;

		// Each path object that is found is deactivated at once; MoveCamera activates the one it
		// plays.
		for ( int i = 0; i < ( int )CameraPath.Count; ++i )
		{
			GameObject cameraPath = GameObject.Find( _cameraPathNameArray[ i ] );
			if ( cameraPath )
			{
				_cameraPathAnimatorArray[ i ] = cameraPath.GetComponent<CameraPathAnimator>();
				cameraPath.gameObject.SetActive( false );
			}
		}
		// The game camera stays off for the whole lobby, and Exit turns it back on.
		Singleton<CameraManager>.Instance.GetGameCamera().gameObject.SetActive( false );

		// Animation events from the lobby camera go to cameraEvent, which can enter a mode even
		// without a path finish callback.
		GameObject lobbyCamera = GameObject.FindGameObjectWithTag( "LobbyCamera" );
		if ( lobbyCamera )
		{
			_lobbyCamera = lobbyCamera.GetComponent<Camera>();

			AnimationEventTrigger eventTrigger = _lobbyCamera.GetComponent<AnimationEventTrigger>();
			if ( eventTrigger )
			{
				eventTrigger.EventTriggerListener += cameraEvent;
			}
		}

		// 로딩 시간 체크 하기 위한것.
		Singleton<NetDataManager>.Instance.waitingUserGameDataBasic = true;
		// InitMainLobby later clears the waiting flag and overwrites this time, closing the
		// interval opened here.
		Singleton<NetDataManager>.Instance.waitingUserGameDataBasicTime = Time.realtimeSinceStartup;

		// Every lobby UI is created up front, so later mode switches only show and hide them.
		preCreateUIResource();
	}

	/// <summary>
	/// An existing UI in the slot is destroyed by name first, so calling this twice for one mode
	/// still leaves a single instance. The new UI is stored at the mode's index.
	/// </summary>
	private void preCreateUIResource( LobbyMode mode )
	{
		if ( _lobbyUI[ ( int )mode ] != null )
		{
			Singleton<UIManager>.Instance.DestroyUI( _lobbyUIName[ ( int )mode ] );
		}

		UIBase ui = Singleton<UIManager>.Instance.CreateUI( _lobbyUIName[ ( int )mode ], true, true, null, true );

		_lobbyUI[ ( int )mode ] = ui;

		preloadTexture( ui.gameObject );
	}

	/// <summary>
	/// All five UIs are created before any is deactivated. SetEnableUI also cancels any delayed
	/// disable already pending for each slot.
	/// </summary>
	private void preCreateUIResource()
	{
		// modes create!!
		preCreateUIResource( LobbyMode.MainLobby );
		preCreateUIResource( LobbyMode.ScenarioLobby );
		preCreateUIResource( LobbyMode.CastleDefenseLobby );
		preCreateUIResource( LobbyMode.BossLobby );
		preCreateUIResource( LobbyMode.ScoreChallengeLobby );

		// modes disable!!
		SetEnableUI( LobbyMode.MainLobby, false );
		SetEnableUI( LobbyMode.ScenarioLobby, false );
		SetEnableUI( LobbyMode.CastleDefenseLobby, false );
		SetEnableUI( LobbyMode.BossLobby, false );
		SetEnableUI( LobbyMode.ScoreChallengeLobby, false );
	}

	/// <summary>
	/// Walks every UISprite under obj, inactive ones included, and reads the main texture of each
	/// sprite's atlas material. Sprites with no atlas or no material are skipped.
	/// </summary>
	private void preloadTexture( GameObject obj )
	{
		if ( obj == null )
			return;

		UISprite[] list = obj.GetComponentsInChildren<UISprite>( true );

		Texture texture = null;
		for ( int i = 0; i < list.Length; ++i )
		{
			UIAtlas atlas = list[ i ].atlas;
			if ( atlas == null ) continue;

			Material material = atlas.spriteMaterial;
			if ( material != null )
			{
				texture = material.mainTexture;
			}
		}
	}
	/// <summary>
	/// Maps an animation event string to a mode and enters it through initSubScene unless it is
	/// already current. An unknown string does nothing. While init is true, initSubScene returns
	/// early, so an event arriving after a finish callback has already entered a mode changes
	/// nothing.
	/// </summary>
	private void cameraEvent( string value )
	{
		switch ( value )
		{
			case "CreateLobby":
				if ( CurrentMode != LobbyMode.MainLobby )
				{
					initSubScene( LobbyMode.MainLobby );
				}
				break;
			case "CreateDefLobby":
				if ( CurrentMode != LobbyMode.CastleDefenseLobby )
				{
					initSubScene( LobbyMode.CastleDefenseLobby );
				}
				break;
			case "CreateScenarioLobby":
				if ( CurrentMode != LobbyMode.ScenarioLobby )
				{
					initSubScene( LobbyMode.ScenarioLobby );
				}
				break;
			case "CreateBossLobby":
				if ( CurrentMode != LobbyMode.BossLobby )
				{
					initSubScene( LobbyMode.BossLobby );
				}
				break;
			case "CreateScoreChallengeLobby":
				if ( CurrentMode != LobbyMode.ScoreChallengeLobby )
				{
					initSubScene( LobbyMode.ScoreChallengeLobby );
				}
				break;

		}
	}

	protected override void OnInit()
	{
		base.OnInit();

		// Records that the opening movie has played, both in memory and in PlayerPrefs.
		Singleton<PlayDataManager>.Instance.UserData.openingMoviePlayed = true;

		PlayerPrefs.SetInt( "OpeningMoviePlay", 1 );

		// Removing the handler before adding it keeps OnLeaveScene subscribed only once, even if
		// OnInit runs again.
		Singleton<SceneManager>.Instance.OnLeaveSceneEventListener -= OnLeaveScene;
		Singleton<SceneManager>.Instance.OnLeaveSceneEventListener += OnLeaveScene;

		// Glow on the game camera is off while in the lobby, and OnLeaveScene turns it back on.
		GlowEffect glow = Singleton<CameraManager>.Instance.GetGameCamera().gameObject.GetComponent<GlowEffect>();
		if ( null != glow )
			glow.enabled = false;

		// GlobalMenu is created only when it does not exist yet, under topStaticUI.
		if ( null == Singleton<UIManager>.Instance.GetUI( "GlobalMenu" ) )
		{
			Singleton<UIManager>.Instance.CreateUI<UI_GlobalMenu>( "GlobalMenu", true, true, Singleton<UIManager>.Instance.topStaticUI.transform, true );
		}

		// With equal modes, getCameraPath chooses an immediate move, so MoveCamera snaps the
		// camera to the start mode instead of playing the path.
		SetLobbyMode( _InitLobbyMode, _InitLobbyMode );
		castleDefenseBackgroundUpdate();


		// An entry from the title resets the event flags, starts the event checks and the
		// daily-event popup chain, and schedules startFromTitle to be cleared after five seconds.
		// Any other entry sends the event requests straight away.
		if ( Singleton<PlayDataManager>.Instance.startFromTitle )
		{
			ClearReceiveEventData();

			// 이벤트 체크 업데이트
			Singleton<BenzeneManager>.Instance.CheckLoginEvent();
			Singleton<BenzeneManager>.Instance.CheckAttendEvent();
			// requestBenzenEvent sends the same two requests as the else branch, but only after
			// the CheckAttendEvent flag is set.
			StartCoroutine( requestBenzenEvent() );

			Singleton<AchievementManager>.Instance.RefreshAchievementList( true, 0.0f );
			Singleton<GachaManager>.Instance.Send_GachaRefresh();

			// Invoke is called by method name. OnDestroy cancels the call if the object goes away
			// first.
			Invoke( "UpdateFromTitleState", 5.0f );

			if ( false == Singleton<PlayDataManager>.Instance.IsTutorialMode )
			{
				Benzene.Instance.GetNoticeList( "1,2,3", new BenzeneCallBack.BenzeneGetNoticeListCallBack() );
				Benzene.Instance.SetLocalPushEvent();

				// 공지 출력 
				StartCoroutine( coCheckEvent() );
			}
		}
		else
		{
			Singleton<BenzeneManager>.Instance.GetEvent();
			Singleton<BenzeneManager>.Instance.GetClientGroupEvent( 0, 0, 0 );
		}

		// When NetManager is not initialized, 30 local stages get guids 1 to 30 and
		// bestClearingTypeEver 2, and the user level is set to 1 before Init runs. When it is
		// initialized, the simple user game data is requested from the server instead.
		if ( false == Singleton<NetManager>.Instance.Initialized() )
		{
			int stageCount = 30;
			Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray = new cUnlockedStageInfo[ stageCount ];

			for ( int i = 0; i < stageCount; ++i )
			{
				Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[ i ] = new cUnlockedStageInfo();
				Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[ i ].bestClearingTypeEver = 2;
				Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[ i ].stageGuid = i + 1;
			}
			Singleton<PlayDataManager>.Instance.UpdateThemeUnlock();
			Singleton<PlayDataManager>.Instance.UserData.level = 1;

			Singleton<NetManager>.Instance.Init();
		}
		else
		{
			cCG_USER_GAME_DATA_SIMPLE_REQ req = new cCG_USER_GAME_DATA_SIMPLE_REQ();
			Singleton<NetManager>.Instance.SendPacket( ePacketOpcode.CG_USER_GAME_DATA_SIMPLE_REQ, ePacketOpcode.GC_USER_GAME_DATA_SIMPLE_RES, req, false );
		}
	}

	/// <summary>
	/// Polls once per frame until the CheckAttendEvent flag is set. If the flag never comes, the
	/// coroutine keeps waiting for as long as the object lives.
	/// </summary>
	private IEnumerator requestBenzenEvent()
	{
		while ( false == _receivedEventData[ ( int )LobbyEventType.CheckAttendEvent ] )
			yield return null;

		Singleton<BenzeneManager>.Instance.GetEvent();
		Singleton<BenzeneManager>.Instance.GetClientGroupEvent( 0, 0, 0 );
	}

	private void UpdateFromTitleState()
	{
		Singleton<PlayDataManager>.Instance.startFromTitle = false;
	}



	/// <summary>
	/// Tutorial mode is cleared in every case. The enter-lobby tutorial starts only while the first
	/// scenario guide is incomplete.
	/// </summary>
	public void PlayMainLobbyTutorial()
	{
		Singleton<PlayDataManager>.Instance.IsTutorialMode = false;

		if ( Singleton<TutorialManager>.Instance.IsTutorialComplete_ScenarioGuide1() == true )
			return;

		// duplicate check located in TutorialManager

		Singleton<TutorialManager>.Instance.PlayTutorial( "Tutorial_EnterLobby", false );
	}

	/// <summary>
	/// Uses the same scenario-guide check as the main lobby but starts the stage-entry tutorial.
	/// </summary>
	public void PlayScenarioLobbyTutorial()
	{
		Singleton<PlayDataManager>.Instance.IsTutorialMode = false;

		if ( Singleton<TutorialManager>.Instance.IsTutorialComplete_ScenarioGuide1() == true )
			return;

		// duplicate check located in TutorialManager

		Singleton<TutorialManager>.Instance.PlayTutorial( "Tutorial_EnterStage1", false );
	}

	/// <summary>
	/// Starts the gamble lobby tutorial only while its Lobby state is incomplete, and clears
	/// tutorial mode either way.
	/// </summary>
	public void PlayScoreChallengeLobbyTutorial()
	{
		Singleton<PlayDataManager>.Instance.IsTutorialMode = false;

		if ( Singleton<TutorialManager>.Instance.IsTutorialComplete_Gamble( TutorialState_Gamble.Lobby ) == true )
			return;

		// duplicate check located in TutorialManager

		Singleton<TutorialManager>.Instance.PlayTutorial( "Tutorial_GambleLobby", false );
	}

	private void InitMainLobby()
	{
		SetVisibleUI( LobbyMode.MainLobby, true );

		// The cast result is used without a check, so the main lobby slot must hold a UI_Lobby.
		UI_Lobby lobby = _lobbyUI[ ( int )LobbyMode.MainLobby ] as UI_Lobby;
		lobby.Initialize();

		Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>( "GlobalMenu" ).SetMode( UI_GlobalMenu.Mode.Lobby );

		// 뉴스 출력하기
		if ( false == Singleton<PlayDataManager>.Instance.IsViewSnsNews && Singleton<NetDataManager>.Instance.Friend != null && Singleton<NetDataManager>.Instance.Friend.HasFriendNews() )
		{
			Singleton<UIManager>.Instance.CreateUI( "FriendNews", false, true, null, true );
			Singleton<PlayDataManager>.Instance.IsViewSnsNews = true;
		}

		// Marks basic user data as no longer awaited, closing the interval that Awake started.
		Singleton<NetDataManager>.Instance.waitingUserGameDataBasic = false;
		Singleton<NetDataManager>.Instance.waitingUserGameDataBasicTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// onDestroy true destroys the UI by name when the scene is left. False only hides it with a
	/// tween and a delayed disable. Both clear init so the next initSubScene can run.
	/// </summary>
	private void releaseMainLobby( bool onDestroy )
	{
		if ( onDestroy )
			UIDestroy( LobbyMode.MainLobby );
		else
			SetVisibleUI( LobbyMode.MainLobby, false );

		init = false;
	}

	/// <summary>
	/// Guards initSubScene: it turns true when a mode is entered and false after any release, so a
	/// mode is entered at most once per switch.
	/// </summary>
	private bool init = false;

	/// <summary>
	/// SNS setup starts only if no connection has been tried yet. It is marked as started by login,
	/// and TryReqSnsFriendList is passed as the completion callback.
	/// </summary>
	private void InitSns()
	{
		if ( false == Singleton<SnsConnectManager>.Instance.IsConnectTried() )
		{
			Singleton<PlayDataManager>.Instance.IsSnsInitByLogin = true;

			Singleton<SnsConnectManager>.Instance.SnsInit( false, TryReqSnsFriendList );
		}
	}

	/// <summary>
	/// The Facebook friend list is requested only after FB is initialized, the account is connected
	/// and no list has arrived yet.
	/// </summary>
	private void TryReqSnsFriendList()
	{
		if ( false == Facebook.Unity.FB.IsInitialized )
			return;

		if ( true == Singleton<BenzeneManager>.Instance.IsBenzeneFaceBookConnected() &&
			Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes == null )
		{
			Singleton<SnsConnectManager>.Instance.ReqFriendList();
		}
	}
	/// <summary>
	/// GlobalMenu is kept when the framework's game mode type is ScenarioLobby or
	/// CastleDefenseLobby, and destroyed for any other type.
	/// </summary>
	public override void Exit()
	{
		Singleton<UIManager>.Instance.DestroyUI( "Lobby" );

		GameModeType gameMode = Singleton<GameFramework>.Instance.GetGameModeType();

		if ( gameMode != GameModeType.ScenarioLobby && gameMode != GameModeType.CastleDefenseLobby )
		{
			Singleton<UIManager>.Instance.DestroyUI( "GlobalMenu" );
		}

		// return to title.
		Singleton<PlayDataManager>.Instance.startFromTitle = false;

		// Removes the handler added in OnInit.
		Singleton<SceneManager>.Instance.OnLeaveSceneEventListener -= OnLeaveScene;

		// Turns back on the game camera that Awake turned off.
		Singleton<CameraManager>.Instance.GetGameCamera().gameObject.SetActive( true );
	}
	/// <summary>
	/// Undoes the lobby set-up. Glow comes back on, the bookshelf is destroyed, each lobby UI is
	/// destroyed by name, any reserved UI is destroyed at once, and the start mode goes back to
	/// MainLobby for the next visit.
	/// </summary>
	void OnLeaveScene()
	{
		GlowEffect glow = Singleton<CameraManager>.Instance.GetGameCamera().gameObject.GetComponent<GlowEffect>();
		if ( null != glow )
			glow.enabled = true;

		if ( UI_BookShelf.IsExistInstance() )
			GameObject.Destroy( UI_BookShelf.Instance.gameObject );

		// Every release runs, whichever mode is current.
		releaseMainLobby( true );
		releaseCastleDefenseLobby( true );
		releaseScenarioLobby( true );
		releaseBossLobby( true );
		releaseScoreChallengeLobby( true );

		UIDestroyimmediately();

		_InitLobbyMode = LobbyMode.MainLobby;
	}

	/// <summary>
	/// Each TestButton that returns true triggers the matching Facebook call.
	/// </summary>
	public void TestFaceBook()
	{
		TestManager tm = Singleton<TestManager>.Instance;
		if ( tm.TestButton( "FB_Init" ) )
		{
			Singleton<BenzeneManager>.Instance.BenzeneFaceBookInit();
		}
		if ( tm.TestButton( "FB_Connect" ) )
		{
			Singleton<BenzeneManager>.Instance.BenzeneFaceBookSnsConnect();
		}
		if ( tm.TestButton( "FB_GetFriend" ) )
		{
			Singleton<BenzeneManager>.Instance.BenzeneFaceBookGetFriend();
		}
	}

	#region Action Mode Controller.

	/// <summary>
	/// The mode the camera is heading to, or last headed to. SetLobbyMode reads it during a move to
	/// tell whether a new request names a different target.
	/// </summary>
	private GameModeLobby.LobbyMode moveTargetMode;

	/// <summary>
	/// A one-slot queue for a mode change asked for mid-move; a newer request overwrites an older
	/// one.
	/// </summary>
	private bool _reserveSceneMove = false;
	private LobbyMode _reservePre = LobbyMode.MainLobby;
	private LobbyMode _reserveNex = LobbyMode.MainLobby;

	/// <summary>
	/// Invoked with the target mode when a move starts, before the camera plays, not when the
	/// camera arrives.
	/// </summary>
	public Action<LobbyMode> OnEnterLobbyEventListener;

	/// <summary>
	/// During a move, a request for a different target is stored with pre set to the current
	/// target, so Update replays it from where the camera ends up. A request for the same target is
	/// dropped. For example, during a move from Main to Boss, a call for Main stores pre Boss and
	/// next Main, and Update later runs Boss to Main.
	/// </summary>
	public void SetLobbyMode( LobbyMode preLobbyMode, LobbyMode nextLobbyMode )
	{
		if ( IsMoving == true )
		{
			if ( nextLobbyMode != moveTargetMode )
			{
				_reserveSceneMove = true;
				_reservePre = moveTargetMode;
				_reserveNex = nextLobbyMode;
			}
			return;
		}

		CameraPath cameraPath;
		bool reverse, immediately;
		// Returns when getCameraPath rejects the pair, such as Boss straight to Scenario, so
		// nothing is released.
		if ( getCameraPath( preLobbyMode, nextLobbyMode, out cameraPath, out reverse, out immediately ) == false )
		{
			return;
		}


		// The global menu is hidden only for animated moves, and initSubScene shows it again on
		// arrival.
		if ( !immediately )
		{
			SetGlobalMenuVisible( false );
		}

		// The old mode's UI is hidden, not destroyed. When both modes are equal, nothing is
		// released.
		if ( preLobbyMode != nextLobbyMode )
		{
			switch ( preLobbyMode )
			{
				case LobbyMode.MainLobby:
					releaseMainLobby( false );
					break;
				case LobbyMode.CastleDefenseLobby:
					releaseCastleDefenseLobby( false );
					break;
				case LobbyMode.ScenarioLobby:
					releaseScenarioLobby( false );
					break;
				case LobbyMode.BossLobby:
					releaseBossLobby( false );
					break;
				case LobbyMode.ScoreChallengeLobby:
					releaseScoreChallengeLobby( false );
					break;
			}
		}

		// Set before MoveCamera so that any request arriving during the move is reserved.
		IsMoving = true;
		moveTargetMode = nextLobbyMode;

		if ( OnEnterLobbyEventListener != null )
			OnEnterLobbyEventListener( nextLobbyMode );

		MoveCamera( cameraPath, reverse, immediately );

		// The BGM changes at the start of the move, after the short delay inside coPlayLobbyBGM.
		PlayLobbyBGM( nextLobbyMode );
	}

	/// <summary>
	/// Only moves between the main lobby and a single sub-lobby are accepted, and equal modes give
	/// an immediate move. A sub-lobby to Main uses that sub-lobby's path reversed; for example,
	/// CastleDefense to Main gives ToCastleDefense with reverse true. A sub-lobby to another
	/// sub-lobby returns false with fixed out values, which SetLobbyMode ignores.
	/// </summary>
	private bool getCameraPath( LobbyMode preLobbyMode, LobbyMode nextLobbyMode, out CameraPath outCameraPath, out bool outReverse, out bool outImmediately )
	{
		// Main to Main maps to ToScenario reversed, which MoveCamera jumps to position 0, the
		// main-lobby end.
		if ( preLobbyMode == nextLobbyMode )
		{
			outImmediately = true;
			switch ( nextLobbyMode )
			{
				case LobbyMode.ScenarioLobby:
					outReverse = false;
					outCameraPath = CameraPath.ToScenario;
					break;
				case LobbyMode.CastleDefenseLobby:
					outReverse = false;
					outCameraPath = CameraPath.ToCastleDefense;
					break;
				case LobbyMode.BossLobby:
					outReverse = false;
					outCameraPath = CameraPath.ToBoss;
					break;
				case LobbyMode.ScoreChallengeLobby:
					outReverse = false;
					outCameraPath = CameraPath.ToScoreChallenge;
					break;
				case LobbyMode.MainLobby:
				default:
					outReverse = true;
					outCameraPath = CameraPath.ToScenario;
					break;
			}
			return true;
		}

		bool process = true;

		switch ( preLobbyMode )
		{
			case LobbyMode.ScenarioLobby:
			case LobbyMode.CastleDefenseLobby:
			case LobbyMode.BossLobby:
			case LobbyMode.ScoreChallengeLobby:
				process = nextLobbyMode == LobbyMode.MainLobby && preLobbyMode != nextLobbyMode;
				break;
			case LobbyMode.MainLobby:
				process = preLobbyMode != nextLobbyMode;
				break;
		}

		if ( process == false )
		{
			outCameraPath = CameraPath.ToScenario;
			outReverse = true;
			outImmediately = true;
			return false;
		}

		outImmediately = false;
		switch ( nextLobbyMode )
		{
			case LobbyMode.ScenarioLobby:
				outReverse = false;
				outCameraPath = CameraPath.ToScenario;
				break;
			case LobbyMode.CastleDefenseLobby:
				outReverse = false;
				outCameraPath = CameraPath.ToCastleDefense;
				break;
			case LobbyMode.BossLobby:
				outReverse = false;
				outCameraPath = CameraPath.ToBoss;
				break;
			case LobbyMode.ScoreChallengeLobby:
				outReverse = false;
				outCameraPath = CameraPath.ToScoreChallenge;
				break;
			case LobbyMode.MainLobby:
			default:
				outReverse = true;
				// The reverse path is picked from where the camera came from, and ScoreChallenge
				// falls into the final else.
				if ( preLobbyMode == LobbyMode.CastleDefenseLobby )
				{
					outCameraPath = CameraPath.ToCastleDefense;
				}
				else if ( preLobbyMode == LobbyMode.ScenarioLobby )
				{
					outCameraPath = CameraPath.ToScenario;
				}
				else if ( preLobbyMode == LobbyMode.BossLobby )
				{
					outCameraPath = CameraPath.ToBoss;
				}
				else
				{
					outCameraPath = CameraPath.ToScoreChallenge;
				}
				break;
		}

		return true;
	}

	/// <summary>
	/// Sets the animator's direction to match reverse, replaces any finish handler with the one for
	/// this path and direction, then either snaps or plays. Returns without doing anything if Awake
	/// did not find the path.
	/// </summary>
	public void MoveCamera( CameraPath path, bool reverse, bool immediately = false )
	{
		if ( _cameraPathAnimatorArray[ ( int )path ] == null )
		{
			return;
		}

		CameraPathAnimator animator = _cameraPathAnimatorArray[ ( int )path ];
		animator.gameObject.SetActive( true );
		// Reverse is called only when the animator's current mode disagrees with the requested
		// direction.
		if ( ( animator.animationMode == CameraPathAnimator.animationModes.reverse && !reverse ) ||
			( animator.animationMode == CameraPathAnimator.animationModes.forward && reverse ) )
		{
			animator.Reverse();
		}

		// Removing all eight handlers first leaves exactly one subscribed, so a path reused in the
		// other direction does not fire both callbacks.
		allClearAnimationFinishedEvent( animator );

		if ( !reverse )
		{
			switch ( path )
			{
				case CameraPath.ToScenario:
					animator.AnimationFinishedEvent += onMoveFinished_LobbyToScenario;
					break;
				case CameraPath.ToCastleDefense:
					animator.AnimationFinishedEvent += onMoveFinished_LobbyToCastleDefense;
					break;
				case CameraPath.ToBoss:
					animator.AnimationFinishedEvent += onMoveFinished_LobbyToBoss;
					break;
				case CameraPath.ToScoreChallenge:
					animator.AnimationFinishedEvent += onMoveFinished_LobbyToScoreChallenge;
					break;
			}
		}
		else
		{
			switch ( path )
			{
				case CameraPath.ToScenario:
					animator.AnimationFinishedEvent += onMoveFinished_ScenarioToLobby;
					break;
				case CameraPath.ToCastleDefense:
					animator.AnimationFinishedEvent += onMoveFinished_CastleDefenseToLobby;
					break;
				case CameraPath.ToBoss:
					animator.AnimationFinishedEvent += onMoveFinished_BossToLobby;
					break;
				case CameraPath.ToScoreChallenge:
					animator.AnimationFinishedEvent += onMoveFinished_ScoreChallengeToLobby;
					break;
			}
		}

		if ( immediately )
		{
			// An immediate move jumps to 1 at the sub-lobby end or to 0 at the main-lobby end.
			animator.MoveCameraPoint( reverse ? 0.0f : 1.0f );
		}
		else
		{
			animator.Play();
		}
	}
	/// <summary>
	/// Removing a delegate that is not subscribed has no effect on a C# event, so all eight can be
	/// removed without checks.
	/// </summary>
	private void allClearAnimationFinishedEvent( CameraPathAnimator animator )
	{
		if ( animator )
		{
			animator.AnimationFinishedEvent -= onMoveFinished_LobbyToScenario;
			animator.AnimationFinishedEvent -= onMoveFinished_LobbyToCastleDefense;
			animator.AnimationFinishedEvent -= onMoveFinished_LobbyToBoss;
			animator.AnimationFinishedEvent -= onMoveFinished_LobbyToScoreChallenge;
			animator.AnimationFinishedEvent -= onMoveFinished_ScenarioToLobby;
			animator.AnimationFinishedEvent -= onMoveFinished_CastleDefenseToLobby;
			animator.AnimationFinishedEvent -= onMoveFinished_BossToLobby;
			animator.AnimationFinishedEvent -= onMoveFinished_ScoreChallengeToLobby;
		}
	}
	/// <summary>
	/// As a coroutine, Start waits one second, then starts the external login only if it has not
	/// been tried yet.
	/// </summary>
	private IEnumerator Start()
	{
		yield return new WaitForSeconds( 1.0f );
		if ( !Singleton<BenzeneManager>.Instance.IsTryValrarixLogin )
		{
			Singleton<BenzeneManager>.Instance.StartValrarixLogin( new BenzeneCallBack.ValrarixLoginCallback() );
		}
	}
	/// <summary>
	/// Replays the reserved move once the camera has stopped. The flag is cleared first so
	/// SetLobbyMode can reserve again.
	/// </summary>
	void Update()
	{
		if ( IsMoving == false && _reserveSceneMove == true )
		{
			_reserveSceneMove = false;
			SetLobbyMode( _reservePre, _reserveNex );
		}
	}

	/// <summary>
	/// From a sub-lobby this plays that path in reverse. From Main it becomes an immediate snap.
	/// </summary>
	public void MoveToMainLobby()
	{
		SetLobbyMode( CurrentMode, LobbyMode.MainLobby );
	}
	/// <summary>
	/// Each finish callback clears IsMoving before initSubScene, so a reserved move runs on the
	/// next Update.
	/// </summary>
	private void onMoveFinished_LobbyToScenario()
	{
		IsMoving = false;

		initSubScene( LobbyMode.ScenarioLobby );

		// After the scenario lobby is entered, the stage-select cameras take over from the lobby
		// camera.
		initScenarioLobbyCamera();
	}

	private void onMoveFinished_LobbyToCastleDefense()
	{
		IsMoving = false;

		// The window and book animators open on arrival and close again on the way back.
		setWindowOpen( true );

		initSubScene( LobbyMode.CastleDefenseLobby );
	}

	private void onMoveFinished_LobbyToBoss()
	{
		IsMoving = false;

		setBookOpen( true );

		initSubScene( LobbyMode.BossLobby );
	}

	private void onMoveFinished_LobbyToScoreChallenge()
	{
		IsMoving = false;

		initSubScene( LobbyMode.ScoreChallengeLobby );
	}

	private void onMoveFinished_ScenarioToLobby()
	{
		IsMoving = false;

		initSubScene( LobbyMode.MainLobby );

		// Return paths replay the main lobby's content-open effect after its UI is shown.
		PlayOpenContentsFx();
	}

	private void onMoveFinished_CastleDefenseToLobby()
	{
		IsMoving = false;

		setWindowOpen( false );

		initSubScene( LobbyMode.MainLobby );

		PlayOpenContentsFx();
	}

	private void onMoveFinished_BossToLobby()
	{
		IsMoving = false;

		setBookOpen( false );

		initSubScene( LobbyMode.MainLobby );

		PlayOpenContentsFx();
	}

	private void onMoveFinished_ScoreChallengeToLobby()
	{
		IsMoving = false;

		initSubScene( LobbyMode.MainLobby );

		PlayOpenContentsFx();
	}

	private void PlayOpenContentsFx()
	{
		UI_Lobby lobby = Singleton<UIManager>.Instance.GetUI<UI_Lobby>();
		if ( lobby != null )
		{
			lobby.PlayContentsOpenFx();
		}
	}

	/// <summary>
	/// Fires the Open or Close trigger on the scene object MainLobby_Window. A missing object or
	/// Animator is ignored, and setBookOpen does the same for BossBook_Skin.
	/// </summary>
	private void setWindowOpen( bool open )
	{
		GameObject go = GameObject.Find( "MainLobby_Window" );
		if ( go == null )
			return;
		Animator animator = go.GetComponent<Animator>();
		if ( animator != null )
		{
			if ( open ) animator.SetTrigger( "Open" );
			else animator.SetTrigger( "Close" );
		}
	}

	private void setBookOpen( bool open )
	{
		GameObject go = GameObject.Find( "BossBook_Skin" );
		if ( go == null )
			return;
		Animator animator = go.GetComponent<Animator>();
		if ( animator != null )
		{
			if ( open ) animator.SetTrigger( "Open" );
			else animator.SetTrigger( "Close" );
		}
	}


	/// <summary>
	/// The init guard makes this run once per entry, and the release methods reset it. CurrentMode
	/// changes only here, on arrival, so during a move it still names the old mode.
	/// </summary>
	private void initSubScene( LobbyMode mode )
	{
		if ( init == true )
			return;

		switch ( mode )
		{
			case LobbyMode.MainLobby:
				InitMainLobby();
				PlayMainLobbyTutorial();

				InitSns();

				// The scenario start stage goes back to 0 each time the main lobby is entered.
				Singleton<PlayDataManager>.Instance.ScenarioBeginStageId = 0;
				break;
			case LobbyMode.CastleDefenseLobby:
				initCastleDefenseLobby();
				PlayCastleDefenseLobbyTutorial();
				break;
			case LobbyMode.ScenarioLobby:
				initScenarioLobby();
				PlayScenarioLobbyTutorial();
				break;
			case LobbyMode.BossLobby:
				InitBossLobby();
				PlayBossLobbyTutorial();
				break;
			case LobbyMode.ScoreChallengeLobby:
				InitScoreChallengeLobby();
				PlayScoreChallengeLobbyTutorial();
				break;
		}

		SetGlobalMenuVisible( true );

		CurrentMode = mode;

		init = true;
	}


	private void PlayCastleDefenseLobbyTutorial()
	{
		Singleton<PlayDataManager>.Instance.IsTutorialMode = false;

		if ( Singleton<TutorialManager>.Instance.IsTutorialComplete_CastleDefense( TutorialState_CastleDefense.Lobby ) == true )
			return;

		// duplicate check located in TutorialManager

		Singleton<TutorialManager>.Instance.PlayTutorial_CastleDefenseLobby();
	}

	private void PlayBossLobbyTutorial()
	{
		Singleton<PlayDataManager>.Instance.IsTutorialMode = false;

		if ( Singleton<TutorialManager>.Instance.IsTutorialComplete_Boss( TutorialState_Boss.Lobby ) == true )
			return;

		// duplicate check located in TutorialManager

		Singleton<TutorialManager>.Instance.PlayTutorial( "Tutorial_BossLobby", false );
	}

	/// <summary>
	/// The menu is shown or hidden through the Show tweens on its children, with !visible as the
	/// second argument, the same pattern SetVisibleUI uses. A missing menu or TweensPlayer is
	/// ignored.
	/// </summary>
	public void SetGlobalMenuVisible( bool visible )
	{
		UI_GlobalMenu globalMenu = Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>();
		if ( globalMenu == null )
			return;
		TweensPlayer player = globalMenu.gameObject.GetComponent<TweensPlayer>();
		if ( player == null )
			return;
		player.PlayTween_Children( UITweener.ActionType.Show, !visible );
	}

	void initScenarioLobby()
	{
		Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>( "GlobalMenu" ).SetMode( UI_GlobalMenu.Mode.Scenario );

		//? 다시하기에서 왔는지 확인하고 
		Singleton<PlayDataManager>.Instance.RestartGame = false;

		SetVisibleUI( LobbyMode.ScenarioLobby, true );

		UI_ScenarioLobby lobby = _lobbyUI[ ( int )LobbyMode.ScenarioLobby ] as UI_ScenarioLobby;
		lobby.Refresh();

		Singleton<UIManager>.Instance.CreateUI( "LineNotice", true, true, null, true );

		//? 스탁스탁 ID 위치연동에 따라 책장 드르륵 있을때 초기화  안하면 찾을 수 없다고 난다. 세기상 밭으? #. #.
		Singleton<StageManager>.Instance.currentStageId = -1;

		// A new ScenarioLobbyManager object is created on each entry, and Init is then reached
		// through its singleton.
		GameObject obj = new GameObject( "ScenarioLobbyManager" );
		obj.AddComponent<ScenarioLobbyManager>();

		Singleton<ScenarioLobbyManager>.Instance.Init();
		Singleton<ScenarioLobbyManager>.Instance.MapSelectable = true;

		// SelectStageObjects and its UI_BookShelf are used without null checks, so both must exist
		// in the scene. The book is set to not appeared here and to appeared again in
		// releaseScenarioLobby.
		GameObject selectStageObject = GameObject.Find( "SelectStageObjects" );

		UI_BookShelf bookShelf = selectStageObject.GetComponent<UI_BookShelf>();
		bookShelf.enabled = true;
		bookShelf._touchEnable = true;
		bookShelf.SetBookAppeared( false );
	}

	void InitBossLobby()
	{
		Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>( "GlobalMenu" ).SetMode( UI_GlobalMenu.Mode.Boss );

		//? 다시하기에서 왔는지 확인하고 
		Singleton<PlayDataManager>.Instance.RestartGame = false;

		SetVisibleUI( LobbyMode.BossLobby, true );

		UI_BossLobby lobby = _lobbyUI[ ( int )LobbyMode.BossLobby ] as UI_BossLobby;
		lobby.Initialize();
	}

	void InitScoreChallengeLobby()
	{
		Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>( "GlobalMenu" ).SetMode( UI_GlobalMenu.Mode.ScoreCahllenge );

		Singleton<PlayDataManager>.Instance.RestartGame = false;

		SetVisibleUI( LobbyMode.ScoreChallengeLobby, true );

		UI_GambleLobby lobby = _lobbyUI[ ( int )LobbyMode.ScoreChallengeLobby ] as UI_GambleLobby;
		lobby.Initialize();
	}

	/// <summary>
	/// Copies the lobby camera's pose to the 3D stage-select camera so it starts from the path's
	/// end point. It then turns on the stage-select and hero card cameras and turns off the lobby
	/// camera, all of which releaseScenarioLobby reverses.
	/// </summary>
	private void initScenarioLobbyCamera()
	{
		Camera cameraScenario = _lobbyCamera;
		Singleton<UIManager>.Instance.uiSelectStage3dCamera.transform.position = cameraScenario.transform.position;
		Singleton<UIManager>.Instance.uiSelectStage3dCamera.transform.rotation = cameraScenario.transform.rotation;
		Singleton<UIManager>.Instance.UISelectCameraPosUpdated();

		Singleton<UIManager>.Instance.uiSelectStage3dCamera.gameObject.SetActive( true );
		Singleton<UIManager>.Instance.uiSelectStage2dCamera.gameObject.SetActive( true );
		Singleton<UIManager>.Instance.heroCardCamera.gameObject.SetActive( true );
		_lobbyCamera.gameObject.SetActive( false );
	}

	/// <summary>
	/// Runs on every exit from the scenario lobby. It turns off the stage-select cameras, puts the
	/// select camera animator back at its source position, stops its tween, clears the sketch
	/// effect and closes the bookshelf, then turns the lobby camera back on.
	/// </summary>
	private void releaseScenarioLobby( bool onDestroy )
	{
		//? ui release.
		if ( onDestroy )
			UIDestroy( LobbyMode.ScenarioLobby );
		else
			SetVisibleUI( LobbyMode.ScenarioLobby, false );


		Singleton<UIManager>.Instance.DestroyUI( "LineNotice" );

		NGUITools.SetActive( Singleton<UIManager>.Instance.uiSelectStage3dCamera.gameObject, false );
		NGUITools.SetActive( Singleton<UIManager>.Instance.uiSelectStage2dCamera.gameObject, false );
		Singleton<UIManager>.Instance.heroCardCamera.gameObject.SetActive( false );


		Singleton<UIManager>.Instance.selectStageCameraAnim.SetBool( "Zoom_01", false );
		Singleton<UIManager>.Instance.selectStageCameraAnim.transform.position = Singleton<UIManager>.Instance.selectStageCameraSrcPos;

		LTweenMotionPlayer tween = Singleton<UIManager>.Instance.selectStageCameraAnim.GetComponent<LTweenMotionPlayer>();
		if ( tween != null )
			tween.Stop();

		FX_Sketch sketch = Singleton<UIManager>.Instance.uiSelectStage3dCamera.GetComponent<FX_Sketch>();
		if ( null != sketch )
		{
			sketch.Blend = 0.0f;
			sketch.enabled = false;
		}

		//? 책장 닫아주기...
		GameObject selectStage = GameObject.Find( "SelectStageObjects" );
		if ( null != selectStage )
		{
			UI_BookShelf bookShelf = selectStage.GetComponent<UI_BookShelf>();
			if ( bookShelf != null )
			{
				bookShelf.CloseBookShelf();
				bookShelf.SetBookAppeared( true );
				bookShelf._touchEnable = false;
			}
		}

		_lobbyCamera.gameObject.SetActive( true );

		init = false;
	}

	private void releaseBossLobby( bool onDestroy )
	{
		//? ui release.
		if ( onDestroy )
			UIDestroy( LobbyMode.BossLobby );
		else
			SetVisibleUI( LobbyMode.BossLobby, false );


		// The sub-UI is hidden after the lobby UI itself has been hidden or destroyed.
		UI_BossLobby ui = ( UI_BossLobby )_lobbyUI.FindItem_Index<UIBase>( ( int )LobbyMode.BossLobby );
		if ( ui != null )
		{
			ui.SetVisibleSubUI( false );
		}

		init = false;
	}

	private void releaseScoreChallengeLobby( bool onDestroy )
	{
		if ( onDestroy )
			UIDestroy( LobbyMode.ScoreChallengeLobby );
		else
			SetVisibleUI( LobbyMode.ScoreChallengeLobby, false );

		UI_GambleLobby ui = ( UI_GambleLobby )_lobbyUI.FindItem_Index<UIBase>( ( int )LobbyMode.ScoreChallengeLobby );
		if ( ui != null )
		{
			ui.SetVisibleSubUI( false );
		}

		init = false;
	}

	private void initCastleDefenseLobby()
	{
		Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>( "GlobalMenu" ).SetMode( UI_GlobalMenu.Mode.CastleDefense );

		SetVisibleUI( LobbyMode.CastleDefenseLobby, true );

		UI_CastleDefenseLobby ui = _lobbyUI[ ( int )LobbyMode.CastleDefenseLobby ] as UI_CastleDefenseLobby;
		ui.GetComponent<UI_CastleDefenseLobby>().Initialize();
	}
	/// <summary>
	/// Sets the main lobby sky texture to the thumbnail of the castle defense stage number held in
	/// NetDataManager. Returns if the sky object or the stage data is missing.
	/// </summary>
	private void castleDefenseBackgroundUpdate()
	{
		GameObject mainLobbyBackgroundObject = GameObject.Find( "MainLobby_Sky" );
		if ( mainLobbyBackgroundObject == null )
			return;

		StageData stage = Singleton<GameDataManager>.Instance.StageTable.GetStageData( Singleton<NetDataManager>.Instance.CastleDefense.stageNo );
		if ( stage == null )
			return;

		// The path is the thumbnail folder followed by the stage's mapThumbnail name.
		Texture tex = ProjectA.Util.ResourceLoad<Texture>( Singleton<GameFramework>.Instance.GetResourceType(), "5.Textures/3.UI/Scenario/Background/Thumbnail/" + stage.mapThumbnail );

		Renderer mainLobbyBackground = mainLobbyBackgroundObject.GetComponent<Renderer>();
		if ( mainLobbyBackground != null )
		{
			// Renderer.material gives this renderer its own material instance, so only the sky
			// object changes.
			mainLobbyBackground.material.mainTexture = tex;
		}
	}

	/// <summary>
	/// Castle defense pop-ups are destroyed by name before the lobby UI itself is hidden or
	/// destroyed.
	/// </summary>
	private void releaseCastleDefenseLobby( bool onDestroy )
	{
		//? 상귀개 Ui 삭제.
		Singleton<UIManager>.Instance.DestroyUI( "CastleDefenseBarracks" );
		Singleton<UIManager>.Instance.DestroyUI( "CastleDefenseRanking" );
		Singleton<UIManager>.Instance.DestroyUI( "HeroDetailInfo" );

		//? ui release.
		if ( onDestroy )
			UIDestroy( LobbyMode.CastleDefenseLobby );
		else
			SetVisibleUI( LobbyMode.CastleDefenseLobby, false );

		UI_CastleDefenseLobby ui = ( UI_CastleDefenseLobby )_lobbyUI.FindItem_Index<UIBase>( ( int )LobbyMode.CastleDefenseLobby );
		// The sub-UI is hidden only when the lobby's _playHideLobby flag is false.
		if ( ui._playHideLobby == false )
			ui.SetVisibleSubUI( false );

		init = false;
	}


	/// <summary>
	/// Destroys the UI by name only; the _lobbyUI slot keeps its reference.
	/// </summary>
	private void UIDestroy( LobbyMode lobbyMode )
	{
		Singleton<UIManager>.Instance.DestroyUI( _lobbyUIName[ ( int )lobbyMode ] );
	}
	/// <summary>
	/// Waits _destroyTime, 3 seconds, then destroys the named UI if UIManager still exists and
	/// clears the pending state.
	/// </summary>
	private IEnumerator corutineUIDestroy( string uiName )
	{
		_reserveDestoryUIName = uiName;

		yield return new WaitForSeconds( _destroyTime );

		if ( Singleton<UIManager>.IsExistInstance() )
			Singleton<UIManager>.Instance.DestroyUI( uiName );

		_corDestroyUI = null;
		_reserveDestoryUIName = string.Empty;
	}

	/// <summary>
	/// Any earlier pending destroy is carried out at once before the new one is scheduled, so at
	/// most one is pending.
	/// </summary>
	private void reserveUIDestroy( string uiName )
	{
		UIDestroyimmediately();
		_corDestroyUI = StartCoroutine( corutineUIDestroy( uiName ) );
	}

	/// <summary>
	/// Stops the pending coroutine and destroys its UI right away. Does nothing when no destroy is
	/// pending.
	/// </summary>
	private void UIDestroyimmediately()
	{
		if ( _corDestroyUI != null )
		{
			StopCoroutine( _corDestroyUI );
			_corDestroyUI = null;
			if ( !Singleton<UIManager>.IsExistInstance() )
				return;
			Singleton<UIManager>.Instance.DestroyUI( _reserveDestoryUIName );
			_reserveDestoryUIName = string.Empty;
		}
	}
	#endregion Action Mode Controller.



	#region Sound Manager.
	public void PlayLobbyBGM( LobbyMode mode )
	{
		StartCoroutine( coPlayLobbyBGM( mode ) );
	}

	/// <summary>
	/// After 0.1 seconds, maps the lobby mode to its game mode type, with ScoreChallenge mapped to
	/// GambleLobby. It then plays that type's BGM with 0 as the second argument. Any mode not
	/// listed falls back to Lobby.
	/// </summary>
	private IEnumerator coPlayLobbyBGM( LobbyMode mode )
	{
		yield return new WaitForSeconds( 0.1f );
		GameModeType type = GameModeType.Lobby;
		switch ( mode )
		{
			case LobbyMode.MainLobby:
				type = GameModeType.Lobby;
				break;
			case LobbyMode.ScenarioLobby:
				type = GameModeType.ScenarioLobby;
				break;
			case LobbyMode.CastleDefenseLobby:
				type = GameModeType.CastleDefenseLobby;
				break;
			case LobbyMode.BossLobby:
				type = GameModeType.BossLobby;
				break;
			case LobbyMode.ScoreChallengeLobby:
				type = GameModeType.GambleLobby;
				break;
		}

		string bgmName = Singleton<SoundManager>.Instance.GetGameModeBGM( type );
		Singleton<SoundManager>.Instance.PlayBGM( bgmName, 0.0f );
	}

	#endregion


	#region UI

	/// <summary>
	/// UI names in LobbyMode order; the ScoreChallengeLobby slot uses the name GambleLobby.
	/// </summary>
	private readonly string[] _lobbyUIName =
	{
		"Lobby",
		"ScenarioLobby",
		"CastleDefenseLobby",
		"BossLobby",
		"GambleLobby"
	};

	private UIBase[] _lobbyUI = new UIBase[ ( int )LobbyMode.Count ];
	/// <summary>
	/// Holds at most one delayed-disable coroutine per mode, at the mode's index.
	/// </summary>
	private Coroutine[] _lobbyUIDelayDisable = new Coroutine[ ( int )LobbyMode.Count ];

	/// <summary>
	/// Activates the object first so its tweens can play, then plays Show with !visible as the
	/// second argument. Hiding also schedules deactivation after 5 seconds. Showing cancels any
	/// pending deactivation through SetEnableUI.
	/// </summary>
	public void SetVisibleUI( LobbyMode lobbyMode, bool visible )
	{
		UIBase ui = _lobbyUI[ ( int )lobbyMode ];
		if ( ui == null )
			return;

		SetEnableUI( lobbyMode, true );

		TweensPlayer player = ui.gameObject.GetComponent<TweensPlayer>();
		if ( player != null )
			player.PlayTween_Children( UITweener.ActionType.Show, !visible );

		if ( !visible )
			startDelayDisable( lobbyMode );
	}

	/// <summary>
	/// A new delayed disable replaces any pending one for the same mode.
	/// </summary>
	private void startDelayDisable( LobbyMode lobbyMode )
	{
		stopDelayDisable( lobbyMode );
		_lobbyUIDelayDisable[ ( int )lobbyMode ] = StartCoroutine( coDelayDisableUI( lobbyMode, 5.0f ) );
	}

	/// <summary>
	/// With an empty slot, it clears its handle without waiting.
	/// </summary>
	private IEnumerator coDelayDisableUI( LobbyMode lobbyMode, float time )
	{
		UIBase ui = _lobbyUI[ ( int )lobbyMode ];
		if ( ui != null )
		{
			yield return new WaitForSeconds( time );
			SetEnableUI( lobbyMode, false );
		}
		_lobbyUIDelayDisable[ ( int )lobbyMode ] = null;
	}

	public void SetEnableUI( LobbyMode lobbyMode, bool enable )
	{
		// Cancelling first stops an older delayed disable from overriding this call later.
		stopDelayDisable( lobbyMode );

		UIBase ui = _lobbyUI[ ( int )lobbyMode ];
		if ( ui == null )
			return;

		ui.gameObject.SetActive( enable );
	}

	private void stopDelayDisable( LobbyMode lobbyMode )
	{
		Coroutine cor = _lobbyUIDelayDisable[ ( int )lobbyMode ];
		if ( cor != null )
		{
			StopCoroutine( cor );
			_lobbyUIDelayDisable[ ( int )lobbyMode ] = null;
		}
	}

	#endregion UI

	/// <summary>
	/// Cancels the pending UpdateFromTitleState call so it cannot run after the object is gone.
	/// </summary>
	private void OnDestroy()
	{
		if ( IsInvoking( "UpdateFromTitleState" ) )
		{
			CancelInvoke( "UpdateFromTitleState" );
		}
	}
	/// <summary>
	/// Sized by the number of LobbyEventType names, four, and indexed by each value's integer.
	/// </summary>
	private bool[] _receivedEventData = new bool[ Enum.GetNames( typeof( LobbyEventType ) ).Length ];
	public enum LobbyEventType
	{
		Notice = 0,
		AttendEvent,
		GroupEvent,
		CheckAttendEvent,
	}
	/// <summary>
	/// Waits for the Notice flag, then until no event image popup is open, then for the AttendEvent
	/// and CheckAttendEvent flags. It then opens DailyEvents when the stored day of year differs
	/// from today's or new attend events have arrived. For example, a stored day 40 against a
	/// current day 41 shows the popup. The time is written with ToString and read back with
	/// DateTime.Parse, both in the current culture, and defaults to one day before now in UTC.
	/// </summary>
	private IEnumerator coCheckEvent()
	{
		while ( false == _receivedEventData[ ( int )LobbyEventType.Notice ] )
			yield return null;

		while ( null != Singleton<UIManager>.Instance.GetUI<UI_EventImagePopup>() )
			yield return null;

		string _prefsName = "LastShowDailyEvent";
		string _stringLastShowDailyEvent = PlayerPrefs.GetString( _prefsName, DateTime.UtcNow.Add( new System.TimeSpan( -1, 0, 0, 0 ) ).ToString() );
		DateTime _lastShowDailyEvent = DateTime.Parse( _stringLastShowDailyEvent );

		while ( false == _receivedEventData[ ( int )LobbyEventType.AttendEvent ] ||
			false == _receivedEventData[ ( int )LobbyEventType.CheckAttendEvent ] )
		{
			yield return null;
		}


		// 날짜 체크부터
		// 현재 출석/접속 이벤트가 있으면
		if ( _lastShowDailyEvent.DayOfYear != DateTime.UtcNow.DayOfYear || Singleton<NetDataManager>.Instance.ClientEvent.receivedNewAttendEvent.Count > 0 )
		{
			// 마지막 본시간이 오늘이 아니었다면
			UI_DailyEvents _dailyEvent = Singleton<UIManager>.Instance.CreateUI<UI_DailyEvents>( "DailyEvents", false, true, null, true );
			if ( null != _dailyEvent )
				_dailyEvent.Initialize();

			// 셋데이트
			PlayerPrefs.SetString( _prefsName, DateTime.UtcNow.ToString() );
		}
	}

	/// <summary>
	/// Resets every flag, so the coroutines waiting on these flags block again until
	/// SetReceiveEventData is called.
	/// </summary>
	public void ClearReceiveEventData()
	{
		for ( int i = 0; i < _receivedEventData.Length; ++i )
		{
			_receivedEventData[ i ] = false;
		}
	}

	/// <summary>
	/// Marks one event type as received, which releases the coroutines polling that flag.
	/// </summary>
	public void SetReceiveEventData( LobbyEventType eventType )
	{
		_receivedEventData[ ( int )eventType ] = true;
	}
}
