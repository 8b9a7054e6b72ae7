/*
 * Facebook friend tab of the friends popup, driven by facebookFriendListRes in NetDataManager,
 * where null means no friend list is held yet. UpdateFbFriendList chooses between the connect and
 * invite prompts and sizes a UIDraggablePanel to the list length; the panel then calls
 * OnChangeIndex to bind each cell to the friend at that index. Connect, refresh and gift actions
 * send requests, and FbFriendListReceived, ReceivedFbFriendList and SendItemFbRes re-run the list
 * update. SnsConnected is subscribed in Awake and removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class UI_Friend : UIBase
{
    public UI_Tooltip tooltip;
    public TabFbFriend tabFbFriend;
    public string spriteChannelName;
    public float slotHeight = 106;

    [System.Serializable]
    public class FbFriendSlot
    {
        public GameObject panel;
        public UISprite spriteFriendPortrait;
        public UITexture textureFriendPortrait;
        public UILabel labelLevel;
        public UISprite spriteChannelName;
        public UIButton buttonSend;
        public UILabel labelfbFriendName;
        public UILabel labelSoldierCount;
        public UILabel labelSendRemainTime;
    }

    [System.Serializable]
    public class TabFbFriend
    {
        public GameObject panel;
        public GameObject scrollPanel;

        public FbFriendSlot fbFriendSlot;
        public UIFriendSlot friendSlot;
        [HideInInspector]
        public ArrayList friendSlotArray = new ArrayList();
        public UIButton buttonRefresh;
        public UITweener tweenRotate;
        public UILabel labelRefreshTime;
        public UIButton buttonConnectFb;
        public UIButton buttonInviteFriends;
        public UILabel labelConnectSuggestion;
        public UILabel labelInviteSuggestion;
        public GameObject snsRewardIcon;
    }

    /// <summary>
    /// Slots destroyed by ClearFbFriend and ticked each frame by UpdateFbRemainTime; panel cells
    /// themselves are bound through OnChangeIndex.
    /// </summary>
    private List<UIFriendSlot> _fbFriendSlotList = new List<UIFriendSlot>();

    // Text Data
    readonly int TextID_Facebook        = 110;
    readonly int TextID_Line            = 111;

    bool _firstFbFriendList = false;

    float _lastSentFbFriendRequest = 0.0f;
    float _lastSentGameFriendRequest = 0.0f;

    /// <summary>
    /// Seconds the connect button stays disabled after OnConnectFacebook unless
    /// FbFriendListReceived unlocks it sooner.
    /// </summary>
    public float connectFbTimeOut = 1;

    void Awake()
    {
        base.Awake();
        // Without a list, the slot panel is hidden and the connect button and invite suggestion
        // shown; the reward icon stays visible until the account is linked.
        if (Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes == null)
        {
            tabFbFriend.fbFriendSlot.panel.SetActive(false);
            tabFbFriend.buttonConnectFb.gameObject.SetActive(true);
            tabFbFriend.labelInviteSuggestion.gameObject.SetActive(true);
        }
        tabFbFriend.snsRewardIcon.SetActive(!Singleton<PlayDataManager>.Instance.UserData.hasLinkedToFacebook);
		Singleton<SnsConnectManager>.Instance.OnConnectedListner += SnsConnected;
    }

    // Use this for initialization
    void Start()
    {
        OnFbFriendList();
        UpdateFriendList();
        TextDataHandler textDataHandler = Singleton<GameDataManager>.Instance.textDataHandler;
        // Each suggestion label's own text ID supplies a format string, and the Facebook name text
        // (TextID_Facebook) fills its {0}.
        tabFbFriend.labelConnectSuggestion.text = string.Format(textDataHandler.GetText(tabFbFriend.labelConnectSuggestion.GetTextId()), textDataHandler.GetText(TextID_Facebook));
        tabFbFriend.labelInviteSuggestion.text = string.Format(textDataHandler.GetText(tabFbFriend.labelInviteSuggestion.GetTextId()), textDataHandler.GetText(TextID_Facebook));
    }

    void Update()
    {
        UpdateFbRemainTime();
    }

    void UpdateFbRemainTime()
    {
        foreach (UIFriendSlot slot in this._fbFriendSlotList)
        {
            // Slots whose gift cooldown is 0 are skipped; the rest refresh their countdown every
            // frame.
            if (slot.facebookFriendInfo.remainingSecsForSendingGift == 0)
                continue;
            slot.UpdateFbFriendRemainTime();
        }
    }

    public void UpdateFriendList()
    {
        UpdateFbFriendList();
    }

    void ClearFbFriend()
    {
        foreach (UIFriendSlot slot in this._fbFriendSlotList)
        {
            Destroy(slot.gameObject);
        }
        this._fbFriendSlotList.Clear();
    }


    void UpdateFbFriendList()
    {
        cGC_FACEBOOK_FRIEND_LIST_RES fbInfo = Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes;

        // Facebook 친구 없는 경우
        if (fbInfo == null)
        {
            // With no list but an active connection, a list request is sent and the first-list
            // flag set, while the invite controls stay hidden.
            if (Singleton<BenzeneManager>.Instance.IsBenzeneFaceBookConnected() == true)
            {
                Singleton<SnsConnectManager>.Instance.ReqFriendList();
                this.FbConnected();
                tabFbFriend.labelInviteSuggestion.gameObject.SetActive(false);
                tabFbFriend.buttonInviteFriends.gameObject.SetActive(false);
                tabFbFriend.buttonInviteFriends.gameObject.SetActive(false);
            }
            else
            {
                tabFbFriend.labelInviteSuggestion.gameObject.SetActive(false);
                tabFbFriend.labelConnectSuggestion.gameObject.SetActive(true);
                tabFbFriend.buttonInviteFriends.gameObject.SetActive(false);
            }
            return;
        }

        // Invite suggestion shows only for an empty list: 0 friends shows it, 3 hides it.
        tabFbFriend.labelInviteSuggestion.gameObject.SetActive(fbInfo.facebookFriendInfoList.Length == 0);
        tabFbFriend.buttonInviteFriends.gameObject.SetActive(true);
        tabFbFriend.labelConnectSuggestion.gameObject.SetActive(false);


        // List
        UIDraggablePanel dragPanel = tabFbFriend.scrollPanel.GetComponent<UIDraggablePanel>();
        if (null == dragPanel)
        {
            return;
        }

        dragPanel.CellPaddingHeight = UIConfig_List.offsetHeight;
        // The panel is re-initialised with the new count and its drag amount reset to 0 only when
        // the friend count changed; with the same count ResetData is called and the scroll offset
        // is left as it was.
        if (dragPanel.GetItemCount() != fbInfo.facebookFriendInfoList.Length)
        {
            dragPanel.Init(fbInfo.facebookFriendInfoList.Length, OnChangeIndex);
            dragPanel.SetDragAmount(0, 0, false);
        }
        else
        {
            dragPanel.ResetData();
        }
    }

    /// <summary>
    /// Called by the panel for each cell it shows; the response is re-read here, so a null list
    /// leaves the cell untouched.
    /// </summary>
    void OnChangeIndex(UIListItem item, int index)
    {
        if (null == item.Target)
        {
            return;
        }

        UIFriendSlot slot = item.Target.GetComponent<UIFriendSlot>();
        if (null == slot)
        {
            return;
        }

        if (Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes == null)
            return;

        slot.gameObject.SetActive(true);
        slot.facebookFriendInfo = Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes.facebookFriendInfoList[index];

        slot.UpdateFacebookFriendInfo(index);

    }

    public void OnFbFriendList()
    {
        tabFbFriend.panel.SetActive(true);
        tabFbFriend.scrollPanel.SetActive(true);

        tabFbFriend.labelInviteSuggestion.gameObject.SetActive(false);

        // Refresh is offered only once a friend list exists; ReceivedFbFriendList turns it on
        // later.
        tabFbFriend.buttonRefresh.gameObject.SetActive(null != Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes);

        UpdateFbFriendList();
    }

    public void OnConnectFacebook()
    {
        // An unlinked account gets a confirmation box (text 14015) that routes "SnsConnect" to
        // UIEventHandler's GameObject; a linked account not currently connected is disconnected
        // and reconnected; a connected one just requests the list.
        if (Singleton<PlayDataManager>.Instance.UserData.hasLinkedToFacebook == false)
        {
            UI_MessageBox ui = Singleton<UIManager>.Instance.CreateUI<UI_MessageBox>("RewardMessageBox", false, false);
            ui.Init(Singleton<GameDataManager>.Instance.textDataHandler.GetText(14015), Singleton<UIEventHandler>.Instance.gameObject, "SnsConnect", string.Empty, false);
            ui.Show();
        }
        else if (Singleton<BenzeneManager>.Instance.IsBenzeneFaceBookConnected() == false)
        {
            Singleton<BenzeneManager>.Instance.BenzeneFaceBookSnsDisConnect();
			Singleton<SnsConnectManager>.Instance.SnsConnect(null);
        }
        else
        {
            Singleton<SnsConnectManager>.Instance.ReqFriendList();
        }
        // Disabled in every case and re-enabled after connectFbTimeOut seconds, or earlier by
        // FbFriendListReceived.
        tabFbFriend.buttonConnectFb.isEnabled = false;
        //Invoke save unlock button 'for a while'
        this.Invoke("UnlockConnectButton", connectFbTimeOut);
    }
    private void UnlockConnectButton()
    {
        // Cancelling means an early unlock drops the pending timed call, so it can't fire again
        // later.
        CancelInvoke("UnlockConnectButton");
        tabFbFriend.buttonConnectFb.isEnabled = true;
    }
    public void FbFriendListReceived()
    {
        UnlockConnectButton();

        UpdateFriendList();
    }

    public void OnSendItemFb(int index, UIButton button)
    {
        if (Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes == null)
            return;

        if (index >= Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes.facebookFriendInfoList.Length)
            return;

        cFacebookFriendInfo info = Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes.facebookFriendInfoList[index];

        if (info != null)
        {
            cCG_FACEBOOK_FRIEND_SEND_GIFT_REQ req = new cCG_FACEBOOK_FRIEND_SEND_GIFT_REQ();
            req.friendUserIdx = info.userIdx;
            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_FACEBOOK_FRIEND_SEND_GIFT_REQ, ePacketOpcode.GC_FACEBOOK_FRIEND_SEND_GIFT_RES, req);

            // The pressed button is disabled at once so the friend can't be sent a second request
            // before the response; SendItemFbRes then reruns the list update.
            button.isEnabled = false;
        }
    }

    public void SendItemFbRes()
    {
        UpdateFbFriendList();
    }

    public void OnInviteFb()
    {
        // Text 100 is formatted with the player's name, and text 158 goes through string.Format
        // with no arguments.
        Singleton<BenzeneManager>.Instance.BenzeneFaceBookInvite(string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(100),Singleton<PlayDataManager>.Instance.UserData.playerName), string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(158)));
    }

    public void OnClose()
    {
        Singleton<UIManager>.Instance.DestroyUI("Friend");
        Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>("GlobalMenu").SetPopupState(UI_GlobalMenu.PopupState.None);
    }

    public void FbConnected()
    {
        _firstFbFriendList = true;
    }

    public void OnTooltip(UIFriendSlot friendSlot)
    {
        tooltip.SetText(friendSlot.gameObject, friendSlot.labelChapter.text);
    }

    public void OnTooltipHide()
    {
        tooltip.Hide();
    }

    public void ReceivedFbFriendList()
    {
        _firstFbFriendList = false;
        UpdateFriendList();
        tabFbFriend.buttonRefresh.gameObject.SetActive(true);
    }

    public void OnRefreshFbFriends()
    {
        // With the last request at 100 s, now 103 s and RefreshButtonTime 10, elapsed is 3, so the
        // message shows (int)3 + 1 = 4 and nothing is sent. The timestamp starts at 0 and changes
        // only after a request goes out.
        float timeElapsed = TimeManager.GetTime() - _lastSentFbFriendRequest;
        if (timeElapsed < Singleton<GameDataManager>.Instance.ClientConstant.constantData.Client.RefreshButtonTime)
        {
            Singleton<UIManager>.Instance.AddInstantMessage(string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(159),((int)(timeElapsed)+1)), 0);
            return;
        }

		Singleton<SnsConnectManager>.Instance.RefreshFriendList();

        _lastSentFbFriendRequest = TimeManager.GetTime();
    }

	private void SnsConnected()
	{
		tabFbFriend.snsRewardIcon.SetActive (false);
	}

	void OnDestroy(){
		// IsExistInstance is checked before Instance is touched, so the unsubscribe runs only when
		// the manager exists.
		if (Singleton<SnsConnectManager>.IsExistInstance()) {
			Singleton<SnsConnectManager>.Instance.OnConnectedListner -= SnsConnected;
		}
	}
}
