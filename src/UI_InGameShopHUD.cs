/*
 * Runs the in-game HUD: rubies, player name and portrait, legion grade and level, mode name, and
 * either scroll icons (Scenario) or defense-soldier icons (CastleDefense), sharing one charge
 * group and one remaining-time label. Listeners on the manager singletons are added in Awake and
 * removed in OnDestroy, and only for singletons that exist at that moment. Initialize runs on
 * every enable and re-reads the current values, so the HUD is correct even when events were missed
 * while it was disabled. The ruby shop button fades out the StageEnter and StageRanking panels. A
 * coroutine then waits for the shop stack to empty and fades them back in. The scroll and soldier
 * buttons open a purchase dialog only when the player's count is zero.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

public class UI_InGameShopHUD : UIBase {
    public const string UIName = "InGameShopHUD";

    public GameObject _GroupRuby;
    public GameObject _GroupScroll;
    public GameObject _GroupDefShild;
    public GameObject _GroupMyInfo;
    public GameObject _GroupLegionInfo;
    public GameObject _GroupModeName;
    public GameObject _GroupCharge;
    
    public UILabel _LabelRuby;
    public UILabel _LabelModeName;
    public UILabel _LabelRemainTime;

    public UILabel _LabelLegionLevel;
    public UITexture _TextureLegionIcon;

    public UILabel _LabelUserName;
    public UITexture _texturePortrait;

    public GameObject[] _IconScroll;
    public GameObject[] _IconDefShild;

    private void		Awake()
    {
        base.Awake();

        addEventListener();
    }
    private void 		OnDestroy() {
        base.OnDestroy();

        removeEventListener();
    }
    private void		OnEnable()
    {
        Initialize();
    }
    public void			Initialize()
    {
        // Only the scroll or the soldier group is shown, depending on the mode. In Gamble mode
        // neither is shown and no count handler runs.
        StageMode mode = Singleton<StageManager>.Instance.stageMode;

        _GroupRuby.SetActive(true);
        _GroupScroll.SetActive(mode == StageMode.Scenario);
        _GroupDefShild.SetActive(mode == StageMode.CastleDefense);
        _GroupModeName.SetActive(true);

        initMyInfo();
        initLegionInfo();
        initModeName();

        OnRubyChanged(Singleton<PlayDataManager>.Instance.UserData.ruby);

        switch (mode)
        {
            case StageMode.Scenario: OnScrollChanged(); break;
            case StageMode.CastleDefense: onDefShildChanged(Singleton<CastleDefenseManager>.Instance.GetSword(), Singleton<CastleDefenseManager>.Instance.GetMaxSword()); break;
        }
    }

    private void        initModeName() {
        // Any mode not in the switch looks up text key 0.
        int key = 0;
        switch (Singleton<StageManager>.Instance.stageMode) {
        case StageMode.Scenario: key = 2354; break;  // 스토리 모드
        case StageMode.CastleDefense: key = 10304; break;   // 성 방어 모드
        case StageMode.Gamble: key = 10155; break;   // 돼지모드
        }

        string name = Singleton<GameDataManager>.Instance.textDataHandler.GetText(key);
        _LabelModeName.text = name;
    }
    private void        initMyInfo() {
        _LabelUserName.text = Singleton<PlayDataManager>.Instance.UserData.playerName;
        // When the friend list response exists, the hero portrait is set first and stays if
        // AddPortrait returns null. Otherwise the texture is cleared and filled now or when
        // loading completes.
        if (Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes != null) // 페이스북에 연결중일 경우 프로필 이미지 변경
        {
            _texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(Singleton<PlayDataManager>.Instance.UserData.userPortraitId);

            PortraitCacheData cacheData = Singleton<NetDataManager>.Instance.AddPortrait(Singleton<PlayDataManager>.Instance.userIdx,
                Singleton<PlayDataManager>.Instance.UserData.profilePicture, false);
            if (cacheData == null) return;

            _texturePortrait.mainTexture = null;
            if (null != cacheData.texture)
            {
                OnPortraitLoaded(cacheData);
            }
            else
            {
                // Removing the handler before adding it keeps a repeated Initialize from
                // subscribing OnPortraitLoaded twice.
                cacheData.onLoadingComplete -= OnPortraitLoaded;
                cacheData.onLoadingComplete += OnPortraitLoaded;
            }
        }
        else
        {
            UserPortraitData userPortraitData = Singleton<GameDataManager>.Instance.UserPortraitDataHandler.GetData(Singleton<PlayDataManager>.Instance.UserData.userPortraitId);
            if (userPortraitData != null)
            {
                _texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(userPortraitData.fileName);
            }
        }
    }
    /// <summary>
    /// The handler unsubscribes after it fires. It shows the texture object only when a texture was
    /// actually set.
    /// </summary>
    private void OnPortraitLoaded(PortraitCacheData cacheData)
    {
        if (null == _texturePortrait) return;
        if(cacheData != null)
        {
            _texturePortrait.mainTexture = cacheData.texture;
            cacheData.onLoadingComplete -= OnPortraitLoaded;
        }

        if (null != _texturePortrait.mainTexture)
            _texturePortrait.gameObject.SetActive(true);
    }
    private void        initLegionInfo() { 
        // The legion icon is set only when grade data is found. The level label is always filled
        // from the text entry with the level as its argument.
        var data = Singleton<GameDataManager>.Instance.CombatGradeDataHandler.GetData(Singleton<NetDataManager>.Instance.CastleDefense.legionGrade);
        if(data != null) {
            _TextureLegionIcon.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(data.icon);
        }

        _LabelLegionLevel.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(2321, Singleton<NetDataManager>.Instance.CastleDefense.legionLevel);
    }

    private void		addEventListener() {
        if (Singleton<PlayDataManager>.IsExistInstance())
        {
            Singleton<PlayDataManager>.Instance.UserData.OnChangedRubyListenter += OnRubyChanged;
        }
        if (Singleton<ScrollManager>.IsExistInstance())
        {
            Singleton<ScrollManager>.Instance.updateScrollListener += OnScrollChanged;
            Singleton<ScrollManager>.Instance.updateScrollRemainTimeListener += OnScrollRemainTimeChanged;
        }
        if (Singleton<CastleDefenseManager>.IsExistInstance()) {
            Singleton<CastleDefenseManager>.Instance.AddChangeSwordListener(onDefShildChanged);
            Singleton<CastleDefenseManager>.Instance.AddUpdateSwordRemainTimeListener(onDefShildRemainTime);
        }
    }
    private void		removeEventListener() {
        if (Singleton<PlayDataManager>.IsExistInstance())
        {
            Singleton<PlayDataManager>.Instance.UserData.OnChangedRubyListenter -= OnRubyChanged;
        }
        if (Singleton<ScrollManager>.IsExistInstance())
        {
            Singleton<ScrollManager>.Instance.updateScrollListener -= OnScrollChanged;
            Singleton<ScrollManager>.Instance.updateScrollRemainTimeListener -= OnScrollRemainTimeChanged;
        }
        if (Singleton<CastleDefenseManager>.IsExistInstance()) {
            Singleton<CastleDefenseManager>.Instance.SubChangeSwordListener(onDefShildChanged);
            Singleton<CastleDefenseManager>.Instance.SubUpdateSwordRemainTimeListener(onDefShildRemainTime);
        }
    }

    void            OnRubyChanged(long ruby) {
        // The "#,###" format turns 0 into an empty string, so zero and negative values use plain
        // ToString. 1234567 becomes "1,234,567".
        _LabelRuby.text = ruby <= 0 ? ruby.ToString() : string.Format("{0:#,###}", ruby);
    }
    void            OnScrollChanged() {
        short scroll = Singleton<ScrollManager>.Instance.scroll;
        // Icons with an index below the count are lit; a count of 2 with three icons lights the
        // first two.
        for (int i = 0; i < _IconScroll.Length; i++) {
            _IconScroll[i].SetActive(i < scroll);
        }

        _GroupCharge.SetActive(!Singleton<ScrollManager>.Instance.IsMaxPoint());
    }
    void            OnScrollRemainTimeChanged(int remainTime)
    {
        // Both managers can report timers. This guard keeps the shared label showing only the
        // timer for the current mode.
        if (Singleton<StageManager>.Instance.stageMode != StageMode.Scenario) return;
        _LabelRemainTime.text = TimeUtil.CalcRemainTime(remainTime);
    }
    void            onDefShildChanged(int sword, int maxSword) {
        for (int i = 0; i < _IconDefShild.Length; i++) {
            _IconDefShild[i].SetActive(i < sword);
        }

        // The charge group is visible while the count is below its maximum; 3 of 5 shows it, 5 of
        // 5 hides it.
        _GroupCharge.SetActive(sword < maxSword);
    }
    void            onDefShildRemainTime(int remainTime) {
        if (Singleton<StageManager>.Instance.stageMode != StageMode.CastleDefense) return;
        _LabelRemainTime.text = TimeUtil.CalcRemainTime(remainTime);
    }

    // 클릭 이벤트
    public void     OnClickRubyShop()
    {
        // The stage panels fade out at speed 4 while the shop is open. CheckCloseShop brings them
        // back.
        UIShop uiShop = Singleton<UIManager>.Instance.CreateShop(EShopType.Ruby) as UIShop;

        UI_StageEnter uiStageEnter = Singleton<UIManager>.Instance.GetUI("StageEnter") as UI_StageEnter;
        if (null != uiStageEnter)
        {
            UIPanel panel = uiStageEnter.GetComponent<UIPanel>();
            Singleton<UIAlphaProcessor>.Instance.Remove(uiStageEnter.gameObject);
            Singleton<UIAlphaProcessor>.Instance.AddUI(panel, 1f, 0f, 4f, null);
        }

        UI_StageRanking uiStageRanking = Singleton<UIManager>.Instance.GetUI("StageRanking") as UI_StageRanking;
        if (null != uiStageRanking)
        {
            UIPanel panel = uiStageRanking.GetComponent<UIPanel>();
            Singleton<UIAlphaProcessor>.Instance.Remove(uiStageRanking.gameObject);
            Singleton<UIAlphaProcessor>.Instance.AddUI(panel, 1f, 0f, 4f, null);
        }

        StartCoroutine(CheckCloseShop());
    }

    IEnumerator CheckCloseShop()
    {
        // Polls once per frame until the UIManager reports no shop UIs open, then fades the panels
        // back in at speed 8.
        while (Singleton<UIManager>.Instance.ShopUIStackCount != 0)
        {
            yield return null;
        }

        UI_StageEnter stageEnter = Singleton<UIManager>.Instance.GetUI("StageEnter") as UI_StageEnter;
        if (null != stageEnter)
        {
            UIPanel panel = stageEnter.GetComponent<UIPanel>();
            Singleton<UIAlphaProcessor>.Instance.Remove(stageEnter.gameObject);
            Singleton<UIAlphaProcessor>.Instance.AddUI(panel, 0f, 1f, 8f, null);
        }

        UI_StageRanking statgeRanking = Singleton<UIManager>.Instance.GetUI("StageRanking") as UI_StageRanking;
        if (null != statgeRanking)
        {
            UIPanel panel = statgeRanking.GetComponent<UIPanel>();
            Singleton<UIAlphaProcessor>.Instance.Remove(statgeRanking.gameObject);
            Singleton<UIAlphaProcessor>.Instance.AddUI(panel, 0f, 1f, 8f, null);
        }
    }

    public void     OnClickScrollShop() {
        // Any scroll already owned blocks the purchase with a message. Only a count of 0 opens the
        // dialog for the first Heart store item.
        if (Singleton<ScrollManager>.Instance.scroll > 0) {
            // 이미 스크롤을 모두 소유하고 있습니다.
            string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(36);
            Singleton<UIManager>.Instance.MessageBox(message);
            return;
        }
        StoreData store = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.Heart);
        UI_CommonItemPurchase ui = Singleton<UIManager>.Instance.CreateCommonItemPurchase();
        ui.Initialize(store);
    }
    private void    onBuyScroll() {
        StoreData store = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.Heart);
        // If rubies are short, the message box gets this object and "OnClickRubyShop" as its
        // target. Otherwise a purchase request is sent with the response opcode it expects.
        if (Singleton<PlayDataManager>.Instance.UserData.ruby < store.price) {
            // 보유한 루비가 부족합니다.
            string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(14);
            Singleton<UIManager>.Instance.MessageBox(message, gameObject, "OnClickRubyShop");
            return;
        }

        cCG_PURCHASE_STORE_ITEM_REQ req = new cCG_PURCHASE_STORE_ITEM_REQ();
        req.storeGuid = store.id;
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ, ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES, req);
    }

    public void     OnClickDefShildShop() {
        if (Singleton<CastleDefenseManager>.Instance.GetSword() > 0) {
            string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(116);
            Singleton<UIManager>.Instance.MessageBox(message);
            return;
        }

        StoreData store = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.DefenseSoldier);
        // If no soldier store item exists, the click does nothing.
        if (store == null) return;

        UI_CommonItemPurchase ui = Singleton<UIManager>.Instance.CreateCommonItemPurchase();
        ui.Initialize(store);
    }

    private void    buyCastleSoldier() {
        StoreData store = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.DefenseSoldier);
        if (store == null) return;

        // Only ruby payment is handled here; for other payment types nothing is sent.
        if (store.payment == PaymentType.Ruby) {
            if (Singleton<PlayDataManager>.Instance.UserData.ruby >= store.price) {
                cCG_PURCHASE_STORE_ITEM_REQ req = new cCG_PURCHASE_STORE_ITEM_REQ();
                req.storeGuid = store.id;
                Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ, ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES, req);
            } else {
                // 보유한 루비가 부족합니다.
                string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(14);
                Singleton<UIManager>.Instance.MessageBox(message, gameObject, "OnClickRubyShop");
            }
        }
    }

    public void     OnClickMyInfo() {
        // The info messages appear only while time is running (timeScale above 0), not while the
        // game is paused.
        if (Time.timeScale > 0)
        {
            string message = Singleton<GameDataManager>.Instance.textDataHandler.GetText(364);
            Singleton<UIManager>.Instance.AddInstantMessage(message, 0f);
        }
    }
    public void     OnClickLegion() {
        if (Time.timeScale > 0)
        {
            string message = Singleton<GameDataManager>.Instance.textDataHandler.GetText(365);
            Singleton<UIManager>.Instance.AddInstantMessage(message, 0f);
        }
    }
}
