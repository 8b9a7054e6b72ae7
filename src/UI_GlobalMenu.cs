/*
 * Drives the menu that stays on screen over the lobby and game-mode screens. It keeps a mode
 * (Lobby, Scenario, CastleDefense, Boss or ScoreCahllenge) and a popup state, and redraws the
 * title, the button highlight and the currency groups from that pair. SetMode and SetPopupState
 * both end in UpdateTitle, which runs UpdateMode (layout, title text, then the currency groups
 * through UpdateScrollSolderGroup) and then UpdateState (button selection). UpdatePopupState works
 * out the popup state by asking UIManager which pages are open, and the visible-UI event reruns it
 * whenever a global page changes. Singleton managers push ruby, scroll, sword, ticket, timer and
 * count changes into labels and icon lists through listeners added in Awake and removed in
 * OnDestroy. Tap handlers open or toggle pages, show messages and send store purchase requests.
 */
using UnityEngine;
using JsonFx.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;


/// <summary>
/// 게임 기본 메뉴 UI 처리.
/// </summary>
public class UI_GlobalMenu : UIBase
{

    /// <summary>
    /// Pairs a menu button with the tween player for its selection effect. Entries in buttonSetList
    /// are addressed by ButtonIndex value, so their order in the list decides which button each
    /// index stands for.
    /// </summary>
    [System.Serializable]
    public class ButtonSet
    {
        public UIButton              button;                     // 버튼.
        public TweensPlayer         tweenPlayerSelectedEffect;	// 버튼 선택 이펙트 Tweener.
    }
    /// <summary>
    /// 상단 램 스크롤 마력석 부분
    /// </summary>
    public GameObject               topMenu;                    // 상단 UI.
    /// <summary>
    /// 말풍선 메일 영웅들 있는 부분
    /// </summary>
    public GameObject               bottomMenu;      
    /// <summary>
    /// 왼쪽 포럼 이벤트 칩
    /// </summary>
    public GameObject               sideMenuGroup;              // 왼쪽 사이드 버튼 그룹 UI.
    /// <summary>
    /// 오른쪽 미션 운영비
    /// </summary>
    public GameObject               rightMenuGroup;             // 오른쪽 사이드 버튼 그룹 UI.
    /// <summary>
    /// 상단 마력석 부분을 감쌈
    /// </summary>
    public GameObject               rubyGroup;
    /// <summary>
    /// Currency groups switched by UpdateScrollSolderGroup: scrollGroup in scroll mode,
    /// castleSoldierGroup in CastleDefense and knightsSwordGroup in Boss. soldierGroup is set
    /// inactive in every branch there.
    /// </summary>
    public GameObject               scrollGroup;
    public GameObject               soldierGroup;
    public GameObject               castleSoldierGroup;
    public GameObject               knightsSwordGroup;
    /// <summary>
    /// Holds the recharge timer label that the scroll timer and the CastleDefense sword timer both
    /// write; its visibility is also changed by UpdateScrollSoldierButtonActive.
    /// </summary>
    public GameObject               scrollSoldierChargeGroup;
    /// <summary>
    /// Shown in place of the title only in CastleDefense mode with no popup open; its icons and
    /// level come from UpdateLegionInfo.
    /// </summary>
    public GameObject               legionInfo;
    /// <summary>
    /// Visible only in CastleDefense and Boss modes; OnChangeInventory fills its count only while
    /// it is active.
    /// </summary>
    public GameObject               levelupStoneGroup;
    /// <summary>
    /// Shown in Lobby mode with no popup, and under the MyInfo popup state; UpdateMode hides it in
    /// every other case.
    /// </summary>
    public GameObject               GroupMyInfo;
    public UIButton buttonForums;       // 포럼 버튼.
    public UIButton buttonEvent;       // 이벤트 버튼.
    /// <summary>
    /// One object per scroll unit; for a scroll value of N, OnScrollChanged activates the first N
    /// entries and hides the rest.
    /// </summary>
    public List<GameObject> scrollImageList;
    /// <summary>
    /// Sword icons for CastleDefense, filled by onCastleSoldierChanged in the same first-N way.
    /// </summary>
    public List<GameObject> swordImageList = new List<GameObject>();
    /// <summary>
    /// Ticket icons for Boss mode, filled by onKnightsSwordChanged in the same first-N way.
    /// </summary>
    public List<GameObject> knightsSwordImageList = new List<GameObject>();
    /// <summary>
    /// 체력을 채울때 나타나는 이펙트 오브젝트(칼자루)
    /// </summary>
    public UISprite             spriteSoldier;              // 체력 아이콘.
    /// <summary>
    /// 체력을 채울때 나타내는 이펙트 오브젝트(외곽선)
    /// </summary>
    public Transform            transformSelectedEffect;
    public Vector2              selectedEffectLocalPos;
    public UILabel              labelTitle;                 // 메뉴 타이틀.
    /// <summary>
    /// Written by UpdateScrollRemainTime in scroll mode and by UpdateCastleDefenseSoldierRemainTime
    /// in CastleDefense, never both at once.
    /// </summary>
    public UILabel              labelScrollSoldierChargeTime;

    public UILabel              labelPlayerName;            // 플레이어의 이름.
    public UILabel              labelRubyCount;             // 보유한 루비의 수.
    public UILabel              labelSoldierCount;          // 보유한 체력의 수.
    public UILabel labelLevelupStoneCount;
    public UILabel              labelLegionLevel;
    public UILabelNumeric       labelQeustCompleteCount;    // 완료한 퀘스트의 수.
    public UILabelNumeric       labelMailCount;   			// 남은 메일의 수.	
    public UITexture            texturePortrait;            // 플레이어 사진 공간.
    public UITexture            textureLegionIcon;
    public UITexture            textureLegionCoverIcon;
    /// <summary>
    /// Indexed by ButtonIndex; updateButtonActiveState, SetButtonState and ShowSelected all rely on
    /// this order.
    /// </summary>
    public List<ButtonSet>      buttonSetList;              // 버튼 리스트.
    public UI_GachaSimpleViewer gachaSimpleViewer;
    public UI_DailyTaskSimpleViewer dailyTaskSimpleViewer;
    public string               modeSpriteName;             // 모드 스프라이트 이름.
    public string               soldierImageName;           // 체력 스프라이트 이름.
    public string               titleModeSpriteName;        // 타이틀의 모드 스프라이트 이름.
    public string               titleMenuSpriteName;        // 타이틀의 메뉴 스프라이트 이름.
    private Mode _mode;	// 메뉴의 모드. (로비 or 스테이지)
    /// <summary>
    /// Which global page is open, as last set by SetPopupState; together with _mode it decides the
    /// title, the highlighted button and the visible groups.
    /// </summary>
    private PopupState _popupState;
    /// <summary>
    /// Portrait cache entry from SetPortrait, kept so that OnPortraitLoaded and RemoveEventListener
    /// can unsubscribe from its onLoadingComplete.
    /// </summary>
    private PortraitCacheData _cacheData;
    private bool _onMoveLobby = false;
    /// <summary>
    /// Values double as positions in buttonSetList. None (-1) matches no position, so
    /// SetButtonState(None) deselects every button.
    /// </summary>
    private enum ButtonIndex
    {
        None = -1,
        Lobby = 0,

        Friend,
        Quest,
        InBox,
        Shop,

        Option,
    }
    /// <summary>
    /// Screen the menu serves, set from outside through SetMode. Only Lobby shows the side and
    /// right menu groups.
    /// </summary>
    public enum Mode
    {
        Lobby = 0,
        Scenario,
        CastleDefense,
        Boss,
        ScoreCahllenge
    }
    /// <summary>
    /// Set by UpdatePopupState from the open global pages; it drives the title text and which
    /// button is highlighted.
    /// </summary>
    public enum PopupState
    {
        None,

