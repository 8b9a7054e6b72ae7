/*
 * Drives the main lobby's mode entry buttons. Each mode gets a wrapper object that binds a
 * serialized group of widgets, decides from play data whether the mode is usable, and redraws
 * icons, timers and rank labels from its manager singleton. Initialize, run from OnEnable,
 * rebuilds the wrappers in the order Scenario, CastleDefense, ScoreChallenge, subscribes them to
 * manager events and sets each button's state; OnDisable and OnDestroy unsubscribe them again.
 * When a mode unlocks for the first time, a coroutine plays staggered tween effects under an input
 * blocker, and named Invoke callbacks mark each effect as seen and re-apply the button state.
 * Click handlers ignore input while the lobby is moving, then either switch the lobby mode or open
 * a popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ProjectA;
using LitJson;
using UnityEngine.SceneManagement;

public class UI_Lobby : UIBase
{
    /// <summary>
    /// Argument value that moveToScenarioScene checks for before reloading the lobby into the
    /// scenario view.
    /// </summary>
    public const string _MoveToScenario = "MoveToScenario";

    /// <summary>
    /// These values are also indices into _modeButtonList, so their order must match the order in
    /// which Initialize adds wrappers; the open-effect finishers rely on this.
    /// </summary>
    public enum ModeButtonType
    {
        Scenario,
        CastleDefense,
        ScoreChallenge
    }

    [SerializeField]
    UILink_ScenarioInfo _ScenarioUILink;

    [SerializeField]
    UILink_CastleDefense _CastleDefenseUILink;

    [SerializeField]
	UILink_ScoreChallenge _ScoreChallengeUILink;

	/// <summary>
	/// Seconds waited after one mode's open effect before the next one starts in
	/// _PlayContentsOpenFx. The same value is subtracted from the 1.5 second finish delay to get
	/// the final wait.
	/// </summary>
	public float ContentsOpenFxDelay = 0.5f;

	/// <summary>
	/// Rebuilt in Initialize with one wrapper per mode and indexed by ModeButtonType.
	/// </summary>
	List<ModeButtonBase> _modeButtonList = new List<ModeButtonBase>();

	/// <summary>
	/// Widget references shared by every mode button, and the only ones SetActiveButton touches.
	/// _DeactivateParent may be left empty because it is null-checked; the other three are used
	/// directly.
	/// </summary>
	[System.Serializable]
    class UILink_LobbyButton
    {
		public UIButton _EnterButton;
		public UISprite _ButtonIcon;
		public GameObject _InfoParent;
		public GameObject _DeactivateParent;
    }

	/// <summary>
	/// Scenario widgets: the stage label, one object per scroll icon, and the countdown label that
	/// is visible when no scroll is left.
	/// </summary>
	[System.Serializable]
    class UILink_ScenarioInfo : UILink_LobbyButton
    {
        public UILabel _StageNumber;
        public GameObject[] _ArrayScroll;
        public UILabel _RemainTime;
    }

	/// <summary>
	/// Castle defense widgets. _GroupInfo, _CalculationClosing and _CalculationResult are the
	/// alternative panels chosen by league state.
	/// </summary>
	[System.Serializable]
    class UILink_CastleDefense : UILink_LobbyButton
    {
        public UILabel _Rank;
		public GameObject[] _ArraySword;
        public UILabel _CloseMessage;
        public UILabel _CalculationClosingTime;
        public UILabel _RemainTime;

        public GameObject _GroupInfo;
        public GameObject _NewIcon;
        public GameObject _CalculationClosing;
        public GameObject _CalculationResult;
        public UISprite _CastleDefenseIcon;
    }

	/// <summary>
	/// Boss mode widgets. Like the castle defense group, they switch between an info panel, a
	/// calculating panel and a result panel.
	/// </summary>
	[System.Serializable]
    class UILink_Boss : UILink_LobbyButton
    {
        public UISprite _Grade;
        public UILabel _StageNumber;
        public GameObject[] _ArrayBossTicket;
        public UILabel _calculateMessage;
        public UILabel _CloseMessage;
        public UILabel _RemainTime;

        public GameObject _GroupInfo;
        public GameObject _NewIcon;
        public GameObject _CalculationClosing;
        public UILabel _CalculationClosingTime;
        public GameObject _CalculationResult;
    }

	/// <summary>
	/// Score challenge widgets. Each time label belongs to one gamble state, and only the label for
	/// the current state is kept active.
	/// </summary>
	[System.Serializable]
    class UILink_ScoreChallenge : UILink_LobbyButton
    {
        public UILabel _PreparingTime;
        public UILabel _ProceedingTime;
        public UILabel _ProceedingRank;
        public UILabel _DisableInfo;
        public UILabel _ProcessingTime;
        public UILabel _ProcessingRank;
        public UILabel _SeeResultTime;
        public UILabel _SeeResultRank;
        public UISprite _ScoreChallengeIcon;
    }


    /// <summary>
    /// Base class for the per-mode wrappers. The lobby calls Initialize and then
    /// SetActiveButton(CheckEnable()) once, calls UpdateInfo when it needs a redraw, calls Update
    /// every frame and calls OnDisable on release. Subclasses override only the hooks their mode
    /// needs.
    /// </summary>
    abstract class ModeButtonBase
    {
		protected readonly UI_Lobby _lobby;
		public abstract UILink_LobbyButton _buttonInfo { get; }

		public abstract void UpdateInfo( bool active );

		public ModeButtonBase(UI_Lobby lobby)
		{
			_lobby = lobby;
		}

        /// <summary>
        /// Applies the enabled or disabled look to the shared widgets, then lets the subclass
        /// redraw its own details through UpdateInfo.
        /// </summary>
        public void SetActiveButton(bool active)
        {
            UILink_LobbyButton button = _buttonInfo;
            
            button._EnterButton.enabled = active;

            button._InfoParent.SetActive(active);
            // The disabled overlay is optional. Its alpha is forced back to 1 so that an overlay
            // left transparent still shows once the button is disabled.
            if (button._DeactivateParent)
            {
                button._DeactivateParent.SetActive(!active);
                UIRect rect = button._DeactivateParent.GetComponent<UIRect>();
                if(rect != null)
                {
                    rect.alpha = 1f;
                }
            }
            // Turning off the collider stops taps from reaching the button, on top of disabling
            // the UIButton script.
            Collider co = button._EnterButton.GetComponent<Collider>();
            co.enabled = active;

            if(active)
            {
                // The second argument makes the colour state apply immediately instead of blending
                // toward it.
                button._EnterButton.SetState( UIButtonColor.State.Normal, true);
            }
            else
            {
                button._EnterButton.SetState( UIButtonColor.State.Disabled, true);
            }

            UpdateInfo( active );
        }

		public virtual void Initialize() { }
		public virtual void OnEnable() { }
		public virtual void OnDisable() { }
		public virtual bool CheckEnable() { return true; }
		public virtual void Update() { }
    }


	/// <summary>
	/// Scenario button: shows the latest unlocked stage number and the scroll count, plus a
	/// countdown while no scrolls remain. It is refreshed by ScrollManager events rather than by
	/// polling.
	/// </summary>
	class ScenarioButton : ModeButtonBase
    {
		Coroutine _remainTimeCoroutine;
		UILink_ScenarioInfo _uiLink;

		public ScenarioButton( UILink_ScenarioInfo uiLink, UI_Lobby lobby) : base( lobby )
		{
			_uiLink = uiLink;
		}

		public override UILink_LobbyButton _buttonInfo
        {
            get { return _uiLink; }
        }

		public override void Initialize()
        {
            // Removing each handler before adding it keeps exactly one subscription, even if
            // Initialize runs more than once on this wrapper.
            if(ScrollManager.IsExistInstance())
            {
                ScrollManager.Instance.updateScrollListener -= updateScroll;
                ScrollManager.Instance.updateScrollListener += updateScroll;
				ScrollManager.Instance.updateScrollRemainTimeListener -= updateScrollRemainTime;
				ScrollManager.Instance.updateScrollRemainTimeListener += updateScrollRemainTime;				
            }
        }

		/// <summary>
		/// The lobby's release calls this before the wrappers are replaced, so discarded wrappers
		/// stop receiving scroll events.
		/// </summary>
		public override void OnDisable()
		{
			if( ScrollManager.IsExistInstance () )
			{
				ScrollManager.Instance.updateScrollListener -= updateScroll;
				ScrollManager.Instance.updateScrollRemainTimeListener -= updateScrollRemainTime;
			}
		}

		void updateScrollRemainTime(int remainTime)
		{
			// Splits whole seconds into minutes and seconds. For example, 125 gives min 2 and sec
			// 5, shown as "02:05".
			int min = remainTime / 60;
            int sec = (remainTime - (min * 60));
            string timeString = string.Format("{0:00}:{1:00}", min, sec);

            _uiLink._RemainTime.text = timeString;
		}

		public override bool CheckEnable()
		{
			// The scenario button is gated on the Begin content category of play data.
			return Singleton<PlayDataManager>.Instance.GetContentOpenState(eContentActivationCategory.ContentActivationCategory_Begin);
		}

        public override void UpdateInfo(bool active)
        {
            // Falls back to 0 when there is no unlocked stage yet, or when its stage data is not
            // found.
            int stageOrderId = 0;
            if(Singleton<PlayDataManager>.Instance.LatestUnlockedStage != null)
            {
                StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData( Singleton<PlayDataManager>.Instance.LatestUnlockedStage.stageGuid );
                if(stageData != null)
                    stageOrderId = stageData.orderId;
            }
            string text = string.Format( Singleton<GameDataManager>.Instance.textDataHandler.GetText( TextType.TEXT_MESSAGE_179 ),  stageOrderId);
            _uiLink._StageNumber.text = text;

            // The scroll icons and countdown are redrawn here as well, so the button is correct
            // before the next ScrollManager event arrives.
            updateScroll();
			updateScrollRemainTime((int)ScrollManager.Instance.GetRemainTime());
        }

        void updateScroll()
        {
            short scroll = ScrollManager.Instance.scroll;
            // Shows the first scroll icons up to the current count and hides the rest. With 2
            // scrolls and 5 icons, indexes 0 and 1 are visible. Empty array slots are skipped.
            for (int i = 0; i < _uiLink._ArrayScroll.Length; ++i)
            {
                if (_uiLink._ArrayScroll[i] == null)
                    continue;

                if (i < scroll)
                {
                    _uiLink._ArrayScroll[i].gameObject.SetActive(true);
                }
                else
                {
                    _uiLink._ArrayScroll[i].gameObject.SetActive(false);
                }
            }

            // The countdown label is visible only when the scroll count is zero or below.
            if (scroll > 0)
            {
                _uiLink._RemainTime.gameObject.SetActive(false);
            }
            else
            {
                _uiLink._RemainTime.gameObject.SetActive(true);
            }
        }
    }


	/// <summary>
	/// Castle defense button: redraws sword icons, rank and league panels in response to
	/// CastleDefenseManager events, based on the last league state it received.
	/// </summary>
	class CastleDefenseButton : ModeButtonBase
    {
		UILink_CastleDefense _uiLink;

		/// <summary>
		/// Last active flag passed to UpdateInfo. updateCloseRemainTime compares against it so that
		/// SetActiveButton runs only when the flag changes.
		/// </summary>
		bool _preActiveState = false;
		/// <summary>
		/// Cached copy of the manager's league state. updateLeagueState writes it; UpdateInfo and
		/// updateLeagueCloseTIme read it.
		/// </summary>
		LeagueState _leagueState;
		public CastleDefenseButton(UILink_CastleDefense uiLink, UI_Lobby lobby) : base( lobby )
		{
			_uiLink = uiLink;
		}

		public override UILink_LobbyButton _buttonInfo
        {
            get { return _uiLink; }
        }

        public override void Initialize()
        {
			if( CastleDefenseManager.IsExistInstance() )
			{
				// These are add-only subscriptions. OnDisable removes all four, and release calls
				// OnDisable before Initialize creates new wrappers.
				CastleDefenseManager.Instance.AddChangeSwordListener(updateSword);
				CastleDefenseManager.Instance.AddUpdateLeagueCloseTime(updateLeagueCloseTIme);
				CastleDefenseManager.Instance.AddChangeLeagueStateListener(updateLeagueState);
				CastleDefenseManager.Instance.AddUpdateSwordRemainTimeListener ( updateSwordRemainTime );

                _uiLink._NewIcon.gameObject.SetActive(true);
                // The label's own text serves as the format template. It is filled with the stage
                // order number that unlocks this mode, and the result replaces the text.
                _uiLink._CloseMessage.text = string.Format(_uiLink._CloseMessage.text, Singleton<GameDataManager>.Instance.GameConstant.constantData.CastleDefense.DefActivationStageOrderNumber);
				_leagueState = CastleDefenseManager.Instance.leagueState;
			}
        }

		public override void OnEnable()
		{
		}

		public override void OnDisable()
        {
			if (CastleDefenseManager.IsExistInstance())
            {
				CastleDefenseManager.Instance.SubChangeSwordListener(updateSword);
				CastleDefenseManager.Instance.SubUpdateLeagueCloseTime(updateLeagueCloseTIme);
				CastleDefenseManager.Instance.SubChangeLeagueStateListener(updateLeagueState);
				CastleDefenseManager.Instance.SubUpdateSwordRemainTimeListener(updateSwordRemainTime);
            }
        }

		void updateSword(int curSword, int maxSword)
		{
			// Same pattern as the scroll icons: the first curSword icons are shown. For example, 3
			// swords light indexes 0 to 2.
			for( int i=0; i<_uiLink._ArraySword.Length; ++i)
			{
				if(i < curSword)
				{
					_uiLink._ArraySword[i].gameObject.SetActive(true);
				}
				else
				{
					_uiLink._ArraySword[i].gameObject.SetActive(false);
				}
            }

			// As with scrolls, the sword countdown appears only at zero swords.
			if (curSword > 0)
			{
                _uiLink._RemainTime.gameObject.SetActive(false);
            }
			else
			{
                _uiLink._RemainTime.gameObject.SetActive(true);
            }
		}

		void updateSwordRemainTime(int remainTime)
        {
            int min = remainTime / 60;
            int sec = (remainTime - (min * 60));
            string timeString = string.Format("{0:00}:{1:00}", min, sec);

            _uiLink._RemainTime.text = timeString;
        }

        /// <summary>
        /// Calls SetActiveButton only when CheckEnable differs from the state last drawn by
        /// UpdateInfo, so nothing is redrawn when availability has not changed.
        /// </summary>
        void updateCloseRemainTime(long remainTime)
        {
            bool active = CheckEnable();
			if(_preActiveState != active)
			{
                SetActiveButton(active);
			}
        }

		void updateLeagueCloseTIme(long closeTime, long calculationTime)
		{
			// Ignored unless the league is calculating. Only calculationTime is used.
			if (_leagueState != LeagueState.Calculation) return;

			// The seconds value is written into TimeParser's static calc_sec and read back through
			// mins and secs on the next line, so the two steps belong together.
			TimeParser.calc_sec = (long)calculationTime;
			_uiLink._CalculationClosingTime.text = string.Format("{0:00}:{1:00}", TimeParser.mins, TimeParser.secs);
		}

		void updateLeagueState(LeagueState state)
		{
			// Each league state change re-evaluates availability and redraws the whole button.
			_leagueState = state;
			UpdateInfo( CheckEnable() );
		}

		public override void UpdateInfo(bool active)
		{
			// Recorded before any branch so that updateCloseRemainTime compares against the last
			// drawn state.
			_preActiveState = active;
			if (!active)
			{
				// The close message stays hidden only when the mode is open and its open effect
				// has already played. Otherwise it tells the player what unlocks the mode.
				bool isActivationCategory = (Singleton<CastleDefenseManager>.Instance.isDefModeOpen () && Singleton<PlayDataManager>.Instance.GetOpenFx_CastleDefense() != 0);
                _uiLink._CloseMessage.gameObject.SetActive(!isActivationCategory);
                Util.SetActiveByActiveSelf ( _uiLink._CalculationClosing, false );
				Util.SetActiveByActiveSelf( _uiLink._CalculationResult, false );
				Util.SetActiveByActiveSelf( _uiLink._GroupInfo, false );
				// A black icon marks the locked mode; the active path below restores white.
				_uiLink._CastleDefenseIcon.color = Color.black;
				return;
			}
			_uiLink._CastleDefenseIcon.color = UnityEngine.Color.white;

            // InPlay and None both show the normal info group, while Calculation and Close each
            // show their own panel, so exactly one of the three is active.
            bool isCalculationCompleted = ((_leagueState == LeagueState.InPlay) || (LeagueState.None == _leagueState));
            bool isCalculation = (LeagueState.Calculation == _leagueState);
            bool isClose = (LeagueState.Close == _leagueState);

            _uiLink._CalculationClosing.SetActive(isCalculation);
            _uiLink._CalculationResult.SetActive(isClose);

            _uiLink._GroupInfo.gameObject.SetActive(isCalculationCompleted);

            long rank = Singleton<NetDataManager>.Instance.CastleDefense.rank;
			// A rank of zero or below is shown as "-".
			_uiLink._Rank.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(TextType.TEXT_DEFENCE_78001, rank <= 0 ? "-" : rank.ToString () );
			// Swords and countdown are refreshed only while the info group is visible, that is, in
			// the InPlay or None state.
			if(_uiLink._GroupInfo.gameObject.activeSelf == true)
			{
				updateSword (CastleDefenseManager.Instance.GetSword (), CastleDefenseManager.Instance.GetMaxSword ());
				updateSwordRemainTime ((int)CastleDefenseManager.Instance.GetSwordRemainTime () );
			}
		}

		public override bool CheckEnable()
		{
			// Requires the mode to be open and its open-effect flag to be non-zero.
			// onFinishedTweener_CastleDefense sets that flag to 1, so a newly unlocked mode stays
			// disabled until its effect finishes.
			if (false == Singleton<PlayDataManager>.Instance.isOpenDefCastleMode() || Singleton<PlayDataManager>.Instance.GetOpenFx_CastleDefense() == 0)
			    return false;

			return true;
		}
	}

	/// <summary>
	/// Boss button: reacts to BossManager state and ticket events. While a calculation period is
	/// running, it polls the remaining time every frame through Update.
	/// </summary>
	class BossButton : ModeButtonBase
    {
		UILink_Boss _uiLink;

		bool _preActiveState = false;
		/// <summary>
		/// Set once UpdateInfo enters the calculation branch. From then on, Update only refreshes
		/// the countdown.
		/// </summary>
		bool isCalulationTime;
		public BossButton(UILink_Boss uiLink, UI_Lobby lobby) : base( lobby )
		{
			_uiLink = uiLink;
		}

		public override UILink_LobbyButton _buttonInfo
        {
            get { return _uiLink; }
        }

        public override void Initialize()
        {
			if( BossManager.IsExistInstance() )
			{
                _uiLink._NewIcon.gameObject.SetActive(true);
                _uiLink._CloseMessage.text = string.Format(_uiLink._CloseMessage.text, Singleton<GameDataManager>.Instance.GameConstant.constantData.Boss.ActivationStageOrderNumber);
                BossManager.Instance.AddChangeBossStateListener(updateChangeBossState);
                BossManager.Instance.AddChangeBossTicketListener(updateBossTicket);
			}
        }

		public override void OnDisable()
        {
			if (BossManager.IsExistInstance())
            {
                BossManager.Instance.SubChangeBossStateListener(updateChangeBossState);
                BossManager.Instance.SubChangeBossTicketListener(updateBossTicket);
            }
        }
    
		/// <summary>
		/// While not yet counting down, this polls every frame and redraws once the mode is enabled
		/// and BossManager reports a calculation period.
		/// </summary>
		public override void Update()
		{
            if (isCalulationTime)
            {
                updateRemainCalculationTime();
            }
            else
            {
                bool active = CheckEnable();
                if (active)
                {
                    if (BossManager.Instance.IsCalculationTime())
                    {
                        UpdateInfo(active);
                    }
                }
            }
		}

		public override void UpdateInfo(bool active)
		{
			_preActiveState = active;
			if (!active)
			{
				// The close message is hidden when boss mode is open. The calculation message is
				// always hidden while the button is disabled.
				bool isActivationCategory = BossManager.Instance.isBossModeOpen ();
                _uiLink._CloseMessage.gameObject.SetActive(!isActivationCategory);
				_uiLink._calculateMessage.gameObject.SetActive (false);
				return;
			}

			Color color = UnityEngine.Color.white;
			BossInfo bossInfo = Singleton<NetDataManager>.Instance.Boss;
			// Pending results for either boss take priority over a running calculation period,
			// which in turn takes priority over the normal info view.
			if (bossInfo.needCalOriginalBoss || bossInfo.needCalScenarioBoss) {
				_uiLink._CalculationResult.SetActive (true);
				_uiLink._CalculationClosing.SetActive (false);
				_uiLink._InfoParent.gameObject.SetActive (false);
			} else if (BossManager.Instance.IsCalculationTime ()) {
				_uiLink._CalculationClosing.SetActive (true);
				_uiLink._CalculationResult.SetActive (false);
				_uiLink._InfoParent.gameObject.SetActive (false);
				updateRemainCalculationTime();

                isCalulationTime = true;
			} else {
				_uiLink._InfoParent.gameObject.SetActive (true);
				_uiLink._GroupInfo.gameObject.SetActive (true);
				_uiLink._CalculationResult.SetActive (false);
				_uiLink._CalculationClosing.SetActive (false);

				updateBossTicket( BossManager.Instance.GetBossTicket (), BossManager.Instance.GetMaxBossTicket () );
			}
		}

        void updateRemainCalculationTime()
        {
            // Seconds are converted to ticks and formatted as a time of day. For example, 3725
            // seconds shows "01:02:05"; a span of 24 hours or more shows only the part beyond
            // whole days.
            DateTime time = new DateTime((long)(BossManager.Instance.GetRemainCalculationTime() * TimeSpan.TicksPerSecond));
            _uiLink._CalculationClosingTime.text = time.ToString("HH:mm:ss");
        }

		void updateBossTicket (int curSword, int maxSword)
		{
			// The first curSword ticket icons are shown and the rest are hidden.
			for (int i = 0; i < _uiLink._ArrayBossTicket.Length; ++i) {
				if (i < curSword) {
					_uiLink._ArrayBossTicket [i].gameObject.SetActive (true);
				} else {
					_uiLink._ArrayBossTicket [i].gameObject.SetActive (false);
				}
			}
		}

		void updateBossTicketRemainTime (int remainTime)
		{
			int min = remainTime / 60;
			int sec = (remainTime - (min * 60));
			string timeString = string.Format ("{0:00}:{1:00}", min, sec);

			_uiLink._RemainTime.text = timeString;
		}

		void updateCloseRemainTime (long remainTime)
		{
			bool active = CheckEnable ();
			if (_preActiveState != active) {
				SetActiveButton (active);
			}
		}

        /// <summary>
        /// Any boss state change re-applies the full enabled or disabled look, with no change
        /// check.
        /// </summary>
        void updateChangeBossState()
        {
            bool active = CheckEnable();
            SetActiveButton(active);
        }

		public override bool CheckEnable ()
		{
			// Boss availability depends only on play data's boss mode flag. There is no
			// open-effect gate here.
			if (false == Singleton<PlayDataManager>.Instance.isOpenBossMode())
				return false;

			return true;
		}
	}

	/// <summary>
	/// Score challenge button: polls GambleManager every frame through Update and shows the single
	/// label that belongs to the current gamble state.
	/// </summary>
	class ScoreChallengeButton : ModeButtonBase
    {
		UILink_ScoreChallenge _uiLink;

		public ScoreChallengeButton(UILink_ScoreChallenge uiLink, UI_Lobby lobby) : base( lobby )
		{
			_uiLink = uiLink;
		}


		public override UILink_LobbyButton _buttonInfo
        {
            get { return _uiLink; }
        }

		public override void UpdateInfo(bool active)
		{
			GambleState gambleState = Singleton<GambleManager>.Instance.GetGambleState();
            // Until the open effect has played, the mode is treated as not open, whatever
            // GambleManager reports.
            if (Singleton<PlayDataManager>.Instance.GetOpenFx_ScoreChallenge() == 0)
                gambleState = GambleState.NotOpen;

            UIRect parent = null;

            if (gambleState == GambleState.NotOpen)
            {
				// The overlay's parent is checked, not the overlay itself. If the parent was faded
				// to zero, it is brought back so the locked look is visible.
				if (_uiLink._DeactivateParent != null)
				{
                    parent = _uiLink._DeactivateParent.transform.parent.GetComponent<UIRect>();
                    if (parent != null && parent.alpha <= 0f)
                    {
                        parent.alpha = 1f;
                    }
                }
                
                // While the lobby still has the score challenge open-effect callback pending, the
                // icon is left as it is instead of being turned black in the middle of the effect.
                var lobby = Singleton<UIManager>.Instance.GetUI<UI_Lobby>();
                if (lobby != null && lobby.IsInvoking("onFinishedTweener_ScoreChallenge") == false)
                    _uiLink._ScoreChallengeIcon.color = Color.black;
            }
            else
            {
                _uiLink._ScoreChallengeIcon.color = UnityEngine.Color.white;
            }

            // Each label is tied to one state, so at most one of these five is active at a time.
            Util.SetActiveByActiveSelf(_uiLink._DisableInfo.gameObject, gambleState == GambleState.NotOpen);
            Util.SetActiveByActiveSelf(_uiLink._PreparingTime.gameObject, gambleState == GambleState.Preparing);
            Util.SetActiveByActiveSelf(_uiLink._ProceedingTime.gameObject, gambleState == GambleState.Proceeding);
            Util.SetActiveByActiveSelf(_uiLink._ProcessingTime.gameObject, gambleState == GambleState.Processing);
            Util.SetActiveByActiveSelf(_uiLink._SeeResultTime.gameObject, gambleState == GambleState.Calculation);

            if (gambleState == GambleState.Preparing)
            {
                // Remaining seconds until the next round, formatted like the boss countdown. For
                // example, 90 seconds shows "00:01:30".
                DateTime time = new DateTime((long)(Singleton<GambleManager>.Instance.GetRemainGambleNextStartTime() * TimeSpan.TicksPerSecond));
                _uiLink._PreparingTime.text = time.ToString("HH:mm:ss");
            }
            else if (gambleState == GambleState.Proceeding)
            {
                DateTime time = new DateTime((long)(Singleton<GambleManager>.Instance.GetRemainGambleCloseTime() * TimeSpan.TicksPerSecond));
                _uiLink._ProceedingTime.text = time.ToString("HH:mm:ss");

                // A percent of 0 is shown as "-"; any other value fills the localized template.
                if (Singleton<NetDataManager>.Instance.Gamble.percent == 0)
                {
                    _uiLink._ProceedingRank.text = "-";
                }
                else
                {
                    _uiLink._ProceedingRank.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(TextType.TEXT_SCORE_CHALLENGE_78010), Singleton<NetDataManager>.Instance.Gamble.percent);
                }
            }
            else if (gambleState == GambleState.Processing)
            {
                // In the Processing state, the countdown is the remaining calculation time.
                DateTime time = new DateTime((long)(Singleton<GambleManager>.Instance.GetRemainCalculationTime() * TimeSpan.TicksPerSecond));
                _uiLink._ProcessingTime.text = time.ToString("HH:mm:ss");
                if (Singleton<NetDataManager>.Instance.Gamble.percent == 0)
                {
                    _uiLink._ProcessingRank.text = "-";
                }
                else
                {
                    _uiLink._ProcessingRank.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(TextType.TEXT_SCORE_CHALLENGE_78010), Singleton<NetDataManager>.Instance.Gamble.percent);
                }

            }
            else if (gambleState == GambleState.Calculation)
            {
                // The Calculation state shows only the result rank, with no countdown.
                if (Singleton<NetDataManager>.Instance.Gamble.percent == 0)
                {
                    _uiLink._SeeResultRank.text = "-";
                }
                else
                {
                    _uiLink._SeeResultRank.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(TextType.TEXT_SCORE_CHALLENGE_78010), Singleton<NetDataManager>.Instance.Gamble.percent);
                }
            }
		}


		public override bool CheckEnable()
		{
			// Same gate as castle defense: the mode must be open and its open-effect flag must be
			// set.
			if (false == Singleton<PlayDataManager>.Instance.isOpenGamble() || Singleton<PlayDataManager>.Instance.GetOpenFx_ScoreChallenge() == 0)
			    return false;

			return true;
		}

        public override void Initialize()
        {
            if(GambleManager.IsExistInstance())
            {
                // Fills the locked-state hint with the stage order number that unlocks score
                // challenges.
                _uiLink._DisableInfo.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(TextType.TEXT_SCORE_CHALLENGE_78009), Singleton<GameDataManager>.Instance.GameConstant.constantData.ScoreChallenge.ActivationStageOrderNumber);
            }           
        }

		public override void OnDisable()
        {
            if(GambleManager.IsExistInstance())
            {
            }
        }

		public override void Update()
		{
            // Redrawn every frame from the current gate, so the timers advance without any manager
            // events.
            UpdateInfo(CheckEnable());
		}
	}


    /// <summary>
    /// Unity message. It rebuilds the wrappers first, then calls each wrapper's OnEnable hook.
    /// </summary>
    public void OnEnable()
	{
		Initialize();

		// OnEnable 이 최초에는 호출되지 않는 상황이 있어서 조작.. (originalGameObject setActive 전에는 OnEnable -> Awake 순서로 호출됨)
		for(int i=0; i<_modeButtonList.Count; ++i)
		{
			_modeButtonList[i].OnEnable();
		}
	}

	public void Initialize()
	{
		// Setup runs only when the active scene is the one the project's SceneManager expects
		// next. In any other scene, the existing wrappers are kept unchanged.
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != Singleton<SceneManager>.Instance.GetNextSceneName())
		{
			return;
		}

        // Existing wrappers are unsubscribed before the list is cleared; otherwise dropped
        // wrappers would keep reacting to manager events.
        release();
        _modeButtonList.Clear();
		// The add order must follow ModeButtonType, because the finishers index the list with it.
		_modeButtonList.Add( new ScenarioButton( _ScenarioUILink, this ) );
        _modeButtonList.Add( new CastleDefenseButton( _CastleDefenseUILink, this ) );
		_modeButtonList.Add( new ScoreChallengeButton( _ScoreChallengeUILink, this ) );

		for(int i=0; i<_modeButtonList.Count ; ++i)
		{
			// Each wrapper subscribes before SetActiveButton runs its first UpdateInfo.
			_modeButtonList[i].Initialize();																								
			_modeButtonList[i].SetActiveButton( _modeButtonList[i].CheckEnable() );
		}
        
        // A non-zero dirty version opens message 3, whose confirmation is routed to the
        // OnRestartGame method on the UIManager's object.
        if (Singleton<GameFramework>.Instance.GetDirtyVersion() != 0)
        {
            Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(3), Singleton<UIManager>.Instance.gameObject , "OnRestartGame", false);
        }
	}

    /// <summary>
    /// Unsubscribes every wrapper. Called on disable, on destroy and before each rebuild.
    /// </summary>
    private void release()
    {
        for (int i = 0; i < _modeButtonList.Count; ++i)
        {
            _modeButtonList[i].OnDisable();
        }
    }

	public void OnDisable()
	{	
		release();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		release();
	}

    public void ResetLeagueSentState()
    {
    }

	/// <summary>
	/// Redraw entry point for outside callers. Each wrapper is redrawn with its current gate,
	/// without toggling the shared button widgets.
	/// </summary>
	public void UpdateUI()
	{
		for(int i=0; i<_modeButtonList.Count; ++i)
		{
			_modeButtonList[i].UpdateInfo ( _modeButtonList[i].CheckEnable() );
		}		
	}

    /// <summary>
    /// Unity per-frame message. Wrappers without an Update override do nothing here.
    /// </summary>
    void Update()
    {
		for(int i=0; i<_modeButtonList.Count ; ++i)
		{
			_modeButtonList[i].Update();
		}
    }

    /// <summary>
    /// Starts the effect sequence only if at least one of four contents is open while its effect
    /// flag is still 0. The four are the two lobby buttons plus the global menu's daily task and
    /// gacha viewers.
    /// </summary>
    public void PlayContentsOpenFx()
	{
		if( (Singleton<PlayDataManager>.Instance.GetOpenFx_CastleDefense() == 0 && Singleton<PlayDataManager>.Instance.isOpenDefCastleMode() )
			|| (Singleton<PlayDataManager>.Instance.GetOpenFx_ScoreChallenge() == 0 && Singleton<PlayDataManager>.Instance.isOpenGamble() )
		    || (Singleton<PlayDataManager>.Instance.GetOpenFx_Gacha() == 0 && Singleton<PlayDataManager>.Instance.IsOpenGacha() )
			|| (Singleton<PlayDataManager>.Instance.GetOpenFx_DailyQuest() == 0 && Singleton<PlayDataManager>.Instance.IsOpenDailyTask() ) )
		{
			StartCoroutine(_PlayContentsOpenFx());
		}
	}

    /// <summary>
    /// Plays only the tweeners under the object whose action type matches, so each content's effect
    /// can coexist with other tweens on the same object. Each matching tween restarts from its
    /// beginning.
    /// </summary>
    public void PlaySubTweens( GameObject gameObject, UITweener.ActionType actionType)
    {
        UITweener[] subTweeners = gameObject.GetComponentsInChildren<UITweener>();
        foreach (var tween in subTweeners)
        {
            if (tween.actionType == actionType)
            {
                tween.SetValidActionType(true);
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }
    }

    /// <summary>
    /// For each newly opened content, this plays its tweens, schedules its finisher 1.5 seconds
    /// later and waits ContentsOpenFxDelay before the next. With the default 0.5 and one effect
    /// started at time t, the finisher is due at t+1.5, and the final 1.0 second wait ends the
    /// sequence at about t+1.5 before the blocker is removed.
    /// </summary>
    public IEnumerator _PlayContentsOpenFx()
    {
        // The blocker is created only if it is absent, so overlapping sequences do not stack
        // blockers.
        if (Singleton<UIManager>.IsExistInstance() && Singleton<UIManager>.Instance.GetUI("LobbyInputBlock") == null)
        {
            Singleton<UIManager>.Instance.CreateUI("LobbyInputBlock", false, true, null, true);
        }

        // Short pause after the blocker appears and before the first effect.
        yield return new WaitForSeconds(0.2f);

        float finishDelay = 1.5f;
        float delay = ContentsOpenFxDelay;
        bool isDelay = false;

        if ( _CastleDefenseUILink._EnterButton != null 
            && Singleton<PlayDataManager>.Instance.GetOpenFx_CastleDefense() == 0 && Singleton<PlayDataManager>.Instance.isOpenDefCastleMode())
        {
            PlaySubTweens(_CastleDefenseUILink._EnterButton.gameObject, UITweener.ActionType.Type1);

            // Invoke takes the method name as a string, so renaming a finisher stops it from being
            // called. The score challenge wrapper also looks up its pending call by name.
            Invoke("onFinishedTweener_CastleDefense", finishDelay);
            isDelay = true;
        }

        if (isDelay)
        {
            yield return new WaitForSeconds(delay);
        }
        // Reset so that a skipped content does not add another wait.
        isDelay = false;

        if ( _ScoreChallengeUILink._EnterButton != null 
            && Singleton<PlayDataManager>.Instance.GetOpenFx_ScoreChallenge() == 0 && Singleton<PlayDataManager>.Instance.isOpenGamble())
        {
            PlaySubTweens(_ScoreChallengeUILink._EnterButton.gameObject, UITweener.ActionType.Type2);

            Invoke("onFinishedTweener_ScoreChallenge", finishDelay);
            isDelay = true;
        }

        if (isDelay)
        {
            yield return new WaitForSeconds(delay);
        }
        isDelay = false;

        // The daily task and gacha viewers live in the global menu, and both are skipped when that
        // menu is not open.
        var globalMenu = Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>();
        if (globalMenu != null)
        {
            if (globalMenu.dailyTaskSimpleViewer && Singleton<PlayDataManager>.Instance.GetOpenFx_DailyQuest() == 0 && Singleton<PlayDataManager>.Instance.IsOpenDailyTask())
            {
                PlaySubTweens(globalMenu.dailyTaskSimpleViewer.gameObject, UITweener.ActionType.Type3);
                Invoke("onFinishedTweener_DailyQuest", finishDelay);
                isDelay = true;
            }

            if (isDelay)
            {
                yield return new WaitForSeconds(delay);
            }
            isDelay = false;

            if (globalMenu.gachaSimpleViewer && Singleton<PlayDataManager>.Instance.GetOpenFx_Gacha() == 0 && Singleton<PlayDataManager>.Instance.IsOpenGacha())
            {
                PlaySubTweens(globalMenu.gachaSimpleViewer.gameObject, UITweener.ActionType.Type4);
                Invoke("onFinishedTweener_Gacha", finishDelay);
                isDelay = true;
            }

            if (isDelay)
            {
                yield return new WaitForSeconds(delay);
            }
        }

        // This wait runs even when no effect played. It is always finishDelay minus delay, however
        // many effects played.
        yield return new WaitForSeconds(finishDelay - delay);

        if (Singleton<UIManager>.Instance.GetUI("LobbyInputBlock") != null)
        {
            Singleton<UIManager>.Instance.DestroyUI("LobbyInputBlock");
        }
    }

    /// <summary>
    /// Finisher: marks the effect as seen, which lets CheckEnable pass, then re-applies the button
    /// state through the wrapper indexed by ModeButtonType.
    /// </summary>
    void onFinishedTweener_CastleDefense()
    {
        Singleton<PlayDataManager>.Instance.SetOpenFx_CastleDefense(1);
        _modeButtonList[(int)ModeButtonType.CastleDefense].SetActiveButton(_modeButtonList[(int)ModeButtonType.CastleDefense].CheckEnable());
    }
    void onFinishedTweener_ScoreChallenge()
    {
        Singleton<PlayDataManager>.Instance.SetOpenFx_ScoreChallenge(1);
        _modeButtonList[(int)ModeButtonType.ScoreChallenge].SetActiveButton(_modeButtonList[(int)ModeButtonType.ScoreChallenge].CheckEnable());
    }
    /// <summary>
    /// Daily task and gacha have no lobby wrapper, so their finishers redraw the global menu
    /// viewers instead.
    /// </summary>
    void onFinishedTweener_DailyQuest()
    {
        Singleton<PlayDataManager>.Instance.SetOpenFx_DailyQuest(1);
        var globalMenu = Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>();
        if (globalMenu)
        {
            globalMenu.dailyTaskSimpleViewer.UpdateContent();
        }
    }
    void onFinishedTweener_Gacha()
    {
        Singleton<PlayDataManager>.Instance.SetOpenFx_Gacha(1);
        var globalMenu = Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>();
        if (globalMenu)
        {
            globalMenu.gachaSimpleViewer.UpdateContent();
        }
    }

    /// <summary>
    /// Returns null for a type that has no case.
    /// </summary>
    public GameObject GetEnterButton(ModeButtonType type)
    {
        switch (type)
        {
            case ModeButtonType.Scenario:
                return _ScenarioUILink._EnterButton.gameObject;
            case ModeButtonType.CastleDefense:
                return _CastleDefenseUILink._EnterButton.gameObject;
            case ModeButtonType.ScoreChallenge:
                return _ScoreChallengeUILink._EnterButton.gameObject;
            default:
                break;
        }

        return null;
    }

    public void SetShow(GameObject gameObject)
	{
		if (gameObject != null)
		{
			gameObject.SetActive(true);
		}	
	}

	/// <summary>
	/// Effects are looked up by the prefab's name, so a prefab with an empty name plays nothing.
	/// The spawned effect is reparented under trans with its local transform reset.
	/// </summary>
	public void PlayFx(GameObject trans, GameObject fxPrefab)
	{
        if(fxPrefab != null && string.IsNullOrEmpty( fxPrefab.name ) == false)
        {
            FxInfo fxInfo = new FxInfo( fxPrefab.name );
            fxInfo.GetID();
            FxBehaviour pb = Singleton<FxManager>.Instance.PlayFx(fxInfo, Vector3.zero, Quaternion.identity);
            if (pb != null && trans != null)
            {
                pb.transform.parent = trans.transform;
                pb.transform.localPosition = Vector3.zero;
                pb.transform.localRotation = Quaternion.identity;
                pb.transform.localScale = Vector3.one;
            }
        }        
	}

	public void SetHide(GameObject gameObject)
	{
		if (gameObject != null)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Ignored while the lobby is moving. After the mode change is requested, all entry buttons are
	/// disabled so further taps are not accepted during the transition.
	/// </summary>
	public void OnClickScenarioEnter()
	{
		if (check_LobbyMoving())
		{
			return;
		}
		

        var gameMode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
        if(gameMode)
        	gameMode.SetLobbyMode(GameModeLobby.LobbyMode.MainLobby, GameModeLobby.LobbyMode.ScenarioLobby);

        buttonDeactive();
    }

    public void OnClickScoreChallengeEnter()
    {
        if (check_LobbyMoving())
        {
            return;
        }

        // A pending result is shown first, and in that case the lobby mode is not changed. The
        // ruby variant is picked when rewardRuby is non-zero, and each popup opens only if it is
        // not already open.
        if (Singleton<NetDataManager>.Instance.Gamble.needCal)
        {
			if (Singleton<NetDataManager>.Instance.Gamble.rewardRuby != 0)
			{
				if (Singleton<UIManager>.Instance.GetUI<UI_ScoreChallengeCalculationRuby>() == null)
				{
					Singleton<UIManager>.Instance.CreateUI<UI_ScoreChallengeCalculationRuby>("ScoreChallengeCalculationRuby", false, true, null, true);
				}
			}
			else
			{
				if (Singleton<UIManager>.Instance.GetUI<UI_ScoreChallengeCalculation>() == null)
				{
					Singleton<UIManager>.Instance.CreateUI<UI_ScoreChallengeCalculation>("ScoreChallengeCalculation", false, true, null, true);
				}
			}

        }
        else
        {
            var gameMode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
            if(gameMode)
            	gameMode.SetLobbyMode(GameModeLobby.LobbyMode.MainLobby, GameModeLobby.LobbyMode.ScoreChallengeLobby);
            
            // Requests fresh gamble data as the lobby switches to the score challenge view.
            Singleton<GambleManager>.Instance.SendGambleDataReq();

            buttonDeactive();
        }        

    }

	public void OnClickDeactivateScoreChallengeEnter()
	{
		if (check_LobbyMoving())
		{
			return;
		}

		// Only the locked popup is handled here. Taps while the mode is open do nothing.
		if(Singleton<PlayDataManager>.Instance.isOpenGamble() == false)
		{
			Singleton<UIManager>.Instance.GetOrCreateUI<UIBase>("LockScoreChallenge", false, true, null, true);
			return;
		}
	}

	private bool check_LobbyMoving()
	{		
		var gameMode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;

		// Any game mode other than GameModeLobby counts as not moving.
		return gameMode ? gameMode.IsMoving : false;
	}

    private void buttonActive()
    {
        _ScenarioUILink._EnterButton.isEnabled = true;
        _CastleDefenseUILink._EnterButton.isEnabled = true;
        _ScoreChallengeUILink._EnterButton.isEnabled = true;
    }

    private void buttonDeactive()
	{
        _ScenarioUILink._EnterButton.isEnabled = false;
        _CastleDefenseUILink._EnterButton.isEnabled = false;
        _ScoreChallengeUILink._EnterButton.isEnabled = false;
	}

    /// <summary>
    /// Reacts only to _MoveToScenario. It sets the static start mode, then reloads the lobby scene
    /// so that it opens on the scenario view.
    /// </summary>
    private void moveToScenarioScene(string value)
    {
        if(value.Equals(_MoveToScenario))
        {
            GameModeLobby._InitLobbyMode = GameModeLobby.LobbyMode.ScenarioLobby;
            Singleton<SceneManager>.Instance.LoadSceneByName( Singleton<SceneManager>.Instance.settingVariable.lobbySceneName );
        }
    }
	
	public void OnClickCastleDefenseEnter()
	{
		if (check_LobbyMoving())
		{
			return;
		}

		// A closed league opens the ranking instead of the mode.
		if ( Singleton<CastleDefenseManager>.Instance.leagueState == LeagueState.Close )
		{
			// Before the post-close refresh, this flags the manager to show the ranking list and
			// requests the full ranking from the server. After the refresh, the ranking UI opens
			// directly.
			if (!Singleton<CastleDefenseManager>.Instance.refreshListAfterLeagueClose)
			{
				Singleton<CastleDefenseManager>.Instance.showRankingListUI = true;
				cCG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ pkt = new cCG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ ();
				Singleton<NetManager>.Instance.SendPacket ( ePacketOpcode.CG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ, ePacketOpcode.GC_CASTLE_DEFENSE_TOTAL_RANKING_INFO_RES, pkt, true );
			}
			else
			{
				Singleton<UIManager>.Instance.CreateUI<UI_CastleDefenseRanking>("CastleDefenseRanking", false, true, (Transform)null, true);
			}
		}
		else
		{
			var gameMode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
			if(gameMode)
				gameMode.SetLobbyMode(GameModeLobby.LobbyMode.MainLobby, GameModeLobby.LobbyMode.CastleDefenseLobby);

			buttonDeactive();
		}
	}

    public void OnClickDeactivateDefenseEnter()
    {
        if(check_LobbyMoving())
        {
            return;
        }

		// Shows the locked popup when the manager reports the mode as not open; otherwise message
		// 111 is shown.
		if (Singleton<CastleDefenseManager>.Instance.isDefModeOpen () == false)
		{
			Singleton<UIManager>.Instance.GetOrCreateUI<UIBase> ("LockDefenseChallenge", false, true, null, true);
		}
		else 
		{
			string strText = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(111);
			if (strText != null) 
			{
				Singleton<UIManager>.Instance.MessageBox(strText, false);
			}
		}
    }

	public void OnClickBossEnter()
	{
		if (check_LobbyMoving())
		{
			return;
		}

        BossInfo bossInfo = Singleton<NetDataManager>.Instance.Boss;
		// Pending results for either boss are shown instead of entering the mode.
		if ( bossInfo.needCalOriginalBoss || bossInfo.needCalScenarioBoss)
		{
			if (Singleton<UIManager>.Instance.GetUI<UI_BossChallengeCalculation>() == null)
			{
				Singleton<UIManager>.Instance.CreateUI<UI_BossChallengeCalculation>("BossChallengeCalculation", false, true, null, true);
			}
		}else
		{
            // 보스의 날 날짜에 따른 적용 되어있는 랜덤 공격 이미지로 변경 함
			GameObject openBook = GameObject.Find ("BossBook_Skin");
			if(openBook != null)
			{
				Transform obj =  openBook.transform.SearchHierarchyNode("BossPageImage");

				if(obj != null)
				{
					var renderMesh = obj.GetComponent<SkinnedMeshRenderer>();
					if (renderMesh != null)
					{
						// Material 0 receives the scenario boss image and material 1 the original
						// boss image, so the renderer needs at least two materials.
						Material[] mats = renderMesh.materials;

						if( mats != null )
						{
							BossInfo bossInfo2 = Singleton<NetDataManager>.Instance.Boss;

							var attackData = Singleton<GameDataManager>.Instance.BossAttackRotationDataHandler.GetData( bossInfo2.scenarioBossRotationGuid );
							if( attackData != null )
							{
							
								// The path is built from a fixed folder plus the rotation data's
								// image name.
								var tex = ProjectA.Util.ResourceLoad<Texture>(Singleton<GameFramework>.Instance.GetResourceType(), "5.Textures/3.UI/BossPageImage/" + attackData.bossPageImage);
								mats[0].SetTexture( "_MainTex2", tex );
                                mats[0].SetFloat("_Select", 0);
							}
							
							attackData = Singleton<GameDataManager>.Instance.BossAttackRotationDataHandler.GetData( bossInfo2.originalBossRotationGuid );
							if( attackData != null )
							{
							
								var tex = ProjectA.Util.ResourceLoad<Texture>(Singleton<GameFramework>.Instance.GetResourceType(), "5.Textures/3.UI/BossPageImage/" + attackData.bossPageImage);												
								mats[1].SetTexture( "_MainTex2", tex );
                                mats[1].SetFloat("_Select", 0);
							}
						}
					}
				}
			}


			var gameMode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
			if(gameMode)
				gameMode.SetLobbyMode(GameModeLobby.LobbyMode.MainLobby, GameModeLobby.LobbyMode.BossLobby);

			buttonDeactive();
		}
	}

    public void OnClickDeactivateBossEnter()
    {
        if(check_LobbyMoving())
        {
            return;
        }

		// Nothing happens when boss mode is not open; otherwise message 477 is shown.
		if (Singleton<BossManager>.Instance.isBossModeOpen () == false)
		{
			return;
		}
		else 
		{
			string strText = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(477);
			if (strText != null) 
			{
				Singleton<UIManager>.Instance.MessageBox(strText, false);
			}
		}
    }
}
