/*
 * Runs a looping, swipeable banner carousel built from admin notices of the configured types, with
 * a row of dots marking the current banner. createBannerSlot clones a hidden template once per
 * notice, lays the clones out around the current one and starts a timer that advances the carousel
 * every _BannerMoveDailyTime seconds. A drag or the timer changes _currentBannerNum, which drives
 * both the slot layout and a SpringPanel that slides the clipped panel. BannerClick opens what a
 * notice points to: a web page, a shop, an event or a forum article.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



// --------------------------------------------------
//
// -------------------------------------------------- 

public class UI_BannerPanel : MonoBehaviour
{
    /// <summary>
    /// Notice types that may appear as banners; a null array matches none, so the default banner
    /// appears.
    /// </summary>
    public EAdminNoticeType[] _bannerType;

    /// =====================================================
    ///  variable
    /// =====================================================
    
    private List<GameObject> bannerList = new List<GameObject>();
    private List<UISprite> bannerPointList = new List<UISprite>();

    /// <summary>
    /// Step counter without bounds that can go negative; getRealCenterSlotIndex reduces it to a
    /// slot index, while snapBannerPosition uses its raw value as the scroll distance.
    /// </summary>
    private int _currentBannerNum = 0;

    [SerializeField]
    private GameObject _OriginBannerSlot;

    [SerializeField]
    private GameObject _BannerCountPoint;


    public GameObject _DefaultBanner;

    public float _BannerMoveDailyTime = 3f;

    public Color _bannerActiveColor = Color.white;
    public Color _bannerDeactiveColor = Color.gray;

    private bool isBannerType(EAdminNoticeType type)
    {

        if (_bannerType == null) return false;

        for (int i = 0; i < _bannerType.Length; i++)
        {
            if( _bannerType[i] == type) return true;
        }

        return false;
    }

    // --------------------------------------------------
    // UI 초기화한다. 
    // --------------------------------------------------   
    void Awake()
    {
        // Both templates stay hidden; only their clones are shown.
        _OriginBannerSlot.gameObject.SetActive(false);
        _BannerCountPoint.gameObject.SetActive(false);
    }

    private float _startOffsetX;

    /// =====================================================
    ///  function
    /// =====================================================

    public float bannerWidth = 660f;
    public float bannerPointWidth = 25f;

    public Action _OnClickBannerListener;

    public void bannerClear()
    {
        _currentBannerNum = 0;
        // Clearing puts the scroll panel back at its origin and destroys the SpringPanel, so
        // snapBannerPosition later adds a new one.
        GameObject parentObject = _OriginBannerSlot.transform.parent.gameObject;
        UIPanel panel = parentObject.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.transform.localPosition = Vector3.zero;
            panel.clipOffset = new Vector2(0f, 0f);
        }
        SpringPanel spring = parentObject.GetComponent<SpringPanel>();
        Destroy(spring);

        // Removes and destroys every banner clone, then the dots.
        while(bannerList.Count > 0)
        {
            GameObject obj = bannerList[0];
            bannerList.RemoveAt(0);
            Destroy(obj);
        }
        bannerPointClear();
    }
    private void bannerPointClear()
    {
        while (bannerPointList.Count > 0)
        {
            UISprite obj = bannerPointList[0];
            bannerPointList.RemoveAt(0);
            Destroy(obj.gameObject);
        }
    }

    public void createBannerSlot()
    {
        bannerClear();
        AdminNoticeList spArray = Singleton<PlayDataManager>.Instance.adminNoticeList;
        List<AdminNoticeInfo> viewBanner = new List<AdminNoticeInfo>();

        if (spArray != null)
        {
            for (int i = 0; i < spArray.list.Count; i++)
            {
                if (isBannerType(spArray.list[i].noticetype) == false) continue;
                viewBanner.Add(spArray.list[i]);
            }
        }

        // With no matching notices only the default banner shows and no timer is started.
        if (viewBanner.Count <= 0)
        {
            _DefaultBanner.SetActive(true);
            return;
        }
        _DefaultBanner.SetActive(false);

        // 2개일 때에 부자연스럽다.. 그래서 복사한다.
        if (viewBanner.Count > 1)
            viewBanner.AddRange(viewBanner);

        // After the doubling above, the slot count is even whenever it is above one; for example 3
        // notices become 6 slots, and the dots later count half of them.
        GameObject createBannerItem = null;
        int slotNum = 0;

        // Entries were already filtered above, so the type check here drops none; slotNum numbers
        // the clones from 0 upward.
        for(int i = 0; i < viewBanner.Count; i++)
        {
            AdminNoticeInfo info = viewBanner[i];
            if (isBannerType(info.noticetype) == false) continue;

            createBannerItem = createBannerSlot(slotNum, info);
            slotNum++;
            bannerList.Add(createBannerItem);
        }
        // 포인트 생성
        createBannerPoint();
        reCalculationBannerPosition();

        // A single banner neither moves on its own nor responds to drags.
        if(bannerList.Count > 1)
            Invoke("reserveBannerMove", _BannerMoveDailyTime);
    }
    private int getRealCenterSlotIndex()
    {
        if(_currentBannerNum >= 0)
        {
            // Maps the counter onto a slot: with 6 slots, 8 gives 2, and -1 gives 5 after adding 6
            // once.
            return _currentBannerNum % bannerList.Count;
        }
        else
        {
            int temp = _currentBannerNum;
            while(temp < 0)
            {
                temp += bannerList.Count;
            }
            return temp;
        }
    }
    private void reserveBannerMove()
    {
        // Resetting the start offset and passing x = 1 makes the timer always count as a forward
        // step.
        _startOffsetX = 0;
        BannerDragEnd(new Vector2(1f, 0f));
    }
    private void reCalculationBannerPosition()
    {
        if(bannerList.Count <= 1)
            return;

        // Keeps the current slot where it is, places the slots after it to the right one
        // bannerWidth apart, and moves the last one to the left. With 6 slots and current slot 2
        // at x, slots 3, 4, 5 and 0 go to x + 660 through x + 2640 and slot 1 to x - 660, so there
        // is always a neighbour on both sides for an endless loop.
        Vector2 start = bannerList[getRealCenterSlotIndex()].transform.localPosition;

        for(int i = 0; i < bannerList.Count; i++)
        {
            int iter = (getRealCenterSlotIndex() + i) % bannerList.Count;
            Vector2 v2 = start;
            if (i != bannerList.Count - 1)
            {
                v2.x += bannerWidth * i;
            }
            else
            {
                v2.x -= bannerWidth;
            }
            bannerList[iter].transform.localPosition = v2;
        }
    }
    public void BannerDragStart(Vector2 offset)
    {
        _startOffsetX = offset.x;
        SpringPanel springPanel = _OriginBannerSlot.transform.parent.gameObject.GetComponent<SpringPanel>();
        if (springPanel != null)
        {
            // Dragging disables the spring so it does not pull against the finger, and the
            // auto-advance timer is cancelled until the drag ends.
            springPanel.enabled = false;
        }

        CancelInvoke("reserveBannerMove");
    }
    public void BannerDragEnd(Vector2 offset)
    {
        if (bannerList.Count <= 1)
            return;
        // A final x greater than the start counts as a forward step; anything else, including no
        // movement, steps back.
        if (offset.x > _startOffsetX)
            _currentBannerNum += 1;
        else
            _currentBannerNum -= 1;

        reCalculationBannerPosition();
        snapBannerPosition();

        // Re-arms the timer so auto-advance waits a full interval after every move.
        CancelInvoke("reserveBannerMove");
        Invoke("reserveBannerMove", _BannerMoveDailyTime);
    }

    public void snapBannerPosition()
    {
        GameObject parentObject = _OriginBannerSlot.transform.parent.gameObject;
        SpringPanel spring = parentObject.GetComponent<SpringPanel>();
        if (spring == null)
        {
            spring = parentObject.AddComponent<SpringPanel>();
        }
        spring.enabled = true;
        Vector3 movePosition = spring.target;
        movePosition.y = spring.transform.localPosition.y;
        // The target is the counter times bannerWidth to the left; a counter of 2 with the default
        // 660 aims at x = -1320, and a counter of -1 at 660.
        movePosition.x = -(bannerWidth * _currentBannerNum);
        spring.target = movePosition;
        
        updateBannerPoint();
    }
    
    private GameObject createBannerSlot(int slotNum, AdminNoticeInfo noticeInfo)
    {
        GameObject newSlot = Instantiate(_OriginBannerSlot) as GameObject;
        newSlot.name += slotNum.ToString();

        // The clone sits under the template's parent and starts slotNum widths to the right of the
        // template.
        newSlot.transform.parent = _OriginBannerSlot.transform.parent;
        newSlot.gameObject.SetActive(true);

        Vector3 movePosition = _OriginBannerSlot.transform.localPosition;
        movePosition.x += slotNum * bannerWidth;
        newSlot.transform.localPosition = movePosition;
        newSlot.transform.localScale = Vector3.one;

        UI_ShopBannerSlot bannerSlot = newSlot.GetComponent<UI_ShopBannerSlot>();
        if (bannerSlot != null)
        {
            bannerSlot.Initialize(slotNum, noticeInfo);
        }
        return newSlot;
    }

    private void createBannerPoint()
    {
        bannerPointClear();

        if(bannerList.Count <= 0)
            return;

        // One dot per original notice: the slot list was doubled, so half its count is used, and a
        // single banner gets no dots.
        for(int i = 0; i < bannerList.Count / 2; i++)
        {
            GameObject newObj = Instantiate(_BannerCountPoint) as GameObject;
            newObj.gameObject.SetActive(true);
            UISprite point = newObj.GetComponent<UISprite>();
            bannerPointList.Add(point);
            newObj.transform.parent = _BannerCountPoint.transform.parent;
            newObj.transform.localScale = Vector3.one;
            Vector3 setVector = _BannerCountPoint.transform.localPosition;
            setVector.x = i * bannerPointWidth;
            newObj.transform.localPosition = setVector;   
        }

        Vector3 parentPosition = Vector3.zero;
        // Centres the row of dots; with 3 dots at 0, 25 and 50 the parent moves to -25.
        parentPosition.x = -(bannerPointWidth * 0.5f * (bannerList.Count / 2 - 1));
        _BannerCountPoint.transform.parent.transform.localPosition = parentPosition;


        updateBannerPoint();
    }

    private void updateBannerPoint()
    {
        int updateValue = getRealCenterSlotIndex();
        // Folds the slot index onto the dots, since each notice has two slots; with 6 slots and 3
        // dots, slot 4 lights dot 1.
        if(updateValue >= bannerPointList.Count)
            updateValue -= bannerPointList.Count;

        for(int i = 0; i < bannerPointList.Count; i++)
        {
            bannerPointList[i].color = ((i == updateValue) ? _bannerActiveColor : _bannerDeactiveColor);
        }
    }

    public void BannerClick(UI_ShopBannerSlot obj)
    {
        if (obj == null || obj._NoticeInfo == null) return;
        if (obj._NoticeInfo.content == null) return;

        // Targets are checked in a fixed order, so only the first one set is used: web link, then
        // shop type, event index and forum article. The listener is called only when one of them
        // opened.
        bool openEvent = true;

        if(!string.IsNullOrEmpty(obj._NoticeInfo.webLink))
        {
            Benzene.Instance.ShowWebPage(obj._NoticeInfo.webLink, Singleton<LocalizeManager>.Instance.GetLanguageCode(), null, true);
        }
        else if (obj._NoticeInfo.shopType != 0)
        {
            // ClientEventID로 타입을 변경한다.
            moveShop((BenzeneClientEvent.ShopType)obj._NoticeInfo.shopType);
        }
        else if (obj._NoticeInfo.eventIndex != 0)
        {
            // 이벤트로 띄운다.
            Singleton<UIManager>.Instance.CreateOperationalEvent(obj._NoticeInfo.eventIndex);
        }
        else if (obj._NoticeInfo.cafeIndex != 0)
        {
            // 카페 공식 글을 띄운다.
            Benzene.Instance.NaverPlugExcuteArticle(obj._NoticeInfo.cafeIndex);
        }
        else
        {
            openEvent = false;
        }

        if (openEvent && _OnClickBannerListener != null)
        {
            _OnClickBannerListener();
        }
    }
    private void moveShop(BenzeneClientEvent.ShopType shopType)
    {
        // Shop types not listed here do nothing.
        switch (shopType)
        {
        case BenzeneClientEvent.ShopType.Ruby:
            OnShopRuby();
            break;
        case BenzeneClientEvent.ShopType.ScenarioItem:
            OnShopSupportItem();
            break;
        case BenzeneClientEvent.ShopType.ShopMain:
            Singleton<UIManager>.Instance.CreateShop(EShopType.Main);
            break;
        case BenzeneClientEvent.ShopType.Gacha:
            OnShopGacha();
            break;
        case BenzeneClientEvent.ShopType.ForumHome:
            OnForumHome();
            break;
        case BenzeneClientEvent.ShopType.ForumEvent:
            OnForumEvent();
            break;
        }
    }
    public void OnShopRuby()
    {
        Singleton<UIManager>.Instance.CreateShop(EShopType.Ruby);
    }
    public void OnShopGacha()
    {
        // A locked gacha shows a message instead of opening, and only if that message text exists.
        if (Singleton<PlayDataManager>.Instance.IsOpenGacha() == false)
        {
            string lockString = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1631);
            if (!string.IsNullOrEmpty(lockString))
            {
                Singleton<UIManager>.Instance.AddInstantMessage(lockString);
            }
            return;
        }
        Singleton<UIManager>.Instance.CreateShop(EShopType.Gacha);
    }
    public bool isOpen_ItemShop()
    {
		return true;
    }

    public void OnShopSupportItem()
    {
        if (isOpen_ItemShop() == false)
        {
            MessageData msg = Singleton<GameDataManager>.Instance.messageDataHandler.GetData(560);
            if (msg != null)
            {
                Singleton<UIManager>.Instance.MessageBox(msg.text);
            }
            return;
        }

        Singleton<UIManager>.Instance.CreateShop(EShopType.SupportItem);
    }

    public void OnForumHome()
    {
        Benzene.Instance.NaverPlugHome();
    }
    public void OnForumEvent()
    {
        Benzene.Instance.NaverPlugEvent();
    }
}
