/*
 * Shows a tabbed achievement list inside a scroll view. A tab handler hands one of the
 * AchievementManager's lists to UpdateList, which sorts that list in place, returns the old row
 * renderers to a pool, builds up to ten rows at once and adds the rest one per frame in a
 * coroutine. Each new row is placed below the last child of the scroll view, and SortList lays out
 * all rows again when one opens or closes its detail content. The three count labels are filled by
 * an AchievementManager event that Start subscribes and OnDestroy removes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_Quest : UIBase
{
    public GameObject orgDescView;
    public GameObject orgStatusView;
    public UIQuestItemRenderer orgRenderer;
    public GameObject deactiveItems;
    public GameObject objShowVALRARIXQuestBtn;

	public UILabelNumeric labelScenario;
	public UILabelNumeric labelCastleDefense;
	public UILabelNumeric labelChallenge;

    public UIScrollView_Simple scrollView;
    public UIMoveScrollView scrollView_Move;

    private EAchieveClassType _selectTab;
    private List<AchievementInfo> _currentList;

    private float _fistItemPositionY = 379f;
    private List<UIQuestItemRenderer> _itemList = new List<UIQuestItemRenderer>();

    /// <summary>
    /// Renderers released by DestoryRenderer wait here, parked under deactiveItems, until
    /// CreateRenderer reuses them instead of instantiating a new one.
    /// </summary>
    private Queue<UIQuestItemRenderer> rendererQueue = new Queue<UIQuestItemRenderer>();

    void Start()
    {
        Singleton<AchievementManager>.Instance.OnChangedCompleteCountListener += OnNotify_ChangedCompleteCount;

        if (ProjectA.Util.IsPlatform_IOS() || false == Benzene.Instance.IsValrarixLogin)
        {
            objShowVALRARIXQuestBtn.SetActive(false);
        }

        // Centres the first row in the clip area: a 900-high clip and a 142-high row give (900 -
        // 142) * 0.5 = 379.
        _fistItemPositionY = (scrollView.panel.baseClipRegion.w - orgRenderer.height) * 0.5f;

        OnNotify_Scenario();
        // Asks the manager to raise its count event now, so the labels are filled without waiting
        // for a change.
        Singleton<AchievementManager>.Instance.Dispatch_CompleteCount();
    }

    public void OnNotify_Close()
    {
        Singleton<UIManager>.Instance.DestroyUI("Quest");
    }

    public void OnNotify_ChangedCompleteCount(int scenario, int castleDefense, int challenge)
    {
        labelScenario.value = scenario;
        labelCastleDefense.value = castleDefense;
        labelChallenge.value = challenge;
    }

    public void OnNotify_Scenario()
    {
        // Tapping the tab that is already shown does nothing, so the list is not rebuilt.
        if (_selectTab == EAchieveClassType.Scenario)
        {
            return;
        }
        _selectTab = EAchieveClassType.Scenario;
        UpdateList(Singleton<AchievementManager>.Instance.scenarioList);
    }

    public void OnNotify_CastleDefense()
    {
        if (_selectTab == EAchieveClassType.CastleDefense)
        {
            return;
        }
        _selectTab = EAchieveClassType.CastleDefense;
        UpdateList(Singleton<AchievementManager>.Instance.castleDefenseList);
    }

    public void OnNotify_Challenge()
    {
        if (_selectTab == EAchieveClassType.Challenge)
        {
            return;
        }
        _selectTab = EAchieveClassType.Challenge;
        UpdateList(Singleton<AchievementManager>.Instance.achievementList);
    }

    public void OnNotify_ShowVALRARIXAchievements()
    {
        Benzene.Instance.ShowAchievements(new BenzeneCallBack.BenzeneShowAchievementsCallBack());
    }

    public void UpdateList(List<AchievementInfo> list)
    {
        _currentList = list;
        // List.Sort reorders the manager's own list, not a copy.
        _currentList.Sort(CompareFacebookFriendInfo);

        for(int i = 0; i < _itemList.Count; ++i)
        {
            // Rows leave the scroll view before new ones are made, so GetLastItemPosY starts again
            // from the first-row position.
            DestoryRenderer(_itemList[i]);
        }

        _itemList.Clear();

        // Empty bounds mean the scroll view has no content yet; in that case the scroll is reset
        // only after the rows exist and the bounds are recomputed, otherwise it is reset before
        // the new rows go in.
        bool fisrtCreate = (scrollView.bounds.size == Vector3.zero);
        if (!fisrtCreate)
        {
            scrollView.SetDragAmount(0f, 0f, false);
        }

        // Up to ten rows are built now and the rest one per frame; with 25 entries, rows 0-9
        // appear at once and rows 10-24 over the next 15 frames.
        int findCount = Mathf.Min(10, _currentList.Count);
        for (int i = 0; i < findCount; i++)
        {
            CreateRenderer(i, _currentList[i]);
        }

        if (fisrtCreate)
        {
            scrollView.InvalidateBounds();
            scrollView.SetDragAmount(0f, 0f, false);
        }

        // Stops a coroutine still adding rows for the previous tab, which would otherwise go on
        // creating rows from its old index against the new list.
        StopAllCoroutines();
        StartCoroutine(Createive(findCount));
    }

    IEnumerator Createive(int index)
    {
        for (int i = index; i < _currentList.Count; ++i)
        {
            CreateRenderer(i, _currentList[i]);
            yield return null;
        }
    }

    /// <summary>
    /// Returns the row's existing detail view, or instantiates one from orgDescView under the row's
    /// content root at unit scale and zero offset.
    /// </summary>
    public UIQuestDetail_Content CreateContent(UIQuestItemRenderer selected_item)
    {
        UIQuestDetail_Content content = selected_item.content;
        if (null == content)
        {
            GameObject createObj = GameObject.Instantiate(orgDescView) as GameObject;
            createObj.transform.SetParent(selected_item.objectContentRoot.transform);
            createObj.transform.localScale = Vector3.one;
            createObj.transform.localPosition = Vector3.zero;
            createObj.SetActive(true);


            content = createObj.GetComponent<UIQuestDetail_Content>();
        }

        return content;
    }

    /// <summary>
    /// Sets each row's target Y from the top down, each row taking its height plus its open content
    /// height plus the list spacing. For example, with the first row at 379, a 142-high row with
    /// 200 of open content and a spacing of 10 puts the next row at 27. If the selected row is then
    /// open, the view scrolls by however far that row's bottom falls below the view's bottom.
    /// </summary>
    public void SortList(UIQuestItemRenderer selected_item)
    {
        float posY = _fistItemPositionY;
        for (int i = 0; i < _itemList.Count; ++i)
        {
            UIQuestItemRenderer renderer = _itemList[i];

            renderer.newPos = new Vector3(0f, posY);

            posY -= renderer.height + renderer.contentHeight + UIConfig_List.offsetHeight;
        }

        scrollView.InvalidateChanged();

        if (selected_item.openContent)
        {
            //아이템 바닥 positionY
            Vector3 bottomPos = new Vector3(0f, selected_item.GetBottomPosY());
            //아이템 바닥 position to World
            Vector3 bottomWorldPos = selected_item.transform.TransformPoint(bottomPos);
            //아이템 바닥 postion to 스크롤뷰
            Vector3 itemBottomLocalPos = scrollView.transform.InverseTransformPoint(bottomWorldPos);

            // Both values are now in scroll-view space, so a positive difference is how far the
            // opened row's bottom lies below the visible area.
            float alpha = scrollView.GetViewBottom() - itemBottomLocalPos.y;
            if (alpha > 0f)
            {
                scrollView_Move.Move(alpha);
            }
        }
        else
        {
            // A closed row needs no follow scroll, so the move helper is switched off.
            scrollView_Move.enabled = false;
        }
    }

    /// <summary>
    /// Takes a pooled renderer when one is queued, otherwise clones orgRenderer, then places the
    /// row below the current last row and appends it to _itemList.
    /// </summary>
    private UIQuestItemRenderer CreateRenderer(int index, AchievementInfo data)
    {
		UIQuestItemRenderer renderer = null;
        if (rendererQueue.Count == 0)
        {
			GameObject instantiateObject = GameObject.Instantiate(orgRenderer.gameObject) as GameObject;
			renderer = instantiateObject.GetComponent<UIQuestItemRenderer>();
        }
        else
        {
			renderer = rendererQueue.Dequeue();
        }

        // Read before reparenting, so the new row is not counted as the last child.
        float posY = GetLastItemPosY();

		renderer.transform.SetParent(scrollView.transform);
        renderer.transform.localScale = Vector3.one;
        renderer.transform.localPosition = new Vector3(0f, posY);

        scrollView.UpdateActive_InBound(renderer);

        renderer.index = index;
        renderer.SetData(data);

        _itemList.Add(renderer);

        return renderer;
    }

    /// <summary>
    /// Finds where the next row goes: below the last child of the scroll view, or at the first-row
    /// Y when the view has no children.
    /// </summary>
    private float GetLastItemPosY()
    {
        if (scrollView.transform.childCount <= 0)
        {
            return _fistItemPositionY;
        }
        float posY = 0f;
        Transform tr = scrollView.transform.GetChild(scrollView.transform.childCount - 1);
        UIQuestItemRenderer renderer = tr.GetComponent<UIQuestItemRenderer>();
        TweenPosition tweenY = tr.GetComponent<TweenPosition>();
        // A row that is still tweening is measured from its tween target, so a new row lines up
        // with where the last row will end up rather than where it is mid-move.
        if (null != tweenY && tweenY.enabled)
        {
            posY = tweenY.to.y;
        }
        else
        {
            posY = renderer.validPosition.y;
        }
        return posY - (renderer.height + renderer.contentHeight + UIConfig_List.offsetHeight);
    }

    private void DestoryRenderer(UIQuestItemRenderer itemRenderer)
    {
		itemRenderer.Release();
		// Moving the row out of the scroll view keeps GetLastItemPosY from measuring released
		// rows.
		itemRenderer.transform.SetParent(deactiveItems.transform);
		rendererQueue.Enqueue(itemRenderer);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Row cleanup and unsubscribing run only while the manager still exists.
        if (Singleton<AchievementManager>.IsExistInstance())
        {
            for (int i = 0; i < _itemList.Count; ++i)
            {
                UIQuestItemRenderer renderer = _itemList[i];
                if (null == renderer)
                {
                    continue;
                }
                renderer.ClearItemRenderer();
            }

            Singleton<AchievementManager>.Instance.OnChangedCompleteCountListener -= OnNotify_ChangedCompleteCount;
        }
    }

    /// <summary>
    /// Orders rows by each entry's last info: entries not yet rewarded come first, then higher
    /// curr/max progress, then lower id. For example, unrewarded 3/10 against unrewarded 5/10 gives
    /// 0.3 &lt; 0.5, so the method returns 1 and the 5/10 entry sorts first.
    /// </summary>
    public static int CompareFacebookFriendInfo(AchievementInfo a, AchievementInfo b)
    {
        AchievementInfo friendInfo_a = a.FindLastInfo();
        AchievementInfo friendInfo_b = b.FindLastInfo();

        if (friendInfo_a.reciveReward == true && friendInfo_b.reciveReward == false)
            return 1;

        if (friendInfo_a.reciveReward == false && friendInfo_b.reciveReward == true)
            return -1;

        float ratio_a = (float)friendInfo_a.curr / (float)friendInfo_a.max;
        float ratio_b = (float)friendInfo_b.curr / (float)friendInfo_b.max;

        if (ratio_a < ratio_b)
            return 1;

        if (ratio_a > ratio_b)
            return -1;

        if (friendInfo_a.id > friendInfo_b.id)
            return 1;

        if (friendInfo_a.id < friendInfo_b.id)
            return -1;

        return 0;
    }
}