        MyInfo,
        Quest,
        Inbox,
        Shop,
        Event,
        Friend,
        Setting,
        DailyTesk,
        Gacha,
    }

    /// <summary>
    /// Text-table IDs passed to textDataHandler.GetText to title the menu bar.
    /// </summary>
    private enum ModeTextId
    {
        Lobby                   = 0,
        Friend                  = 72,
        Quest                   = 208,
        MailBox                 = 10107,
        Shop                    = 3124,
        StoryMode               = 2354,
        BossChallenge           = 400,
        ScoreChallenge          = 10155,
        DefenceChallenge        = 10304,
        Gacha                   = 325,
        Option                  = 11,
        Event                   = 2331,
        DailyTesk               = 6947,
    }

    /// <summary>
    /// Listeners are added first, so the Invalidate call inside AddEvnetListener can already fill
    /// the ruby label and inventory values. The state is then reset to Lobby with no popup. The
    /// title and groups are not redrawn here; that waits for SetMode or SetPopupState.
    /// </summary>
    private void Awake()
    {


        AddEvnetListener();

        if (Singleton<PlayDataManager>.Instance.IsBannedUser)
        {
            this.gameObject.AddComponent<UI_GlobalMenu_Dev>();    // 관리자 전용 
        }

        _mode = Mode.Lobby;
        _popupState = PopupState.None;

        // The counts sent here arrive through OnChangedCompleteCountListener, which
        // AddEvnetListener registered just before, so the badge is filled right away.
        if (Singleton<AchievementManager>.IsExistInstance())
            Singleton<AchievementManager>.Instance.Dispatch_CompleteCount();

        labelPlayerName.text          = Singleton<PlayDataManager>.Instance.UserData.playerName;

        // AddEvnetListener ran while _cacheData was still null, so any portrait subscription is
        // made inside SetPortrait rather than there.
        SetPortrait();

        OnChangeMailCountListener();


       

        // Sets each bottom button's enabled state from content unlocks once at startup; it is not
        // rerun elsewhere in this class.
        updateButtonActiveState();
    }

    void Start()
    {
        // OpenOptionGameInfo is a one-shot flag: it is cleared before the option window is created
        // on tab 1, so the window opens once per request.
        if (Singleton<PlayDataManager>.Instance.OpenOptionGameInfo)
        {
            Singleton<PlayDataManager>.Instance.OpenOptionGameInfo = false;
            UI_Option option = Singleton<UIManager>.Instance.CreateOption();
            option.buttonTab.TabClick(1);
            option.buttonTab.SetTab(1);
        }

    }

    /// <summary>
    /// 모드 설정.
    /// </summary>
    /// <param name="mode">Mode.</param>
    public void SetMode(Mode mode)
    {
        // UpdatePopupState works out the popup state from the open pages and redraws through
        // SetPopupState; UpdateTitle then redraws again with the new mode.
        _mode = mode;
        UpdatePopupState();
        UpdateTitle();
    }

    public void SetPopupState(PopupState newState)
    {
        // Stores the given state without checking which pages are open, so a caller choosing a
        // state by hand bypasses the order used in UpdatePopupState.
        _popupState = newState;
        UpdateTitle();
    }

	/// <summary>
	/// Starts from a default layout (MyInfo group and legion hidden, title shown), so each branch
	/// only turns on what it needs. The switch takes the title from the mode when no popup is open
	/// and from the popup state otherwise.
	/// </summary>
	private void UpdateMode()
	{
		GroupMyInfo.SetActive (false);
		legionInfo.gameObject.SetActive (false);
		labelTitle.gameObject.SetActive (true);
        switch (_popupState)
        {
		case PopupState.None:
			// 0 equals ModeTextId.Lobby; Lobby mode hides the title, so this default is never
			// looked up there.
			int modeTextId = 0;
			switch(_mode)
			{
			case Mode.Lobby:
				GroupMyInfo.SetActive (true);
				labelTitle.gameObject.SetActive (false);
				break;
            case Mode.Scenario:
                modeTextId = (int)ModeTextId.StoryMode;
                break;
            case UI_GlobalMenu.Mode.CastleDefense:
                modeTextId = (int)ModeTextId.DefenceChallenge;
                labelTitle.gameObject.SetActive (false);
				legionInfo.gameObject.SetActive (true);
                break;
            case Mode.Boss:
                modeTextId = (int)ModeTextId.BossChallenge;
                break;
            case Mode.ScoreCahllenge:
				modeTextId = (int)ModeTextId.ScoreChallenge;
                break;
			}
            

			// The text lookup runs only if the title stayed visible, which leaves out Lobby and
			// CastleDefense; Boss, for example, looks up ModeTextId.BossChallenge.
			if(labelTitle.gameObject.activeSelf)
				labelTitle.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(modeTextId);
            break;
        // MyInfo replaces the title with the player info group in every mode.
        case PopupState.MyInfo:
			GroupMyInfo.SetActive (true);
			labelTitle.gameObject.SetActive (false);
            break;





        // Every other popup state, for example Inbox, titles the bar with its page name through
        // GetModeTextIdByPopupState.
        default:
			labelTitle.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText((int)GetModeTextIdByPopupState());
            break;
        }
		// The side and right menus are shown only in Lobby mode, whatever the popup state.
		// activeSelf is compared first, so SetActive is called only when the state changes.
		bool bActive = _mode == Mode.Lobby;
        if (sideMenuGroup.activeSelf != bActive)
            sideMenuGroup.SetActive(bActive);

        if (rightMenuGroup.activeSelf != bActive)
            rightMenuGroup.SetActive(bActive);

        // In Lobby the forum button follows the Forum content unlock, and the event button is
        // enabled again.
        if (bActive)
		{
            buttonForums.isEnabled = Singleton<PlayDataManager>.Instance.GetContentOpenState(eContentActivationCategory.ContentActivationCategory_Forum);
			EventButtonUpdate();
		}
        // The currency groups are refreshed last, so they reflect the mode just applied.
        UpdateScrollSolderGroup();
    }

    public void EventButtonUpdate()
    {
        // Always enables the button; whether any events exist is checked only when OnEvent runs.
        buttonEvent.isEnabled = true;
    }


    /// <summary>
    /// True when at least one of the attendance, in-app or mission event lists in ClientEvent has
    /// an entry.
    /// </summary>
    bool existEvent()
    {
        if (Singleton<NetDataManager>.Instance.ClientEvent.attendevent.Count > 0)
            return true;

        if (Singleton<NetDataManager>.Instance.ClientEvent.inAppEvent.Count > 0)
            return true;

        if (Singleton<NetDataManager>.Instance.ClientEvent.missionevent.Count > 0)
            return true;


        return false;
    }

    /// <summary>
    /// Maps a popup state to its title text ID. MyInfo has no case and falls to the default, but
    /// UpdateMode deals with MyInfo before it would call this.
    /// </summary>
    private ModeTextId GetModeTextIdByPopupState()
    {
        switch (_popupState)
        {
            case PopupState.None:
                return ModeTextId.Lobby;
            case PopupState.Quest:
                return ModeTextId.Quest;
            case PopupState.Inbox:
                return ModeTextId.MailBox;
            case PopupState.Shop:
                return ModeTextId.Shop;
            case PopupState.Event:
                return ModeTextId.Event;
            case PopupState.Friend:
                return ModeTextId.Friend;
            case PopupState.Setting:
                return ModeTextId.Option;
            case PopupState.DailyTesk:
                return ModeTextId.DailyTesk;
            case PopupState.Gacha:
                return ModeTextId.Gacha;
            default:
                return ModeTextId.Lobby;
        }
    }

