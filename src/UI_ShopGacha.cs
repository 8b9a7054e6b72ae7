/*
 * Drives the gacha shop screen, which has two slot lists (normal and premium) filled from
 * GachaManager, three cost buttons, a reset countdown, and the draw and reset animations. Requests
 * start in OnNotify_GachaNormal, OnNotify_GachaPremium or OnNotify_GachaReset. If GachaManager's
 * send call returns true, these set lockGacha and waitPacket and start the animations. GachaResult
 * or Refresh_GachaList clears waitPacket, then animation callbacks such as
 * OnNotify_GachaDelayFinished and OnNotify_ResetFinished clear lockGacha and reveal the outcome.
 * TimeParser is static state written by both timer handlers, and the Animator's State integer
 * selects the screen animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_ShopGacha : UI_SubShopBase
{
    /// <summary>
    /// Holds the widgets of one cost button, and its setters push values into them. The ruby and
    /// ticket setters skip a missing label, while state and enable use their objects without a null
    /// check.
    /// </summary>
    [Serializable]
    public class GachaButton
    {
        public GameObject objFree;
        public GameObject objRuby;
        public GameObject objTicket;
        public UILabelNumeric labelRuby;
        public UILabelNumeric labelTicket;
        public UILabel labelRemainTime;
        public UIButton button;

        public int ruby
        {
            set
            {
                if (null != labelRuby)
                {
                    labelRuby.value = value;
                }
            }
        }
        public int ticketCount
        {
            set
            {
                if (null != labelTicket)
                {
                    labelTicket.value = value;
                }
            }
        }

        public GachaCostType state
        {
            set
            {
                // For each known cost type, exactly one of the three cost markers stays active.
                // Any other GachaCostType value leaves the markers as they were.
                switch (value)
                {
                    case GachaCostType.Free:
                        objFree.SetActive(true);
                        objRuby.SetActive(false);
                        objTicket.SetActive(false);
                        break;

                    case GachaCostType.Ticket:
                        objFree.SetActive(false);
                        objRuby.SetActive(false);
                        objTicket.SetActive(true);
                        break;

                    case GachaCostType.Ruby:
                        objFree.SetActive(false);
                        objRuby.SetActive(true);
                        objTicket.SetActive(false);
                        break;
                }
            }
        }

        public bool enable
        {
            set
            {
                button.isEnabled = value;
            }
        }
    }


    /// <summary>
    /// Animator integer parameter. The values set in this class are 0 for idle, 1 at reset start, 2
    /// when the reset finishes, 3 for a normal draw and 4 for a premium draw.
    /// </summary>
    public const string AnimKey = "State";

    /// <summary>
    /// inverse, lapCount and itemHeight size the scroll distance used in ResetAnimation.
    /// </summary>
    public bool inverse = false;
    public int lapCount = 3;
    public float itemHeight = 150;
    public UIShopGachaSlot prefabGachaSlot_Normal;
    public UIShopGachaSlot prefabGachaSlot_Rare;
    public UI_CommonReceiveItem prefabGachaResult;

    public ShakeCam shakeNormal;
    public ShakeCam shakePremium;

    public UIScrollView scrollView_Normal;
    public Transform parentRoot_Normal;

    public UIScrollView scrollView_Premium;
    public Transform parentRoot_Premium;

    public UILabel labelTicket_FreeNormal;
    public UILabel labelMaxTicket_FreeNormal;
    public UILabel labelPurchaseCount;

    public FXAlphaHide fxResetEffect;
    public FXAlphaHide fxNoraml;
    public FXAlphaHide fxPremium;

    public AudioClip audioGachaReset;
    public Animator animator;
    /// <summary>
    /// skip is set by OnNotify_Skip and cleared after the delayed finish. waitPacket stays true
    /// from sending a request until GachaResult or Refresh_GachaList runs, and OnNotify_Skip
    /// refuses to skip while it is set.
    /// </summary>
    public bool skip = false;
    public bool waitPacket = false;

    private bool _lockGacha = false;

    /// <summary>
    /// Locking disables all three buttons and shows objLcokContent. Every assignment resets
    /// gachaAnimType to None, so gachaAnimType must be set after lockGacha, as the draw and reset
    /// methods do. Unlocking also processes waiting achievement packets and the legion level, and
    /// fades out any active draw effect.
    /// </summary>
    public bool lockGacha
    {
        get
        {
            return _lockGacha;
        }
        set
        {
            _lockGacha = value;

            gachaAnimType = GachaAnimType.None;

            gachaButton_Reset.enable = !value;
            gachaButton_Normal.enable = !value;
            gachaButton_Premium.enable = !value;

            objLcokContent.SetActive(value);

            if (_lockGacha == false)
            {
                cGC_COMPLETED_ACHIEVEMENT_LIST_UPDATED_NFY_HANDLER.ProcessWaitPackets();
                Singleton<CastleDefenseManager>.Instance.ProcessLegionLevel();

                if (fxNoraml.gameObject.activeSelf)
                {
                    fxNoraml.PlayHide();
                }
                if (fxPremium.gameObject.activeSelf)
                {
                    fxPremium.PlayHide();
                }
            }
        }
    }

    public int resetSoundKey = 0;
    public GachaAnimType gachaAnimType = GachaAnimType.None;

    public GameObject objLcokContent;
    public GameObject objFreeTicketCount;

    public GachaButton gachaButton_Reset;
    public GachaButton gachaButton_Normal;
    public GachaButton gachaButton_Premium;

    public UIGachaAnimation gachaAnimation;

    public UIGachaResetAnimation gachaResetAnim_Normal;
    public UIGachaResetAnimation gachaResetAnim_Premium;

    /// <summary>
    /// Filled by InitList in the same order as GachaManager's lists, so a slot's position matches
    /// its entry index.
    /// </summary>
    public List<UIShopGachaSlot> slotList_Normal = new List<UIShopGachaSlot>();
    public List<UIShopGachaSlot> slotList_Premium = new List<UIShopGachaSlot>();

    /// <summary>
    /// Holds the last non-positive countdown value that triggered ActionFreeReset. long.MinValue
    /// means none yet, so the next countdown reaching zero prompts again.
    /// </summary>
    public long prevResetTime = long.MinValue;

    public UI_ShopGacha()
        : base(EShopType.Gacha)
    {
    }

    /// <summary>
    /// The templates are hidden so only their clones show. Each listener is removed before it is
    /// added, so a repeated Awake cannot subscribe twice. Both timer handlers are called at once
    /// with the current values, so labels are filled before the first timer event.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        prefabGachaSlot_Rare.gameObject.SetActive(false);
        prefabGachaSlot_Normal.gameObject.SetActive(false);

        // Hides the global bottom menu while this screen exists; OnDestroy shows it again.
        SetActiveUI(false);

        Singleton<PlayDataManager>.Instance.UserData.OnChangedRubyListenter -= OnNotify_ChangeRuby;
        Singleton<PlayDataManager>.Instance.UserData.OnChangedRubyListenter += OnNotify_ChangeRuby;

        Singleton<GachaManager>.Instance.OnChangeRemainTime_Reset -= OnNotify_ChangeRemainTImeRefresh;
        Singleton<GachaManager>.Instance.OnChangeRemainTime_Reset += OnNotify_ChangeRemainTImeRefresh;

        Singleton<GachaManager>.Instance.OnChangeRemainTime_FreeTicket -= OnNotify_ChangeRemainTImeFreeTicket;
        Singleton<GachaManager>.Instance.OnChangeRemainTime_FreeTicket += OnNotify_ChangeRemainTImeFreeTicket;

        OnNotify_ChangeRemainTImeRefresh(Singleton<GachaManager>.Instance.remainTime_Reset);
        OnNotify_ChangeRemainTImeFreeTicket(Singleton<GachaManager>.Instance.remainTime_FreeTicket);

        UINew_Gacha.ActiveGacha();
    }

    /// <summary>
    /// Wires the reset animations' per-slot callbacks before any list refresh can hand data to
    /// them. It then fills the ruby labels, the slots, the button states and the purchase count.
    /// </summary>
    private void Start()
    {
        gachaButton_Reset.labelRuby.limitValue = GachaManager.rubyCost_Reset;
        gachaButton_Normal.labelRuby.limitValue = GachaManager.rubyCost_Normal;
        gachaButton_Premium.labelRuby.limitValue = GachaManager.rubyCost_Premium;

        gachaResetAnim_Normal.onChangeGachaInfo = OnNotify_NormalChangeGachaInfo;
        gachaResetAnim_Premium.onChangeGachaInfo = OnNotify_PremiumChangeGachaInfo;

        UpdateRuby(Singleton<PlayDataManager>.Instance.UserData.ruby);

        Refresh_GachaList();
        Refresh_GachaState();
        Refresh_GachaPurchaseCount();

        scrollView_Normal.MoveRelative(new Vector3(0, 320, 0), false);
        scrollView_Premium.MoveRelative(new Vector3(0, 320, 0), false);
    }

    public void Refresh_GachaPurchaseCount()
    {
        labelPurchaseCount.text = string.Format("{0} / {1}",
            Singleton<GachaManager>.Instance.purchaseTotalCount,
            Singleton<GachaManager>.Instance.purchaseMaxCount);
    }

    /// <summary>
    /// Clears waitPacket, ending the wait started by a send. While a reset animation plays, the new
    /// lists go to the animations, which push entries to slots through the onChangeGachaInfo
    /// callbacks; otherwise the slots are rebound directly. prevResetTime is cleared so the next
    /// countdown expiry prompts again.
    /// </summary>
    public void Refresh_GachaList()
    {
        waitPacket = false;

        if (gachaResetAnim_Normal.isPlay || gachaResetAnim_Premium.isPlay)
        {
            gachaResetAnim_Normal.SetList(Singleton<GachaManager>.Instance.gachaInfo_NormalList);
            gachaResetAnim_Premium.SetList(Singleton<GachaManager>.Instance.gachaInfo_PremiumList);
        }
        else
        {
            InitList(slotList_Normal, Singleton<GachaManager>.Instance.gachaInfo_NormalList, parentRoot_Normal, prefabGachaSlot_Normal);
            InitList(slotList_Premium, Singleton<GachaManager>.Instance.gachaInfo_PremiumList, parentRoot_Premium, prefabGachaSlot_Rare);
        }

        prevResetTime = long.MinValue;
    }

    /// <summary>
    /// Re-reads the free ticket count, its configured maximum, each button's cost type and the
    /// owned count of that button's ticket item.
    /// </summary>
    public void Refresh_GachaState()
    {
        labelTicket_FreeNormal.text = Singleton<GachaManager>.Instance.gachaFreeTicket_Normal.ToString();
        labelMaxTicket_FreeNormal.text = Singleton<GameDataManager>.Instance.GameConstant.constantData.Currency.MaxGachaFreeTicket.ToString();

        gachaButton_Reset.state = Singleton<GachaManager>.Instance.CalcGachaState_Reset();
        gachaButton_Reset.ticketCount = Singleton<PlayDataManager>.Instance.UserData.GetScenarioItemCount(GachaManager.ticketGuid_Reset);

        gachaButton_Normal.state = Singleton<GachaManager>.Instance.CalcGachaState_Ticket(eGachaType.GachaType_Normal);
        gachaButton_Normal.ticketCount = Singleton<PlayDataManager>.Instance.UserData.GetScenarioItemCount(GachaManager.ticketGuid_Normal);

        gachaButton_Premium.state = Singleton<GachaManager>.Instance.CalcGachaState_Ticket(eGachaType.GachaType_Special);
        gachaButton_Premium.ticketCount = Singleton<PlayDataManager>.Instance.UserData.GetScenarioItemCount(GachaManager.ticketGuid_Premium);
    }

    public void UpdateRuby(long newValue)
    {
        gachaButton_Reset.ruby = (int)newValue;
        gachaButton_Normal.ruby = (int)newValue;
        gachaButton_Premium.ruby = (int)newValue;
    }

    /// <summary>
    /// Empties only the tracking list, not the parent's children. CreateGachaSlot reuses the child
    /// at each index, so refreshing with the same count rebinds existing slots instead of cloning
    /// new ones.
    /// </summary>
    void InitList(List<UIShopGachaSlot> slotList, List<GachaInfo> list, Transform parent, UIShopGachaSlot prefab)
    {
        slotList.Clear();

        for (int i = 0; i < list.Count; i++)
        {
            UIShopGachaSlot slotCtrl = CreateGachaSlot(parent, i, prefab);
            if (null == slotCtrl) continue;

            slotCtrl.SetData(list[i]);
            slotList.Add(slotCtrl);
        }
    }

    /// <summary>
    /// The clone is activated explicitly because Awake deactivated the prefab and Instantiate
    /// copies that inactive state. The name carries the index, and scale and position are reset
    /// after parenting.
    /// </summary>
    UIShopGachaSlot CreateGachaSlot(Transform parent, int index, UIShopGachaSlot prefabGachaSlot)
    {
        // 기존 거
        UIShopGachaSlot slot = parent.FindChild_Component<UIShopGachaSlot>(index);
        if (null != slot) return slot;

        // 새로 만들기
        slot = GameObject.Instantiate(prefabGachaSlot) as UIShopGachaSlot;
        if (null == slot) return null;

        slot.name = string.Format("gachaItem_{0}", index);
        slot.transform.SetParent(parent);
        slot.transform.localScale = Vector3.one;
        slot.transform.localPosition = Vector3.zero;
        slot.gameObject.SetActive(true);

        return slot;
    }

    /// <summary>
    /// Handles a draw reply. A null gachaInfo only unlocks the screen. Otherwise the draw animation
    /// is told the winning index and a hidden result window is created: an inactive growth window
    /// for a unit reward, or an item window at alpha 0. FinishedAction reveals it later, and both
    /// windows call OnNotify_GachaResultClose when closed.
    /// </summary>
    public void GachaResult(GachaInfo gachaInfo, cCastleDefenseUnit finalUnitData)
    {
        waitPacket = false;

        if (null == gachaInfo)
        {
            lockGacha = false;
            return;
        }

        gachaAnimation.Finish(gachaInfo.index);

        if (null != gachaInfo.defUnitData)
        {
            UI_CastleDefenseUnitGrowth growth = Singleton<UIManager>.Instance.CreateUI<UI_CastleDefenseUnitGrowth>("CastleDefenseUnitGrowth", false, true, null, true);
            if (null != growth)
            {
                cCastleDefenseUnit unitData = Singleton<NetDataManager>.Instance.CastleDefense.FindUnitInfo(finalUnitData.unitNo, finalUnitData.unitType);
                growth.Init(unitData, finalUnitData, 0.0f);
                growth.gameObject.SetActive(false);
                growth.OnCloseEventListener = OnNotify_GachaResultClose;
            }
        }
        else
        {
            UI_CommonReceiveItem gachaResult = Singleton<UIManager>.Instance.CreateUI<UI_CommonReceiveItem>("CommonReceiveItem", false, true, null, true);
            if (null != gachaResult)
            {
                gachaResult.panel.alpha = 0;
                gachaResult.removeNoFixedUIWhenABB = false;
                gachaResult.gachaInfo = gachaInfo;
                gachaResult.OnCloseEventListenr = OnNotify_GachaResultClose;
            }
        }
    }

    /// <summary>
    /// The scroll distance is itemHeight × child count × lapCount, negative unless inverse is set.
    /// For example, itemHeight 150, 10 children, lapCount 3 and inverse false give value −4500, so
    /// tween.to.y is from.y − 4500; with inverse true it is from.y + 4500. Motion blur stays on
    /// until OnNotify_ResetFinished or FinishedAction turns it off.
    /// </summary>
    public void ResetAnimation(Transform parent, UIScrollView scrollView, TweenScrollViewMove tween)
    {
        lockGacha = true;
        waitPacket = true;
        gachaAnimType = GachaAnimType.Reset;

        float inv = inverse ? 1.0f : -1.0f;
        float value = itemHeight * parent.childCount * lapCount * inv;

        tween.from = scrollView.transform.localPosition;
        tween.to = new Vector2(0, tween.from.y - -value);
        tween.ResetToBeginning();
        tween.PlayForward();

        ApplyMotionBlur(true);
    }

    /// <summary>
    /// The countdown label and the free-ticket counter are toggled only when their state changes.
    /// The counter shows when no countdown runs and at least one free normal ticket exists; for
    /// example, 2 tickets with isRemainTime false shows it. The normal button's cost type is
    /// recomputed only when that visibility flips.
    /// </summary>
    public void UpdateGachaFreeTicket(bool isRemainTime)
    {
        if (isRemainTime != gachaButton_Normal.labelRemainTime.gameObject.activeSelf)
        {
            gachaButton_Normal.labelRemainTime.gameObject.SetActive(isRemainTime);
        }

        bool active = !isRemainTime && Singleton<GachaManager>.Instance.gachaFreeTicket_Normal > 0;

        if (objFreeTicketCount.activeSelf != active)
        {
            objFreeTicketCount.SetActive(active);
            gachaButton_Normal.state = Singleton<GachaManager>.Instance.CalcGachaState_Ticket(eGachaType.GachaType_Normal);
        }
    }

    /// <summary>
    /// Returns true only when unlocked and the reset countdown has run out, after opening a message
    /// box with OnNotify_RsetTimeOver as its callback. Both Send methods return without purchasing
    /// in that case. The callback is passed by method name, so OnNotify_RsetTimeOver must keep its
    /// name.
    /// </summary>
    public bool ActionFreeReset()
    {
        if (lockGacha)
        {
            return false;
        }

        if (Singleton<GachaManager>.Instance.remainTime_Reset > 0)
        {
            return false;
        }

        string body = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1615); // 리셋된 품목이 갱신되었습니다.

        Singleton<UIManager>.Instance.MessageBox(body, gameObject, "OnNotify_RsetTimeOver", false);

        return true;
    }

    /// <summary>
    /// Locks before setting gachaAnimType, because the lockGacha setter resets it. The reset effect
    /// is deactivated and then reactivated so it restarts even if it was already active.
    /// </summary>
    public void PlayGachaResetAnim()
    {
        lockGacha = true;
        waitPacket = true;
        gachaAnimType = GachaAnimType.Reset;

        gachaResetAnim_Normal.Play();
        gachaResetAnim_Premium.Play();
        fxResetEffect.gameObject.SetActive(false);
        fxResetEffect.gameObject.SetActive(true);

        animator.SetInteger(AnimKey, 1);
    }

    /// <summary>
    /// Unlocks, jumps any running reset animation to its end, and returns the animator and camera
    /// shake to idle.
    /// </summary>
    public void ForceStopResetAnimaion()
    {
        lockGacha = false;

        if (gachaResetAnim_Normal.isPlay)
        {
            gachaResetAnim_Normal.Finish();
        }
        if (gachaResetAnim_Premium.isPlay)
        {
            gachaResetAnim_Premium.Finish();
        }

        PlayIdleAnimation();
    }

    public void ForceStopGachaAnimaion()
    {
        lockGacha = false;

        gachaAnimation.ForceStop();

        PlayIdleAnimation();
    }

    public void OnNotify_ResetStartFinishAnimation()
    {
        animator.SetInteger(AnimKey, 2);
        fxResetEffect.PlayHide();
    }

    /// <summary>
    /// After a reset ends the countdown is checked again, so an already expired list prompts for
    /// another refresh straight away.
    /// </summary>
    public void OnNotify_ResetFinished()
    {
        lockGacha = false;

        ApplyMotionBlur(false);

        ActionFreeReset();
    }

    /// <summary>
    /// Every type other than GachaType_Special maps to the normal list; FindGachaSlot follows the
    /// same rule.
    /// </summary>
    public List<UIShopGachaSlot> FindList(eGachaType gachaType)
    {
        if (gachaType == eGachaType.GachaType_Special)
        {
            return slotList_Premium;
        }

        return slotList_Normal;
    }

    public UIShopGachaSlot FindGachaSlot(eGachaType gachaType, int index)
    {
        if (gachaType == eGachaType.GachaType_Special)
            return slotList_Premium.FindItem_Index<UIShopGachaSlot>(index);

        return slotList_Normal.FindItem_Index<UIShopGachaSlot>(index);
    }

    /// <summary>
    /// Stops here while the expired-list prompt is shown. The effect, animator state, camera shake
    /// and lock start only if Send_GachaPurchase returns true. Locking precedes setting
    /// gachaAnimType so the setter does not clear it.
    /// </summary>
    public void Send_GachaPlayNormal()
    {
        if (ActionFreeReset()) return;

        if (Singleton<GachaManager>.Instance.Send_GachaPurchase(eGachaType.GachaType_Normal))
        {
            fxNoraml.gameObject.SetActive(true);

            animator.SetInteger(AnimKey, 3);
            shakeNormal.enabled = true;

            lockGacha = true;
            waitPacket = true;

            gachaAnimType = GachaAnimType.Gacha;

            gachaAnimation.Play(eGachaType.GachaType_Normal);
        }
    }

    /// <summary>
    /// Follows the same sequence as Send_GachaPlayNormal, using the premium effect, the premium
    /// shake and animator value 4.
    /// </summary>
    public void Send_GachaPlayPremium()
    {
        if (ActionFreeReset()) return;

        if (Singleton<GachaManager>.Instance.Send_GachaPurchase(eGachaType.GachaType_Special))
        {
            fxPremium.gameObject.SetActive(true);

            animator.SetInteger(AnimKey, 4);
            shakePremium.enabled = true;

            lockGacha = true;
            waitPacket = true;

            gachaAnimType = GachaAnimType.Gacha;

            gachaAnimation.Play(eGachaType.GachaType_Special);
        }
    }

    /// <summary>
    /// Does nothing if UIManager doesn't exist or the GlobalMenu UI isn't found.
    /// </summary>
    public void SetActiveUI(bool active)
    {
        if (!Singleton<UIManager>.IsExistInstance())
            return;

        UI_GlobalMenu globalMenu = Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>("GlobalMenu");
        if (null != globalMenu)
        {
            globalMenu.bottomMenu.SetActive(active);
        }
    }

    /// <summary>
    /// Input is ignored while locked. When GachaManager flags the purchase-count warning, a message
    /// box is shown with Send_GachaPlayNormal named as its callback; otherwise the draw is sent at
    /// once. OnNotify_GachaPremium does the same for premium.
    /// </summary>
    public void OnNotify_GachaNormal()
    {
        if (lockGacha) return;

        if (Singleton<GachaManager>.Instance.IsPurchaseMaxCountWarring)
        {
            string msg = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1614);
            Singleton<UIManager>.Instance.MessageBox(msg, gameObject, "Send_GachaPlayNormal", null, false);
        }
        else
        {
            Send_GachaPlayNormal();
        }
    }

    public void OnNotify_GachaPremium()
    {
        if (lockGacha) return;

        if (Singleton<GachaManager>.Instance.IsPurchaseMaxCountWarring)
        {
            string msg = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1614);
            Singleton<UIManager>.Instance.MessageBox(msg, gameObject, "Send_GachaPlayPremium", null, false);
        }
        else
        {
            Send_GachaPlayPremium();
        }
    }

    /// <summary>
    /// Starts the reset animation only if Send_GachaList returns true.
    /// </summary>
    public void OnNotify_GachaReset()
    {
        if (lockGacha) return;

        if (Singleton<GachaManager>.Instance.Send_GachaList())
        {
            PlayGachaResetAnim();
        }
    }

    /// <summary>
    /// Looks up the MotionBlur image effect on the UI camera on each call; a missing camera or
    /// component is skipped.
    /// </summary>
    void ApplyMotionBlur(bool apply)
    {
        UICamera uiCam = Singleton<UIManager>.Instance.uiCamera;
        if (null == uiCam) return;

        UnityStandardAssets.ImageEffects.MotionBlur motion = Singleton<UIManager>.Instance.uiCamera.GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>();

        if (null == motion) return;
        if (apply)
        {
            motion.enabled = true;
        }
        else
        {
            motion.enabled = false;
        }
    }

    public void OnNotify_GachaFinished()
    {
        PlayIdleAnimation();
    }

    /// <summary>
    /// Sets the idle state. Any camera shake that was running is switched off and its transform is
    /// put back at local (0, -20).
    /// </summary>
    public void PlayIdleAnimation()
    {
        animator.SetInteger(AnimKey, 0);

        if (shakeNormal.enabled)
        {
            shakeNormal.enabled = false;
            shakeNormal.transform.localPosition = new Vector3(0, -20);
        }
        if (shakePremium.enabled)
        {
            shakePremium.enabled = false;
            shakePremium.transform.localPosition = new Vector3(0, -20);
        }
    }

    /// <summary>
    /// FinishedAction unlocks the screen and reveals the result first, then the skip flag is
    /// cleared for the next draw.
    /// </summary>
    public void OnNotify_GachaDelayFinished()
    {
        FinishedAction();
        skip = false;
    }

    /// <summary>
    /// Reveals whichever result window GachaResult created: the item window goes from alpha 0 to 1
    /// and shows its result, while the growth window is activated and started. Button states and
    /// ticket counts are re-read last.
    /// </summary>
    void FinishedAction()
    {
        lockGacha = false;

        ApplyMotionBlur(false);

        UI_CommonReceiveItem gachaResult = Singleton<UIManager>.Instance.GetUI<UI_CommonReceiveItem>("CommonReceiveItem");
        if (null != gachaResult)
        {
            gachaResult.panel.alpha = 1;
            gachaResult.ShowResult();
        }

        UI_CastleDefenseUnitGrowth growth = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseUnitGrowth>("CastleDefenseUnitGrowth");
        if (null != growth)
        {
            growth.gameObject.SetActive(true);
            growth.StartUnitGrowth(false);
        }

        Refresh_GachaState();
    }

    /// <summary>
    /// Called by the normal reset animation with a slot index; an index with no slot is ignored.
    /// </summary>
    public void OnNotify_NormalChangeGachaInfo(GachaInfo gachaInfo, int index)
    {
        UIShopGachaSlot slot = slotList_Normal.FindItem_Index<UIShopGachaSlot>(index);
        if (null == slot) return;

        slot.SetData(gachaInfo);
    }

    public void OnNotify_PremiumChangeGachaInfo(GachaInfo gachaInfo, int index)
    {
        UIShopGachaSlot slot = slotList_Premium.FindItem_Index<UIShopGachaSlot>(index);
        if (null == slot) return;

        slot.SetData(gachaInfo);
    }

    /// <summary>
    /// If the reset countdown has run out, the refresh prompt is shown and nothing else happens.
    /// Otherwise, when GachaManager reports the purchase maximum is reached, a list reset is
    /// requested automatically.
    /// </summary>
    public void OnNotify_GachaResultClose()
    {
        if (!Singleton<GachaManager>.IsExistInstance())
            return;

        if (Singleton<GachaManager>.Instance.remainTime_Reset <= 0)
        {
            string body = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1615); // 리셋된 품목이 갱신되었습니다.
            Singleton<UIManager>.Instance.MessageBox(body, gameObject, "OnNotify_RsetTimeOver", false);
            return;
        }

        if (Singleton<GachaManager>.Instance.IsPurchaseMaxCount)
        {
            OnNotify_GachaReset();
            return;
        }
    }

    /// <summary>
    /// Skipping applies only while locked. While waitPacket is set, a draw or reset shows a warning
    /// text for its animation type and is not skipped. Otherwise the draw animation and any running
    /// reset animations jump ahead, the wrap contents re-place the items, and the animator returns
    /// to idle.
    /// </summary>
    public void OnNotify_Skip()
    {
        if (_lockGacha == false)
        {
            return;
        }
        
        if (waitPacket == true)
        {
            if (gachaAnimType == GachaAnimType.Gacha)
            {
                // 갓챠 연출 스킵 할 수 없다는 경고.
                string warrning = Singleton<GameDataManager>.Instance.textDataHandler.GetText(358);
                Singleton<UIManager>.Instance.AddInstantMessage(warrning, 0f);
            }
            else if (gachaAnimType == GachaAnimType.Reset)
            {
                string warrning = Singleton<GameDataManager>.Instance.textDataHandler.GetText(357);
                Singleton<UIManager>.Instance.AddInstantMessage(warrning, 0f);
            }
            return;
        }

        skip = true;

        gachaAnimation.AnimSkip();

        if (gachaResetAnim_Normal.isPlay || gachaResetAnim_Premium.isPlay)
        {
            gachaResetAnim_Normal.Skip();
            gachaResetAnim_Premium.Skip();

            // UIGachaResetAnimation 의 UIWrapContent WrapContent 함수 호출
            // 갓챠 데이터를 현재 스크롤뷰 위치에 맞게 Wrap
            UIWrapContent wrapContentNomal = gachaResetAnim_Normal.GetComponentInChildren<UIWrapContent>();
            if (null != wrapContentNomal)
            {
                wrapContentNomal.WrapContent();
            }

            UIWrapContent wrapContentPremium = gachaResetAnim_Premium.GetComponentInChildren<UIWrapContent>();
            if (null != wrapContentPremium)
            {
                wrapContentPremium.WrapContent();
            }

            animator.StopPlayback();
            animator.SetInteger(AnimKey, 0);
        }
    }

    public void OnNotify_ChangeRuby(long newValue)
    {
        UpdateRuby(newValue);
    }

    public void OnNotify_RsetTimeOver()
    {
        if (Singleton<GachaManager>.Instance.Send_GachaRefresh())
        {
            PlayGachaResetAnim();
        }
    }

    /// <summary>
    /// Ignores its argument and reads GachaManager instead: with free normal tickets left it shows
    /// the free-ticket countdown, otherwise the reset countdown. TimeParser is shared with
    /// OnNotify_ChangeRemainTImeRefresh, so its hours, mins and secs must be read right after
    /// calc_sec is set here.
    /// </summary>
    public void OnNotify_ChangeRemainTImeFreeTicket(long remainTime)
    {
        if (Singleton<GachaManager>.Instance.gachaFreeTicket_Normal > 0)
        {
            TimeParser.calc_sec = Singleton<GachaManager>.Instance.remainTime_FreeTicket;
        }
        else
        {
            TimeParser.calc_sec = Singleton<GachaManager>.Instance.remainTime_Reset;
        }

        UpdateGachaFreeTicket(TimeParser.total_sec > 0);

        if (gachaButton_Normal.labelRemainTime.gameObject.activeSelf)
        {
            gachaButton_Normal.labelRemainTime.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(353, TimeParser.hours, TimeParser.mins, TimeParser.secs);
        }
    }

    /// <summary>
    /// Each part is padded to two digits, so 1, 2 and 5 show as 01 : 02 : 05. The normal button
    /// shows this countdown only when no free tickets are left. prevResetTime makes ActionFreeReset
    /// fire once per non-positive value, so repeated ticks at the same value don't reopen the
    /// prompt.
    /// </summary>
    public void OnNotify_ChangeRemainTImeRefresh(long remainTime)
    {
        TimeParser.calc_sec = remainTime;

        gachaButton_Reset.labelRemainTime.text = string.Format("{0:00} : {1:00} : {2:00}", TimeParser.hours, TimeParser.mins, TimeParser.secs);

        if (Singleton<GachaManager>.Instance.gachaFreeTicket_Normal <= 0)
        {
            gachaButton_Normal.labelRemainTime.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(353, TimeParser.hours, TimeParser.mins, TimeParser.secs);
        }

        if (TimeParser.total_sec <= 0 &&
            prevResetTime != TimeParser.total_sec)
        {
            prevResetTime = TimeParser.total_sec;
            ActionFreeReset();
        }
    }

    /// <summary>
    /// While locked, the back button acts as skip and is consumed; otherwise the base class handles
    /// it.
    /// </summary>
    public override bool AndroidBackButton()
    {
        if (_lockGacha == true)
        {
            OnNotify_Skip();
            return true;
        }

        return base.AndroidBackButton();
    }

    /// <summary>
    /// Undoes Awake: restores the bottom menu, removes the three listeners Awake added and destroys
    /// any item result window. Each singleton is checked with IsExistInstance before use.
    /// </summary>
    protected override void OnDestroy()
    {
        SetActiveUI(true);

        if (Singleton<PlayDataManager>.IsExistInstance())
        {
            Singleton<PlayDataManager>.Instance.UserData.OnChangedRubyListenter -= OnNotify_ChangeRuby;
        }

        if (Singleton<UIManager>.IsExistInstance())
        {
            Singleton<UIManager>.Instance.DestroyUI("CommonReceiveItem");
        }

        if (Singleton<GachaManager>.IsExistInstance())
        {
            Singleton<GachaManager>.Instance.OnChangeRemainTime_Reset -= OnNotify_ChangeRemainTImeRefresh;
            Singleton<GachaManager>.Instance.OnChangeRemainTime_FreeTicket -= OnNotify_ChangeRemainTImeFreeTicket;
        }
    }
}
