/*
 * Builds the rank-up popup shown after a scenario stage finish. Init_Scenario reads the new rank,
 * the victim user indices and the Facebook and scenario friend lists from singleton data managers,
 * then calls Init. Init fills the slot list with matching Facebook friends first and the remaining
 * scenario-friend victims after them. Checked Facebook slots decide whether the share button is
 * enabled: Notify_Share asks for confirmation, NotifyMessage_Ok sends one push request carrying
 * the selected slots' userIdx values, and RecvShareReward shows a message whose callback is
 * Notify_Close. Notify_Close fires the caller's close listener and then destroys the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_ScenarioRankUp : UIBase
{
    public List<UIScenarioRankUpSlot> userSlotList;
    public GameObject userInfoContainer;
    public UIGrid grid;
    public UILabel labelRuby;
    public UILabel labelRanking;
    public UILabel labelShareMessage;
    public UIButton buttonShare;
    public UIButton buttonCancel;
    public UIButton buttonOk;
    public GameObject objectScenarioReward;

    /// <summary>
    /// Rank taken from the finish-stage response; a value of 0 there falls back to
    /// PlayDataManager.scenarioFriendNewRank.
    /// </summary>
    private long _newRanking;
    /// <summary>
    /// Victim user indices from the finish-stage response; only Facebook friends whose userIdx
    /// appears here get a slot.
    /// </summary>
    private long[] _victimUserIdxList;
    private cFacebookFriendInfo[] _facebookFriendList;
    private cScenarioFriendInfoExtend[] _scenarioFriendList;
    private System.Action _CloseWindowEventListener;
    /// <summary>
    /// Facebook friends that matched a victim, rebuilt on each Init; it also keeps those users out
    /// of the scenario-friend slots.
    /// </summary>
    private List<cFacebookFriendInfo> _needFacebookFriendList;

    void Start()
    {
        // Runs when the component starts; sharing is enabled only when at least one active,
        // checked Facebook slot exists.
        UpdateShareButtonEnable();
    }

    public void Init_Scenario(System.Action closeWindowEventListener)
    {
        _newRanking = Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes.newRank; // Scenario 응답패킷에 newRank를 추가 했음(기존 패킷의 확장임)
        // A zero newRank in the response means the rank held in PlayDataManager is used instead.
        if (_newRanking == 0) _newRanking = Singleton<PlayDataManager>.Instance.scenarioFriendNewRank;
        _victimUserIdxList = Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes.victimFriendUserIdxList;
        // Friend lists stay null when their responses are absent, and Init then skips the matching
        // loop for that list.
        if (Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes != null)
            _facebookFriendList = Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes.facebookFriendInfoList;
        if (Singleton<NetDataManager>.Instance.Friend.scenarioFriendList != null)
            _scenarioFriendList = Singleton<NetDataManager>.Instance.Friend.scenarioFriendList;
        // Kept for Notify_Close, which invokes it before destroying the popup.
        _CloseWindowEventListener = closeWindowEventListener;
        Init();
    }

    private void Init()
    {
        labelRanking.text = _newRanking.ToString();

        // 공유할 대상이 없으면 공유 버튼을 비활성화 한다.
        buttonShare.isEnabled = false;

        // Hides every child of userInfoContainer before any slot gets data.
        NGUITools.SetActiveChildren(userInfoContainer, false);
        labelRuby.text = string.Format("+{0}", Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.FacebookFriendRankUpRubyReward);

        // Set once any Facebook friend matches a victim; at the end it chooses between the share
        // layout and the OK-only layout.
        bool facebookStage = false;
        _needFacebookFriendList = new List<cFacebookFriendInfo>();
        List<cScenarioFriendInfoExtend> scenarioFriendList = new List<cScenarioFriendInfoExtend>();

        if (_facebookFriendList != null)
        {
            // 페북 친구 슬롯을 우선 넣어 준다.
            for (int i = 0; i < _facebookFriendList.Length; i++)
            {
                cFacebookFriendInfo facebookFriendInfo = _facebookFriendList[i];
                // Each Facebook friend is added at most once because of the break, e.g. friend 42
                // against victims {7, 42} is added at j = 1 and the inner loop stops.
                for (int j = 0; j < _victimUserIdxList.Length; j++)
                {
                    if (facebookFriendInfo.userIdx == _victimUserIdxList[j])
                    {
                        _needFacebookFriendList.Add(facebookFriendInfo);
                        facebookStage = true;
                        break;
                    }
                }
            }
        }

        if (_scenarioFriendList != null)
        {
            for (int i = 0; i < _scenarioFriendList.Length; i++)
            {
                cScenarioFriendInfoExtend scenarioFriendInfo = _scenarioFriendList[i];
                // Scenario friends are matched against PlayDataManager.scenarioFriendVictimArray,
                // not against the response's victim list.
                for (int j = 0; j < Singleton<PlayDataManager>.Instance.scenarioFriendVictimArray.Length; j++)
                {
                    if (scenarioFriendInfo.friendInfo.userIdx == Singleton<PlayDataManager>.Instance.scenarioFriendVictimArray[j])
                    {
                        // 이미 페북 친구 슬롯에 설정 될 예정이라면 연맹 친구 슬롯에는 넣어주지 않는다.
                        bool already_facebook_needslot = false;
                        // Linear scan of the Facebook picks by userIdx, so a user never appears in
                        // both slot groups.
                        for (int k = 0; k < _needFacebookFriendList.Count; k++)
                        {
                            if (_needFacebookFriendList[k].userIdx == scenarioFriendInfo.friendInfo.userIdx)
                            {
                                already_facebook_needslot = true;
                            }
                        }

                        if (!already_facebook_needslot)
                        {
                            scenarioFriendList.Add(scenarioFriendInfo);
                        }
                        // Leaves after the first matching victim entry, so a friend listed twice
                        // in the victim array is handled once.
                        break;
                    }
                }
            }
        }

        // 페북 슬롯에그리기
        int usingCount = Mathf.Min(userSlotList.Count, _needFacebookFriendList.Count);
        // The Facebook count is capped by the slot count, e.g. 5 slots and 3 Facebook victims fill
        // slots 0 to 2.
        for (int i = 0; i < usingCount; ++i)
        {
            UIScenarioRankUpSlot slot = userSlotList[i];
            // A null slot is skipped but still uses up its index.
            if (null == slot) continue;
            slot.SetData(_needFacebookFriendList[i]);
        }

        // 연맹 슬롯에그리기
        int remainSlot = Mathf.Min(userSlotList.Count - usingCount, scenarioFriendList.Count);
        // Scenario friends take the slots left after the Facebook ones: with 5 slots and
        // usingCount 3, remainSlot is min(2, scenario count), so at most slots 3 and 4.
        for (int i = 0; i < remainSlot; ++i)
        {
            UIScenarioRankUpSlot slot = userSlotList[usingCount + i];
            if (null == slot) continue;
            slot.SetData(scenarioFriendList[i]);
        }

        // slot 정렬
        grid.Reposition();

        // 페북친구가 없는 경우에는 연맹친구만 보여준다
        if (facebookStage == false)
        {
            // With no Facebook match, cancel and share are hidden and only OK stays; the reward
            // display and the share message are hidden too.
            buttonCancel.gameObject.SetActive(false);
            buttonShare.gameObject.SetActive(false);
            buttonOk.gameObject.SetActive(true);
            objectScenarioReward.SetActive(false);
            labelShareMessage.gameObject.SetActive(false);
        }
        else
        {
            // The reward display is shown only when at least one Facebook friend can receive the
            // share.
            objectScenarioReward.SetActive(true);
        }
    }

    // 페북 기프트 유저 카운트
    public int GetSelectUserCount()
    {
        // Counts slots that are active, checked and Facebook friends; this number sizes the share
        // packet and enables the share button.
        int count = 0;
        foreach (UIScenarioRankUpSlot curScenarioSlot in userSlotList)
        {
            if (curScenarioSlot.gameObject.activeSelf == false) continue;
            if (curScenarioSlot.toggleCheck.value == false) continue;
            if (curScenarioSlot.IsFacebookFriend() == false) continue;
            count += 1;
        }

        return count;
    }

    public void Notify_Share()
    {
        // Message 71 is formatted with the configured ruby reward; the box names its OK and cancel
        // callbacks by string, so those strings must match the method names here.
        string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(71, Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.FacebookFriendRankUpRubyReward);
        Singleton<UIManager>.Instance.MessageBox(message, gameObject, "NotifyMessage_Ok", "NotifyMessage_Cancle", true);
    }

    public void Notify_SelectUser()
    {
        // 대상자 중 1명이라도 선택 하지 않은 경우에는 공유 버튼을 disable 처리 한다..
        UpdateShareButtonEnable();
    }

    public void Notify_Close()
    {
        // 닫기 버튼 누를때 레이어 생성 서버통신하는 동안 버튼 이벤트 요청 UI 하단에 이벤트 막기 용으로 생성했다가 통신이 끝나면 사라지게 처리
        if(_CloseWindowEventListener != null && Singleton<UIManager>.Instance.GetUI("ScreenCover") == null)
        {
            Singleton<UIManager>.Instance.CreateUI("ScreenCover", true, true, Singleton<UIManager>.Instance.transform, true);
        }
        // The listener runs before the popup is destroyed; ScreenCover is created only when a
        // listener exists and no cover is already up.
        if (_CloseWindowEventListener != null) _CloseWindowEventListener();
       
        Singleton<UIManager>.Instance.DestroyUI("ScenarioRankUp");
    }

    public void OnOk()
    {
        // OK takes the same path as the close button.
        Notify_Close();
    }

    public void NotifyMessage_Ok()
    {
        // Sends first, then recomputes the share button from the current check state.
        RequestShare_Scenario();
        // 페북 기프트 발송 요청을 한 이후에는 공유 버튼을 disable 처리 한다.
        UpdateShareButtonEnable();
    }

    public void NotifyMessage_Cancle()
    {

    }

    // 시나리오 1위 갱신을 피해자들에게 알린다.
    private void RequestShare_Scenario()
    {
        // The array length comes from GetSelectUserCount, and arrayIndex stops filling at that
        // length.
        int selectUserCount = GetSelectUserCount();
        cCG_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_REQ sendPacket = new cCG_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_REQ();
        sendPacket.targetFriendUserIdxList = new long[selectUserCount];
        int arrayIndex = 0;
        foreach (UIScenarioRankUpSlot curScenarioSlot in userSlotList)
        {
            // 선택된 유저만을 패킷에 실어 보낸다.
            if (curScenarioSlot.toggleCheck.value == false) continue;
            // Keeps writes inside the array sized by selectUserCount.
            if (arrayIndex >= selectUserCount) break;
            sendPacket.targetFriendUserIdxList[arrayIndex] = curScenarioSlot.userIdx;
            ++arrayIndex;
        }

        // One request carries every selected userIdx.
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_REQ, ePacketOpcode.GC_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_RES, sendPacket, true);
    }

    public void UpdateShareButtonEnable()
    {
        int selectUserCount = GetSelectUserCount();
        // With zero selected Facebook slots, sharing is disabled.
        buttonShare.isEnabled = selectUserCount > 0;
    }

    public void RecvShareReward()
    {
        string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(78);
        // Message 78 uses Notify_Close as its callback, so confirming it fires the close listener
        // and destroys the popup.
        Singleton<UIManager>.Instance.MessageBox(message, gameObject, "Notify_Close", true);
    }
}