    /// <summary>
    /// 스크롤 병사 보여주기 보여주기.
    /// </summary>
    public void UpdateScrollSolderGroup()
    {
        // Branches in priority order. Scroll mode (an open ShopScroll page or Scenario mode) wins
        // over the mode checks, so an open scroll shop shows the scroll group even in
        // CastleDefense or Boss. Each branch sets all six groups explicitly and then refreshes the
        // values of the ones it shows.
        if(IsScroll_Mode())
        {
            knightsSwordGroup.gameObject.SetActive(false);
            castleSoldierGroup.gameObject.SetActive(false);
            soldierGroup.gameObject.SetActive(false);
            scrollGroup.gameObject.SetActive(true);
            scrollSoldierChargeGroup.gameObject.SetActive(true);
            levelupStoneGroup.gameObject.SetActive(false);
             // Fills the scroll icons and then checks again whether the charge group stays
             // visible.
             OnScrollChanged();
        }
        else if(_mode == Mode.CastleDefense)
        {
            knightsSwordGroup.gameObject.SetActive(false);
            castleSoldierGroup.gameObject.SetActive(true);
            soldierGroup.gameObject.SetActive(false);
            scrollGroup.gameObject.SetActive(false);
            scrollSoldierChargeGroup.gameObject.SetActive(true);
            levelupStoneGroup.gameObject.SetActive(true);
            // Reads the current sword count directly, because the listener only fires when the
            // count changes.
            onCastleSoldierChanged(Singleton<CastleDefenseManager>.Instance.GetSword(), Singleton<CastleDefenseManager>.Instance.GetMaxSword());
            OnChangeInventory();
            UpdateLegionInfo();
        }
        else if(_mode == Mode.Boss)
        {
            knightsSwordGroup.gameObject.SetActive(true);
            castleSoldierGroup.gameObject.SetActive(false);
            soldierGroup.gameObject.SetActive(false);
            scrollGroup.gameObject.SetActive(false);
            // Boss mode shows no recharge timer group.
            scrollSoldierChargeGroup.gameObject.SetActive(false);
            levelupStoneGroup.gameObject.SetActive(true);
            onKnightsSwordChanged(Singleton<BossManager>.Instance.GetBossTicket(), Singleton<BossManager>.Instance.GetMaxBossTicket());
            OnChangeInventory();
            UpdateLegionInfo();
        }
        else
        {
            // Lobby and ScoreCahllenge show none of the currency groups.
            knightsSwordGroup.gameObject.SetActive(false);
            castleSoldierGroup.gameObject.SetActive(false);
            soldierGroup.gameObject.SetActive(false);
            scrollGroup.gameObject.SetActive(false);
            scrollSoldierChargeGroup.gameObject.SetActive(false);
            levelupStoneGroup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 타이틀 갱신.
    /// </summary>
    private void UpdateTitle()
    {
        // Despite its name, this redraws the whole menu: layout and title through UpdateMode, then
        // the button highlight through UpdateState.
        UpdateMode();
        UpdateState();
    }

    private void UpdateState()
    {
        // Popup states with no case here (MyInfo, Setting, DailyTesk, Gacha) keep the current
        // button selection. With no popup, Lobby highlights the Lobby button and every other mode
        // clears the highlight.
        switch (_popupState)
        {
            case PopupState.None:
                if (_mode == Mode.Lobby)
                    SetButtonState(ButtonIndex.Lobby);
                else if (_mode == Mode.Scenario || _mode == Mode.CastleDefense || _mode == Mode.ScoreCahllenge || _mode == Mode.Boss)
                    SetButtonState(ButtonIndex.None);
                break;
            case PopupState.Friend:
                SetButtonState(ButtonIndex.Friend);
                break;
            case PopupState.Quest:
                SetButtonState(ButtonIndex.Quest);
                break;
            case PopupState.Inbox:
                SetButtonState(ButtonIndex.InBox);
                break;
            case PopupState.Shop:
                SetButtonState(ButtonIndex.Shop);
                break;

            case PopupState.Event:
                SetButtonState(ButtonIndex.None);
                break;
        }

        // The title flag is true only for MyInfo, Quest, Inbox and Shop.
        switch (_popupState)
        {
            case PopupState.MyInfo:
            case PopupState.Quest:
            case PopupState.Inbox:
            case PopupState.Shop:
                SetModeTitle(true);
                break;
            default:
                SetModeTitle(false);
                break;

        }
    }

    private void UpdateLegionInfo()
    {
        // The icons are replaced only when the legion grade has grade data, so an unknown grade
        // keeps the previous textures. The level label is always rewritten from text ID 2321 with
        // legionLevel as its argument.
        CombatGradeData combatGradeData = Singleton<GameDataManager>.Instance.CombatGradeDataHandler.GetData(Singleton<NetDataManager>.Instance.CastleDefense.legionGrade);
        if(combatGradeData != null)
        {
            textureLegionIcon.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(combatGradeData.icon);
            textureLegionCoverIcon.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(combatGradeData.coverIcon);
        }
        labelLegionLevel.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(2321, new object[] { Singleton<NetDataManager>.Instance.CastleDefense.legionLevel });
    }

    /// <summary>
    /// Only the mail box and quest buttons depend on content unlocks; every other position maps to
    /// None.
    /// </summary>
    private eContentActivationCategory getContentIndex(ButtonIndex index)
    {
        switch (index)
        {
            case ButtonIndex.InBox: return eContentActivationCategory.ContentActivationCategory_Mailbox;
            case ButtonIndex.Quest: return eContentActivationCategory.ContentActivationCategory_Quest;
            default: return eContentActivationCategory.ContentActivationCategory_None;
        }
    }

    private void updateButtonActiveState()
    {

        // Positions that map to None are always enabled. In ButtonIndex order, position 2 (Quest)
        // and position 3 (InBox) follow GetContentOpenState.
        for (int i = 0; i < buttonSetList.Count; ++i)
        {
            eContentActivationCategory index = getContentIndex((ButtonIndex)i);
            if (index == eContentActivationCategory.ContentActivationCategory_None)
            {
                buttonSetList[i].button.isEnabled = true;
            }
            else
            {
                buttonSetList[i].button.isEnabled = Singleton<PlayDataManager>.Instance.GetContentOpenState(index);
            }
        }
    }

    /// <summary>
    /// 버튼 상태 갱신.
    /// </summary>
    /// <param name="index"></param>
    private void SetButtonState(ButtonIndex index)
    {
        // The tween runs only on a change. A selected button that is not the target plays Type2,
        // an unselected target plays Type1, and a button already in the right state plays nothing.
        // Going from Lobby to Quest, for example, position 0 plays Type2 and position 2 plays
        // Type1.
        for (int i = 0; i < buttonSetList.Count; ++i)
        {
            var button = buttonSetList[i].button;
            if (null == button)
                continue;
            
            if( null != buttonSetList[i].tweenPlayerSelectedEffect)
            {
                if(button.selected && i != (int)index)
                {
                    buttonSetList[i].tweenPlayerSelectedEffect.PlayTween_Children(UITweener.ActionType.Type2, false);
                }
                else if(!button.selected && i == (int)index)
                {
                    buttonSetList[i].tweenPlayerSelectedEffect.PlayTween_Children(UITweener.ActionType.Type1, false);
                }
            }
                
            // selected is set after the tween check, so that check reads the old value.
            button.selected = (i == (int)index);
        }
    }

    /// <summary>
    /// Resets every selection tween to the Show action type whenever the menu becomes enabled.
    /// </summary>
    private void OnEnable()
    {
        for (int i = 0; i < buttonSetList.Count; ++i)
        {
            if (null != buttonSetList[i].tweenPlayerSelectedEffect)
            {
                buttonSetList[i].tweenPlayerSelectedEffect.SetActionType(UITweener.ActionType.Show);
            }
        }
    }

    /// <summary>
    /// Sets the same Show action type as OnEnable when the menu is disabled.
    /// </summary>
    private void OnDisable()
    {
        for (int i = 0; i < buttonSetList.Count; ++i)
        {
            if (null != buttonSetList[i].tweenPlayerSelectedEffect)
            {
                buttonSetList[i].tweenPlayerSelectedEffect.SetActionType(UITweener.ActionType.Show);
            }
        }
    }

    /// <summary>
    /// Timer callback from ScrollManager, ignored outside scroll mode. It shows the charge group if
    /// hidden, then writes the time formatted by TimeUtil.CalcRemainTime.
    /// </summary>
    public void UpdateScrollRemainTime(int remainTime)
    {
        if (!IsScroll_Mode())
            return;

        if (!scrollSoldierChargeGroup.activeSelf)
            scrollSoldierChargeGroup.SetActive(true);
        labelScrollSoldierChargeTime.text = TimeUtil.CalcRemainTime(remainTime);
    }

    /// <summary>
    /// Timer callback from CastleDefenseManager. It writes the same label as the scroll timer, so
    /// it gives way whenever scroll mode is active, including when a scroll shop is open in
    /// CastleDefense.
    /// </summary>
    public void UpdateCastleDefenseSoldierRemainTime(int remainTime)
    {
        if(IsScroll_Mode())
            return;

        if (_mode != Mode.CastleDefense)
            return;

        if (!scrollSoldierChargeGroup.activeSelf)
            scrollSoldierChargeGroup.SetActive(true);

        labelScrollSoldierChargeTime.text = TimeUtil.CalcRemainTime(remainTime);
    }

    /// <summary>
    /// Reevaluates whether the recharge group should be visible.
    /// </summary>
    void OnVipTimeOut()
    {
        UpdateScrollSoldierButtonActive();
    }

    /// <summary>
    /// UI 보이기/숨기기 이벤트 콜백.
    /// </summary>
    /// <param name="uiType">UI 타입.</param>
    /// <param name="visible">보이기/숨기기.</param>
	private void OnVsibleUIEvent(UIType uiType, bool visible)
	{
        switch (uiType)
        {
            case UIType.Shop:
            case UIType.ShopGold:
            case UIType.ShopRuby:
            case UIType.ShopVip:
            case UIType.ShopSupportItem:
            case UIType.ShopDefSword:
            case UIType.ShopDefBox:
            case UIType.MyInfo:
            case UIType.MailBox:
            case UIType.Quest:
            case UIType.Event:
            case UIType.Friend:
            case UIType.DailyTask:
            case UIType.Option:
            case UIType.ShopGacha:
                UpdatePopupState();
                break;
            case UIType.ShopScroll:
            case UIType.ShopSoldier:
				UpdatePopupState();
				UpdateScrollSolderGroup();
				break;
            default:
                break;
        }
    }

    public void SetModeTitle(bool isMenu)
    {
    }

    void SetNumber(int number, Transform parent)
    {
        // Clears parent's children before drawing, so repeated calls replace the number instead of
        // stacking digit images.
        TransformExtentions.DestroyChilds(parent);
        Singleton<UIManager>.Instance.CreateImageNumFonts(ImageNumFontType.GlobalMenuNum, number, true, parent);
    }

    /// <summary>
    /// 루비 표시.
    /// </summary>
    /// <param name="newRuby"></param>
    public void OnRubyChanged(long newRuby)
    {
        // The ###,# custom format gives an empty string for zero, so zero and negative values use
        // plain ToString. For example, 1234567 becomes 1,234,567 and 0 stays 0.
        labelRubyCount.text = (newRuby <= 0 ? newRuby.ToString() : string.Format("{0:###,#}", newRuby));
    }

    /// <summary>
    /// 병사 표시.
    /// </summary>
    /// <param name="newSoldierCount"></param>
    public void OnSoldierChanged(long newSoldierCount)
    {
        // The soldier label is left untouched in scroll mode; outside it, the label gets the same
        // formatting as the ruby count.
        if (IsScroll_Mode())
        {
            return;
        }

        labelSoldierCount.text = (newSoldierCount <= 0 ? newSoldierCount.ToString() : string.Format("{0:###,#}", newSoldierCount));

        UpdateScrollSoldierButtonActive();
    }

    public void OnChangeInventory()
    {
        // Reads the count only while the stone group is visible (CastleDefense or Boss). The n0
        // format adds group separators, so 12345 becomes 12,345 under the current culture.
        if (levelupStoneGroup.activeSelf)
        {
            int count = Singleton<PlayDataManager>.Instance.UserData.GetScenarioItemCount(ItemDataHandler.levelUpStoneGuid);
            labelLevelupStoneCount.text = count.ToString("n0");
        }

    }

    public void OnScrollChanged()
    {
        if (!IsScroll_Mode())
            return;

        // For a scroll value of 3 and five images, positions 0 to 2 are shown and 3 to 4 are
        // hidden; only objects whose state changes get SetActive.
        var scrollValue = Singleton<ScrollManager>.Instance.scroll;
        for (int i = 0; i < scrollImageList.Count; i++)
        {
            bool setActive = i < scrollValue;
            if (scrollImageList[i].activeSelf != setActive)
                scrollImageList[i].SetActive(setActive);
        }

        UpdateScrollSoldierButtonActive();
    }

    /// <summary>
    /// maxSoldier is not read. Icons whose index is below soldier are shown, so a soldier value of
    /// 2 shows the first two.
    /// </summary>
    void onCastleSoldierChanged(int soldier, int maxSoldier)
    {
        if (_mode != Mode.CastleDefense)
            return;

        for (int i = 0; i < swordImageList.Count; i++)
        {
            if (i < soldier)
                swordImageList[i].gameObject.SetActive(true);
            else
                swordImageList[i].gameObject.SetActive(false);
        }

        UpdateScrollSoldierButtonActive();
    }

    /// <summary>
    /// Same first-N rule as onCastleSoldierChanged for Boss tickets; maxSword is not read.
    /// </summary>
    void onKnightsSwordChanged(int sword, int maxSword)
    {
        if (_mode != Mode.Boss)
            return;

        for (int i = 0; i < knightsSwordImageList.Count; i++)
        {
            if (i < sword)
                knightsSwordImageList[i].gameObject.SetActive(true);
            else
                knightsSwordImageList[i].gameObject.SetActive(false);
        }

        UpdateScrollSoldierButtonActive();
    }

    /// <summary>
    /// In scroll mode the charge group stays visible only while scroll is below Currency.MaxScroll,
    /// so a full scroll hides the timer. In every other mode this hides the group, and the
    /// CastleDefense timer callback shows it again the next time it fires.
    /// </summary>
    private void UpdateScrollSoldierButtonActive()
    {
        if (IsScroll_Mode())
        {
            bool activeValue = Singleton<ScrollManager>.Instance.scroll < Singleton<GameDataManager>.Instance.GameConstant.constantData.Currency.MaxScroll;
            scrollSoldierChargeGroup.SetActive(activeValue);
        }
        else
        {
            bool activeValue = Singleton<CastleDefenseManager>.Instance.GetSword() < Singleton<CastleDefenseManager>.Instance.GetMaxSword();
            scrollSoldierChargeGroup.SetActive(false);
        }
    }

    public void OnTapRuby()
    {
        // Does nothing if the ruby shop is already open. Otherwise it closes all global pages,
        // opens the main shop and then the ruby shop, and works out the popup state again so the
        // title and highlight follow the new pages.
        if (null != Singleton<UIManager>.Instance.GetUI("ShopRuby"))
            return;

        Singleton<UIManager>.Instance.DestroyGlobalPages();
        Singleton<UIManager>.Instance.CreateShop(EShopType.Main);
        Singleton<UIManager>.Instance.CreateShop(EShopType.Ruby);

        UpdatePopupState();
    }

    public void OnTapScroll()
    {
        // Tapping the currency area shows only a message while the balance is above zero, and
        // opens a purchase window only when it is zero. Scroll mode uses the Heart store item,
        // CastleDefense uses the DefenseSoldier item, and Boss hands over to
        // OnClickBossTicketShop.
        if (IsScroll_Mode())
        {
            if (Singleton<ScrollManager>.Instance.scroll > 0)
            {
                // "스크롤이 충전되어 있습니다."
                string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(36);
                Singleton<UIManager>.Instance.MessageBox(message);
            }
            else
            {
                StoreData storeData = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.Heart);
                var purchaseGui = Singleton<UIManager>.Instance.CreateCommonItemPurchase();
                purchaseGui.Initialize(storeData);
            }
        }
        else if(_mode == Mode.CastleDefense)
        {
            if(Singleton<CastleDefenseManager>.Instance.GetSword() > 0)
            {
                string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(116);
                Singleton<UIManager>.Instance.MessageBox(message); //보유한 체력이 남아 있다
                return;
            }

            StoreData storeData = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.DefenseSoldier);
            // A missing DefenseSoldier store entry ends the tap with no message.
            if (storeData == null)
                return;

            var purchaseGui = Singleton<UIManager>.Instance.CreateCommonItemPurchase();
            purchaseGui.Initialize(storeData);
        }
        else if(_mode == Mode.Boss)
        {
            OnClickBossTicketShop();
        }
    }

