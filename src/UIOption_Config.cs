/*
 * Runs the sound, graphics and push notification settings screen. Awake reads the push choices
 * from UserData into pushDict, and the toggles then change only that local copy. UpdateCashe later
 * sends each slot whose value differs from UserData through Benzene.SetPush. Start, which Unity
 * runs after Awake, fills the controls from the cached values and from PlayDataManager. Sound and
 * graphic changes go straight to PlayDataManager as they happen.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIOption_Config : UIBase
{
    public UISliderAnimation    sliderSound_BGM;            // BGM 사운드 슬라이더
    public UISliderAnimation    sliderSound_Effect;         // 효과음 사운드 슬라이더
    public UISliderToggle       toggleLowGraphic;           // 저사양 그래픽 토글
    public UISliderToggle       togglePushOn;               // 푸쉬 알림 On/Off 토글

    public UIButton         buttonSoundMin_BGM;         // BGM 사운드 끄기 버튼
    public UIButton         buttonSoundMin_Effct;       // 효과음 사운드 끄기 버튼

    public UIToggle         toggle_Notice;              // 공지사항 푸시 토글
    public UIToggle         toggle_Scenario;            // 일일이벤트 푸시 토글
    public UIToggle         toggle_Defense;             // 디펜스 푸시 토글
    public UIToggle         toggle_ScoreChallenge;      // 점수 푸시 토글

    public GameObject       objectPushRoot;                 // 푸쉬 세팅 루트
    public UITweener        tweenPush;                      // 푸쉬 나타나는 애니메이션
    public UIGrid           gridPushAlram;                  // 푸쉬알림 그리드

    /// <summary>
    /// Local copy of the five push slots. Only these keys are read or written, so any other slot
    /// reads as false in IsPush and is ignored by SetPush.
    /// </summary>
    Dictionary<ePushSlot, bool> pushDict = new Dictionary<ePushSlot, bool>();

    /// <summary>
    /// Set once UpdateCashe has sent changes and cleared on each OnEnable, so changes are sent at
    /// most once each time the screen is shown.
    /// </summary>
    bool updateCashed = false;
    void Awake()
    {
        pushDict.Add(ePushSlot.PushSlot_Use, Singleton<PlayDataManager>.Instance.UserData.IsPush(ePushSlot.PushSlot_Use));
        pushDict.Add(ePushSlot.PushSlot_Notice, Singleton<PlayDataManager>.Instance.UserData.IsPush(ePushSlot.PushSlot_Notice));
        pushDict.Add(ePushSlot.PushSlot_Scenario, Singleton<PlayDataManager>.Instance.UserData.IsPush(ePushSlot.PushSlot_Scenario));
        pushDict.Add(ePushSlot.PushSlot_Defense, Singleton<PlayDataManager>.Instance.UserData.IsPush(ePushSlot.PushSlot_Defense));
        pushDict.Add(ePushSlot.PushSlot_Gamble, Singleton<PlayDataManager>.Instance.UserData.IsPush(ePushSlot.PushSlot_Gamble));

        // The notice push toggle is visible only when the system language is Korean. The grid is
        // repositioned afterwards so the remaining toggles close the gap.
        if(Application.systemLanguage == SystemLanguage.Korean)
            toggle_Notice.gameObject.SetActive(true);
        else
            toggle_Notice.gameObject.SetActive(false);

        gridPushAlram.Reposition();
    }

    void Start()
    {
		sliderSound_BGM.value = Singleton<PlayDataManager>.Instance.sound_BGM;
		sliderSound_Effect.value = Singleton<PlayDataManager>.Instance.sound_Effect;

		// 사운드 버튼 처리
		buttonSoundMin_BGM.selected = (sliderSound_BGM.value == 0f);
		buttonSoundMin_Effct.selected = (sliderSound_Effect.value == 0f);

		bool lowGraphic				= Singleton<PlayDataManager>.Instance.graphicQuality == EGraphicQuality.Low;
		toggleLowGraphic.ForceToggle(lowGraphic);

		bool pushEnable = IsPush(ePushSlot.PushSlot_Use);
		togglePushOn.ForceToggle(pushEnable);

		if (objectPushRoot.activeSelf != pushEnable)
			objectPushRoot.SetActive(pushEnable);

        toggle_Notice.Set(IsPush(ePushSlot.PushSlot_Notice), true);
        toggle_Scenario.Set(IsPush(ePushSlot.PushSlot_Scenario), true);
        toggle_Defense.Set(IsPush(ePushSlot.PushSlot_Defense), true);
        // The score challenge toggle is backed by the Gamble slot.
        toggle_ScoreChallenge.Set(IsPush(ePushSlot.PushSlot_Gamble), true);
	}

    void OnEnable()
    {
        updateCashed = false;
    }

    bool IsPush(ePushSlot pushType)
    {
        bool state = false;
        // TryGetValue leaves state false for a missing key, so both returns give false for an
        // unknown slot.
        if(pushDict.TryGetValue(pushType, out state))
        {
            return state;
        }
        return state;
    }

    void SetPush(ePushSlot pushType, bool isPush)
    {
        if(!pushDict.ContainsKey(pushType))
            return;

        pushDict[pushType] = isPush;
    }

    void UpdatePush(ePushSlot pushType)
    {
        bool isPush = IsPush(pushType);
        // Slots that match the stored user value are skipped, so unchanged settings make no call.
        // For example, turning Defense on and then off again sends nothing.
        if(isPush == Singleton<PlayDataManager>.Instance.UserData.IsPush(pushType))
            return;

        // The slot is sent as its enum integer in string form.
        Benzene.Instance.SetPush(((int)pushType).ToString(), isPush, new BenzeneCallBack.BenzeneSetPushCallBack());
    }

    public void UpdateCashe()
    {
        // Returns before setting updateCashed when PlayDataManager is absent, so a later call can
        // still send.
        if (!Singleton<PlayDataManager>.IsExistInstance())
            return;

        if (updateCashed)
            return;

        updateCashed = true;

        UpdatePush(ePushSlot.PushSlot_Use);
        UpdatePush(ePushSlot.PushSlot_Notice);
        UpdatePush(ePushSlot.PushSlot_Scenario);
        UpdatePush(ePushSlot.PushSlot_Defense);
        UpdatePush(ePushSlot.PushSlot_Gamble);
    }

    // BGM사운드 슬라이더 변경
    public void OnNotify_ChangeSoundAnimStart_BGM()
    {
        // Reads the slider's animation target rather than its current value, so the setting takes
        // the final value as soon as the animation starts.
        float soundPercent = sliderSound_BGM.to;

		Singleton<PlayDataManager>.Instance.SetSound_BGM(soundPercent, false);

		// 사운드 버튼 처리
		buttonSoundMin_BGM.selected = (soundPercent == 0f);
    }

    // 효과음 사운드 슬라이더 변경
    public void OnNotify_ChangeSoundAnimStart_Effect()
    {
		float soundPercent = sliderSound_Effect.to;
		
		Singleton<PlayDataManager>.Instance.SetSound_Effect(soundPercent, false);

		// 사운드 버튼 처리
		buttonSoundMin_Effct.selected = (soundPercent == 0f);
    }



	public void OnNotify_ToggleLowGraphic(bool enable)
	{
        // Reads the toggle's select state rather than the enable argument. Off maps to Medium.
        EGraphicQuality graphicQuality = toggleLowGraphic.select ? EGraphicQuality.Low : EGraphicQuality.Medium;
        Singleton<PlayDataManager>.Instance.SetGraphicQuality(graphicQuality, false);
	}

    public void OnNotify_TogglePushAlram(bool enable)
	{
		bool push = togglePushOn.select;

		if (objectPushRoot.activeSelf != push)
			objectPushRoot.SetActive(push);

		if (push)
		{
            // Restarting the tween from its beginning replays the reveal each time push is
            // switched on.
            tweenPush.ResetToBeginning();
            tweenPush.PlayForward();
		}
        
        SetPush(ePushSlot.PushSlot_Use, push);
	}

    public void OnNotify_ChangePush_Notice(UIToggle toggle)
    {
        SetPush(ePushSlot.PushSlot_Notice, toggle.value);
    }

    public void OnNotify_ChangePush_Scenario(UIToggle toggle)
    {
        SetPush(ePushSlot.PushSlot_Scenario, toggle.value);
    }

    public void OnNotify_ChangePush_Defense(UIToggle toggle)
    {
        SetPush(ePushSlot.PushSlot_Defense, toggle.value);
    }

    public void OnNotify_ChangePush_ScoreChallenge(UIToggle toggle)
    {
        SetPush(ePushSlot.PushSlot_Gamble, toggle.value);
    }
}