    public void OnTapLegion()
    {
        Singleton<UIManager>.Instance.CreateUI<UI_CastleDefenseLeagueRewardView>("CastleDefenseLeagueRewardView", false);
    }

    public void OnClickBossTicketShop()
    {
        if(_mode != Mode.Boss)
            return;

        int currencyBossTicket = Singleton<BossManager>.Instance.GetBossTicket();
        // Three outcomes: at or above the maximum, text 481 is shown; with some tickets left, only
        // the wait for the next one is shown; with zero tickets, the player is asked to buy, with
        // price and wait shown together.
        if (currencyBossTicket >= Singleton<BossManager>.Instance.GetMaxBossTicket())
        {
            string message = Singleton<GameDataManager>.Instance.textDataHandler.GetText(481);
            Singleton<UIManager>.Instance.MessageBox(message);
        }
        else
        {
            float bossTicketRemainTtime = Singleton<BossManager>.Instance.GetRemainBossNextOpenTime();
            // The remaining seconds become DateTime ticks (10,000,000 per second) so that Hour,
            // Minute and Second can be read off. For example, 3725.5 seconds gives 1, 2 and 5, and
            // the fraction is dropped.
            DateTime datetime = new DateTime((long)(bossTicketRemainTtime * 10000000));
            string remainTimeText = Singleton<GameDataManager>.Instance.textDataHandler.GetText(449);
            remainTimeText = string.Format(remainTimeText, datetime.Hour, datetime.Minute, datetime.Second);

            if (currencyBossTicket > 0)
            {
                Singleton<UIManager>.Instance.MessageBox(remainTimeText);
            }
            else
            {
                StoreData storeData = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.BossTicket);
                if (storeData == null)
                    return;

                string buyConfirmText = Singleton<GameDataManager>.Instance.textDataHandler.GetText(448, storeData.price); // 기사검 2개를 충전하는데 루비 {%d}개를 소모하시겠습니까?
                string message = string.Format("{0}\n\n{1}", buyConfirmText, remainTimeText);
                // buyBossTicket is passed by name, together with this game object, as the confirm
                // handler, so the string must match that method's name.
                Singleton<UIManager>.Instance.MessageBox(message, gameObject, "buyBossTicket");
            }
        }
    }

    /// <summary>
    /// Checks ruby locally before sending. When ruby is short, the message offers onMoveRubyShop.
    /// Otherwise a store purchase request with the Heart item's id is sent, naming
    /// GC_PURCHASE_STORE_ITEM_RES as the expected reply.
    /// </summary>
    private void onBuyScroll()
    {
        StoreData storeData = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.Heart);
        if (Singleton<PlayDataManager>.Instance.UserData.ruby < storeData.price)
        {
            Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(14), gameObject, "onMoveRubyShop"); // 루비가 부족합니다. 루비 상점으로 이동하시겠습니까?
        }
        else
        {
            cCG_PURCHASE_STORE_ITEM_REQ req = new cCG_PURCHASE_STORE_ITEM_REQ();
            req.storeGuid = storeData.id;
            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ, ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES, req);
        }
    }

	/// <summary>
	/// Opens the main shop and then the ruby shop without closing other pages first, unlike
	/// OnTapRuby.
	/// </summary>
	private void onMoveRubyShop()
	{
		Singleton<UIManager>.Instance.CreateShop(EShopType.Main);
		Singleton<UIManager>.Instance.CreateShop(EShopType.Ruby);
	}

    void OnChangedCompleteCountListener(int daily, int week, int achievement)
    {
        // The badge shows the sum of the three counts, for example 2 + 1 + 3 = 6.
        labelQeustCompleteCount.value = daily + week + achievement;
    }

    /// <summary>
    /// 남은 메일 개수.
    /// </summary>
    public void OnChangeMailCountListener()
    {
        // Reads the total from NetDataManager instead of taking it as an argument, so it can be
        // called at any time to refresh the badge.
        labelMailCount.value = Singleton<NetDataManager>.Instance.GetMailTotalCount();
    }

    /// <summary>
    /// Only ruby-priced items are handled; any other payment type does nothing. When ruby is short,
    /// the prompt sends confirm to OnTapRuby and cancel to cancleCastleSoldier by name. Otherwise
    /// the purchase request is sent.
    /// </summary>
    void buyCastleSoldier()
    {
        StoreData storeData = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.DefenseSoldier);
        if (storeData == null)
            return;

        if(storeData.payment == PaymentType.Ruby)
        {
            if (Singleton<PlayDataManager>.Instance.UserData.ruby < storeData.price)
            {
                string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(14);
                Singleton<UIManager>.Instance.MessageBox(message, gameObject, "OnTapRuby", "cancleCastleSoldier");
            }
            else
            {
                cCG_PURCHASE_STORE_ITEM_REQ req = new cCG_PURCHASE_STORE_ITEM_REQ();
                req.storeGuid = storeData.id;
                Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ, ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES, req);
            }
        }

    }
    /// <summary>
    /// Empty cancel handler named in buyCastleSoldier's prompt.
    /// </summary>
    void cancleCastleSoldier()
    {

    }

    /// <summary>
    /// Same flow as buyCastleSoldier, for the BossTicket store item; the cancel handler name passed
    /// is OnCancel.
    /// </summary>
    void buyBossTicket()
    {
        StoreData storeData = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.BossTicket);
        if (storeData == null)
            return;

        if (storeData.payment == PaymentType.Ruby)
        {
            if (Singleton<PlayDataManager>.Instance.UserData.ruby < storeData.price)
            {
                string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(14);
                Singleton<UIManager>.Instance.MessageBox(message, gameObject, "OnTapRuby", "OnCancel");
            }
            else
            {
                cCG_PURCHASE_STORE_ITEM_REQ req = new cCG_PURCHASE_STORE_ITEM_REQ();
                req.storeGuid = storeData.id;
                Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ, ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES, req);
            }
        }
    }

    void cancleBossTicket()
    {

    }

    /// <summary>
    /// 모드 선택 버튼 터치.
    /// </summary>
    public void OnModeSelect()
    {
        // Clears pending packet state first. It acts only when the current game mode is
        // GameModeLobby: from any of the four sub-lobbies it closes global pages and moves from
        // that lobby to MainLobby, while in MainLobby only the pages are closed.
        Singleton<NetDataManager>.Instance.PacketClear();

        GameModeLobby gameMode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
        if (gameMode)
        {
            Singleton<UIManager>.Instance.DestroyGlobalPages();

            switch (gameMode.CurrentMode)
            {
                case GameModeLobby.LobbyMode.CastleDefenseLobby:
                    gameMode.SetLobbyMode(GameModeLobby.LobbyMode.CastleDefenseLobby, GameModeLobby.LobbyMode.MainLobby);
                    break;

                case GameModeLobby.LobbyMode.ScenarioLobby:
                    gameMode.SetLobbyMode(GameModeLobby.LobbyMode.ScenarioLobby, GameModeLobby.LobbyMode.MainLobby);
                    break;

                case GameModeLobby.LobbyMode.BossLobby:
                    gameMode.SetLobbyMode(GameModeLobby.LobbyMode.BossLobby, GameModeLobby.LobbyMode.MainLobby);
                    break;

                case GameModeLobby.LobbyMode.ScoreChallengeLobby:
                    gameMode.SetLobbyMode(GameModeLobby.LobbyMode.ScoreChallengeLobby, GameModeLobby.LobbyMode.MainLobby);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 내정보.
    /// </summary>
    public void OnMyInformation()
    {
        // Returns early while SnsConnectManager reports a connection. Whether the page is open is
        // read before DestroyGlobalPages closes everything, which makes the tap a toggle. The
        // visible-UI handler is called directly after the page is created.
        if (Singleton<SnsConnectManager>.Instance.IsConnected())
            return;

        bool show = (null != Singleton<UIManager>.Instance.GetUI("MyInfo"));
        Singleton<UIManager>.Instance.DestroyGlobalPages();
        if (!show)
        {
            Singleton<UIManager>.Instance.CreateUI("MyInfo", false);
			OnVsibleUIEvent(UIType.MyInfo, true);
        }
    }

    /// <summary>
    /// 우편함.
    /// </summary>
    public void OnMailBox()
    {
        // Whether the page is open is read before DestroyGlobalPages removes it, so a tap on an
        // open mail box closes it and a tap on a closed one opens it.
        bool show = (null != Singleton<UIManager>.Instance.GetUI("MailBox"));
        Singleton<UIManager>.Instance.DestroyGlobalPages();
        if(!show)
         {
            Singleton<UIManager>.Instance.CreateUI<UI_MailBox>("MailBox", false, UIType.MailBox);
        }
        else
        {
            HideSelected();
        }
    }

    /// <summary>
    /// 상점.
    /// </summary>
    public void OnShop()
    {
        // Any page in UIManager.ShopNameList counts as the shop being open, so tapping Shop from a
        // sub-shop closes it rather than returning to the main shop.
        bool show = IsShopSeriesOpened();
        Singleton<UIManager>.Instance.DestroyGlobalPages();
        if (!show)
        {
            Singleton<UIManager>.Instance.CreateShop(EShopType.Main);
        }
        else
        {
            HideSelected();
        }
    }

    /// <summary>
    /// 퀘스트.
    /// </summary>
    public void OnQuest()
    {
        // Same toggle as OnMailBox, for the quest page.
        bool show = (null != Singleton<UIManager>.Instance.GetUI("Quest"));
        Singleton<UIManager>.Instance.DestroyGlobalPages();
        if (!show)
        {
            Singleton<UIManager>.Instance.CreateUI<UI_Quest>("Quest", false, UIType.Quest);
        }
        else
        {
            HideSelected();
        }
    }

    /// <summary>
    /// 환경설정.
    /// </summary>
    public void OnSetting()
    {
        // Opens the option window without closing other pages, unlike the other bottom buttons.
        Singleton<UIManager>.Instance.CreateOption();
    }

    /// <summary>
    /// 친구정보.
    /// </summary>
    public void OnFriend()
    {
        // Same toggle as OnMailBox, for the friend page.
        bool show = (null != Singleton<UIManager>.Instance.GetUI("Friend"));
        Singleton<UIManager>.Instance.DestroyGlobalPages();
        if (!show)
        {
            Singleton<UIManager>.Instance.CreateUI<UI_Friend>("Friend", false, UIType.Friend);
        }
        else
        {
            HideSelected();
        }

    }
    public void OnGamble()
    {
        // When a settlement is pending (needCal), it shows the ruby or the plain settlement popup,
        // chosen by whether rewardRuby is nonzero, and never opens it twice. Otherwise, if the
        // content is open, it sets showGambleLobby before sending the data request. When the
        // content is closed, message 1622 is shown if that text exists.
        if (Singleton<NetDataManager>.Instance.Gamble.needCal)
        {
            if (Singleton<NetDataManager>.Instance.Gamble.rewardRuby != 0)
            {
                if (Singleton<UIManager>.Instance.GetUI<UI_ScoreChallengeCalculationRuby>("ScoreChallengeCalculationRuby") == null)
                    Singleton<UIManager>.Instance.CreateUI<UI_ScoreChallengeCalculationRuby>("ScoreChallengeCalculationRuby", false);
            }
            else
            {
                if (Singleton<UIManager>.Instance.GetUI<UI_ScoreChallengeCalculation>("ScoreChallengeCalculation") == null)
                    Singleton<UIManager>.Instance.CreateUI<UI_ScoreChallengeCalculation>("ScoreChallengeCalculation", false);
            }
        }
        else
        {

            if (Singleton<PlayDataManager>.Instance.isOpenGamble())
            {
                Singleton<NetDataManager>.Instance.Gamble.showGambleLobby = true;
                Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_GAMBLE_REQ, ePacketOpcode.GC_USER_GAME_DATA_GAMBLE_RES, new cCG_USER_GAME_DATA_GAMBLE_REQ());
            }
            else
            {
                string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1622);
                if (message != null)
                    Singleton<UIManager>.Instance.MessageBox(message);
            }
        }
    }

    /// <summary>
    /// 메뉴 선택 표시.
    /// </summary>
    private void ShowSelected(ButtonIndex index)
    {
        // Replays Show, with the second argument true, on every currently selected button, then
        // plays Show, with false, on the tween at the given index.
        for(int i = 0 ;i < buttonSetList.Count ; ++i)
        {
            if( buttonSetList[i].button.selected && null != buttonSetList[i].tweenPlayerSelectedEffect)
            {
                buttonSetList[i].tweenPlayerSelectedEffect.PlayTween_Children(UITweener.ActionType.Show, true);
            }
        }
        buttonSetList[(int)index].tweenPlayerSelectedEffect.PlayTween_Children(UITweener.ActionType.Show, false);
    }

    /// <summary>
    /// 메뉴 선택 표시 숨기기.
    /// </summary>
    private void HideSelected()
    {
    }

    public void OnEvent()
    {
        // With no attendance, mission or in-app events, instant message 96 is shown. With
        // attendance events alone, the daily events window opens and is initialized at once. If
        // any mission or in-app event exists, the event list board opens, unless it is already
        // open.
        if (Singleton<NetDataManager>.Instance.ClientEvent.attendevent.Count <= 0
            && Singleton<NetDataManager>.Instance.ClientEvent.missionevent.Count <= 0
            && Singleton<NetDataManager>.Instance.ClientEvent.inAppEvent.Count <= 0)
        {
            Singleton<UIManager>.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.textDataHandler.GetText(96));
        }
        else
        {
            if(Singleton<NetDataManager>.Instance.ClientEvent.attendevent.Count > 0
            && Singleton<NetDataManager>.Instance.ClientEvent.missionevent.Count <= 0
            && Singleton<NetDataManager>.Instance.ClientEvent.inAppEvent.Count <= 0)
            {
                UI_DailyEvents dailyEvents = Singleton<UIManager>.Instance.CreateUI<UI_DailyEvents>("DailyEvents", false);
                dailyEvents.Initialize();
            }
            else
            {
                if (null == Singleton<UIManager>.Instance.GetUI<UI_EventListBoard>())
                    Singleton<UIManager>.Instance.CreateUI<UI_EventListBoard>("EventListBoard", false);
            }
            

        }
    }

    public void OnForum()
    {
        Benzene.Instance.NaverPlugHome();
    }

    public void OnRanking()
    {
        // Creates the ranking page only when it is not open, registering it as
        // UIType.ScenarioRanking; taps while it is open do nothing.
        if (null == Singleton<UIManager>.Instance.GetUI("FriendRanking"))
        {
            Singleton<UIManager>.Instance.CreateUI<UI_FriendRanking>("FriendRanking", false, UIType.ScenarioRanking);
        }
    }

    public void UpdatePopupState()
    {
        // The first match wins when several pages are open, in this order: gacha shop, any shop in
        // ShopNameList, friend, mail box, my info, quest, daily task, option. With both Quest and
        // MailBox open, for example, the state becomes Inbox; no match gives None.
        if (null != Singleton<UIManager>.Instance.GetUI<UI_ShopGacha>("ShopGacha"))
        {
            SetPopupState(PopupState.Gacha);
        }
        else if (IsShopSeriesOpened())
        {
            SetPopupState(PopupState.Shop);
        }
        else if (null != Singleton<UIManager>.Instance.GetUI("Friend"))
        {
            SetPopupState(PopupState.Friend);
        }
        else if (null != Singleton<UIManager>.Instance.GetUI("MailBox"))
        {
            SetPopupState(PopupState.Inbox);
        }
        else if (null != Singleton<UIManager>.Instance.GetUI("MyInfo"))
        {
            SetPopupState(PopupState.MyInfo);
        }
        else if (null != Singleton<UIManager>.Instance.GetUI("Quest"))
        {
            SetPopupState(PopupState.Quest);
        }
        else if (null != Singleton<UIManager>.Instance.GetUI<UI_DailyTask>("DailyTask"))
        {
            SetPopupState(PopupState.DailyTesk);
        }
        else if (null != Singleton<UIManager>.Instance.GetUI<UI_Option>("Option"))
        {
            SetPopupState(PopupState.Setting);
        }
        else
        {
            SetPopupState(PopupState.None);
        }
    }

    /// <summary>
    /// 스크롤 모드인지 여부.
    /// </summary>
    private bool IsScroll_Mode()
    {
        // An open ShopScroll page counts as scroll mode in any menu mode; without it, only
        // Scenario does.
        if (null != Singleton<UIManager>.Instance.GetUI("ShopScroll"))
            return true;
        return (Mode.Scenario == _mode);
    }

    private bool IsShopSeriesOpened()
    {
        // Stops at the first open shop; an empty list returns false.
        string[] shopNameList = UIManager.ShopNameList;
        for (int i = 0; i < shopNameList.Length; ++i)
        {
            if (null != Singleton<UIManager>.Instance.GetUI(shopNameList[i]))
                return true;
        }
        return false;
    }

    /// <summary>
    /// 프로필 사진 설정.
    /// </summary>
    public void SetPortrait()
    {
        // When the friend list response is present, a hero portrait is set first as an immediate
        // picture, then the profile picture is requested through the portrait cache. Without that
        // response, only the hero portrait from UserPortraitData is used, and only if that data
        // exists.
        if (Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes != null)
        {
            texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(Singleton<PlayDataManager>.Instance.UserData.userPortraitId);

            _cacheData = Singleton<NetDataManager>.Instance.AddPortrait(Singleton<PlayDataManager>.Instance.userIdx, Singleton<PlayDataManager>.Instance.UserData.profilePicture);

            // A null cache entry leaves the hero portrait in place.
            if (_cacheData == null)
                return;
            // A texture that has already loaded is applied at once; otherwise OnPortraitLoaded
            // waits for onLoadingComplete.
            if (null != _cacheData.texture)
            {
                OnPortraitLoaded(_cacheData);
            }
            else
            {
                // Removing the handler before adding it keeps a single subscription when
                // SetPortrait runs again for the same cache entry.
                _cacheData.onLoadingComplete -= OnPortraitLoaded;
                _cacheData.onLoadingComplete += OnPortraitLoaded;
            }
        }
        else
        {
            UserPortraitData portraitData = Singleton<GameDataManager>.Instance.UserPortraitDataHandler.GetData(Singleton<PlayDataManager>.Instance.UserData.userPortraitId);
            if (portraitData != null)
                texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(portraitData.fileName);
        }
    }

    private void OnPortraitLoaded(PortraitCacheData cacheData)
    {
        // Returns if the texture widget is already gone, for example when loading finishes after
        // the menu has been destroyed.
        if (null == texturePortrait)
            return;

        if (cacheData != null)
        {
            texturePortrait.mainTexture = cacheData.texture;
            // Unsubscribes from the _cacheData field, not from the argument; the two are the same
            // entry when set up by SetPortrait.
            _cacheData.onLoadingComplete -= OnPortraitLoaded;
        }

        // The portrait object is shown only when a texture was actually assigned.
        if (null != texturePortrait.mainTexture)
        {
            texturePortrait.gameObject.SetActive(true);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Listeners are removed here so that managers that outlive the menu stop calling into this
        // object.
        RemoveEventListener();
    }

    void AddEvnetListener()
    {
        // Removing first makes repeated registration harmless, because each handler then ends up
        // added once. Each manager is touched only if IsExistInstance reports it exists.
        RemoveEventListener();
        if (Singleton<UIManager>.IsExistInstance())
            Singleton<UIManager>.Instance.visibleUIEvent += OnVsibleUIEvent;
        if (Singleton<PlayDataManager>.IsExistInstance())
        {
            Singleton<PlayDataManager>.Instance.UserData.OnChangedRubyListenter += OnRubyChanged;
            Singleton<PlayDataManager>.Instance.UserData.OnChangeInventory += OnChangeInventory;
            Singleton<PlayDataManager>.Instance.UserData.Invalidate();						// UI 초기화 이벤트 발생용
        }
        if (Singleton<ScrollManager>.IsExistInstance())
        {
            Singleton<ScrollManager>.Instance.updateScrollListener += OnScrollChanged;
            Singleton<ScrollManager>.Instance.updateScrollRemainTimeListener += UpdateScrollRemainTime;
        }
        if (Singleton<CastleDefenseManager>.IsExistInstance())
        {
            Singleton<CastleDefenseManager>.Instance.AddChangeSwordListener(onCastleSoldierChanged);
            Singleton<CastleDefenseManager>.Instance.AddUpdateSwordRemainTimeListener(UpdateCastleDefenseSoldierRemainTime);
        }

        if (Singleton<BossManager>.IsExistInstance())
        {
            Singleton<BossManager>.Instance.AddChangeBossTicketListener(onKnightsSwordChanged);
        }


        if (Singleton<AchievementManager>.IsExistInstance())
            Singleton<AchievementManager>.Instance.OnChangedCompleteCountListener += OnChangedCompleteCountListener;

        // _cacheData is null when this runs from Awake, so this step matters only on a later call.
        if(_cacheData != null)
            _cacheData.onLoadingComplete += OnPortraitLoaded;
    }

    void RemoveEventListener()
    {
        // Mirror of AddEvnetListener, with each removal guarded in the same way; the portrait
        // handler is removed only when a cache entry exists.
        if (Singleton<UIManager>.IsExistInstance())
            Singleton<UIManager>.Instance.visibleUIEvent -= OnVsibleUIEvent;
        if (Singleton<PlayDataManager>.IsExistInstance())
        {
            Singleton<PlayDataManager>.Instance.UserData.OnChangedRubyListenter -= OnRubyChanged;
            Singleton<PlayDataManager>.Instance.UserData.OnChangeInventory -= OnChangeInventory;
        }
        if (Singleton<ScrollManager>.IsExistInstance())
        {
            Singleton<ScrollManager>.Instance.updateScrollListener -= OnScrollChanged;
            Singleton<ScrollManager>.Instance.updateScrollRemainTimeListener -= UpdateScrollRemainTime;
        }
        if (Singleton<CastleDefenseManager>.IsExistInstance())
        {
            Singleton<CastleDefenseManager>.Instance.SubChangeSwordListener(onCastleSoldierChanged);
            Singleton<CastleDefenseManager>.Instance.SubUpdateSwordRemainTimeListener(UpdateCastleDefenseSoldierRemainTime);
        }
        if (Singleton<BossManager>.IsExistInstance())
        {
            Singleton<BossManager>.Instance.SubChangeBossTicketListener(onKnightsSwordChanged);
        }


        if (Singleton<AchievementManager>.IsExistInstance())
            Singleton<AchievementManager>.Instance.OnChangedCompleteCountListener -= OnChangedCompleteCountListener;

        if (_cacheData != null)
            _cacheData.onLoadingComplete -= OnPortraitLoaded;
    }



    /// <summary>
    /// The parameter named gameObject hides the component's own gameObject, so SetShow and SetHide
    /// act on the argument, not on this menu; a null argument does nothing.
    /// </summary>
    public void SetShow(GameObject gameObject)
    {
        if (gameObject != null)
        {
            gameObject.SetActive(true);
        }
    }

    public void SetHide(GameObject gameObject)
    {
        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }
    }

    public void PlayFx(GameObject trans, GameObject fxPrefab)
    {
        // Plays the effect named after fxPrefab at the world origin. When a parent is given, the
        // effect is reparented and its local position, rotation and scale are reset so it sits
        // exactly on trans; without a parent it stays at the origin.
        if (fxPrefab != null && !string.IsNullOrEmpty(fxPrefab.name))
        {
            
            FxInfo info = new FxInfo(fxPrefab.name);
            info.GetID();
            FxBehaviour fx = Singleton<FxManager>.Instance.PlayFx(info, Vector3.zero, Quaternion.identity);

            if (fx != null && trans != null)
            {
                fx.transform.parent = trans.transform;
                fx.transform.localPosition = Vector3.zero;
                fx.transform.localRotation = Quaternion.identity;
                fx.transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Returns true when the back press was handled. Outside the lobby game mode or during the
    /// tutorial, it returns false at once.
    /// </summary>
    public override bool AndroidBackButton()
    {
        GameModeLobby gameMode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
        if (null == gameMode)
            return false;

        if (Singleton<PlayDataManager>.Instance.IsTutorialMode)
            return false;

        // 시나리오모드 카메라 중간이다.
        if (gameMode.MoveTargetMode == GameModeLobby.LobbyMode.ScenarioLobby && gameMode.IsMoving)
        {
            // While the camera is moving into a sub-lobby, MoveCamera is called on that lobby's
            // path with false as its first flag. While the camera is stopped in a sub-lobby, pages
            // are closed and the mode returns to MainLobby.
            gameMode.MoveCamera(GameModeLobby.CameraPath.ToScenario, false, true);
            return true;
        }
        // 시나리오모드에 멈춰 있다.
        else if (gameMode.CurrentMode == GameModeLobby.LobbyMode.ScenarioLobby &&
            !gameMode.IsMoving)
        {
            Singleton<UIManager>.Instance.DestroyGlobalPages();
            gameMode.SetLobbyMode(
            GameModeLobby.LobbyMode.ScenarioLobby, GameModeLobby.LobbyMode.MainLobby);
            return true;
        }
        // 성지킴이모드 카메라 중간이다.
        else if (gameMode.MoveTargetMode == GameModeLobby.LobbyMode.CastleDefenseLobby && gameMode.IsMoving)
        {
            gameMode.MoveCamera(GameModeLobby.CameraPath.ToCastleDefense, false, true);
            return true;
        }
        // 성지킴이모드에 멈춰 있다.
        else if (gameMode.CurrentMode == GameModeLobby.LobbyMode.CastleDefenseLobby &&
            !gameMode.IsMoving)
        {
            Singleton<UIManager>.Instance.DestroyGlobalPages();
            gameMode.SetLobbyMode(
            GameModeLobby.LobbyMode.CastleDefenseLobby, GameModeLobby.LobbyMode.MainLobby);
            return true;
        }
        // 점수챌린지모드 카메라 중간이다.
        else if (gameMode.MoveTargetMode == GameModeLobby.LobbyMode.ScoreChallengeLobby && gameMode.IsMoving)
        {
            gameMode.MoveCamera(GameModeLobby.CameraPath.ToScoreChallenge, false, true);
            return true;
        }
        // 점수챌린지모드에 멈춰 있다.
        else if (gameMode.CurrentMode == GameModeLobby.LobbyMode.ScoreChallengeLobby &&
            !gameMode.IsMoving)
        {
            Singleton<UIManager>.Instance.DestroyGlobalPages();
            gameMode.SetLobbyMode(
            GameModeLobby.LobbyMode.ScoreChallengeLobby, GameModeLobby.LobbyMode.MainLobby);
            return true;
        }
        // 메인로비 카메라 중간이다.
        else if (gameMode.MoveTargetMode == GameModeLobby.LobbyMode.MainLobby && gameMode.IsMoving)
        {
            // When moving toward MainLobby from a sub-lobby, MoveCamera is called on that
            // sub-lobby's path with true as its first flag.
            if (gameMode.CurrentMode == GameModeLobby.LobbyMode.ScenarioLobby)
            {
                gameMode.MoveCamera(GameModeLobby.CameraPath.ToScenario, true, true);
                return true;
            }
            else if (gameMode.CurrentMode == GameModeLobby.LobbyMode.CastleDefenseLobby)
            {
                gameMode.MoveCamera(GameModeLobby.CameraPath.ToCastleDefense, true, true);
                return true;
            }
            else if (gameMode.CurrentMode == GameModeLobby.LobbyMode.ScoreChallengeLobby)
            {
                gameMode.MoveCamera(GameModeLobby.CameraPath.ToScoreChallenge, true, true);
                return true;
            }
        }

        // BossLobby, a stopped MainLobby and a move to MainLobby from BossLobby are not matched
        // above, so the press is left unhandled.
        return false;
    }
}
