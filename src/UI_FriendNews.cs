/*
 * Builds a list of friend news rows. On Awake it hides the template slot, then clones it once for
 * each friend entry whose social notice type is nonzero. Each clone is stacked below the one
 * before it under the template's parent. Each clone's slot component gets its index, position,
 * news info and an index-based background colour. Slots call OnTooltip and OnTooltipHide to show
 * their news text in the shared tooltip, and OnClickClose destroys the UI by name.
 */
using UnityEngine;
using ProjectA;

public class UI_FriendNews : UIBase
{
    [SerializeField]
    private GameObject _origin_Slot = null;

    public UI_Tooltip tooltip;

    public float slotHeight = 106f;
    #region Super
    public void Awake()
    {
        base.Awake();
        // The template stays inactive so it never shows as a row itself. Each clone is activated
        // on its own.
        if( _origin_Slot )
        {
            _origin_Slot.SetActive( false );
        }

        initialize();
    }

    private void initialize()
    {
        createSlots();
    }
    #endregion

    #region Data
    private void createSlots()
    {
        // With no friend data or no list response, no rows are created and the list stays empty.
        if (Singleton<NetDataManager>.Instance.Friend == null 
            || Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes == null)
        {
            return;
        }

        cFacebookFriendInfo[] friendInfos = Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes.facebookFriendInfoList;
        int slotNum = 0;

        for(int index = 0; index < friendInfos.Length; ++index)
        {
            // Entries with notice type 0 are skipped and use no index, so the visible rows stay in
            // one unbroken run.
            if(friendInfos[ index ].socialNotice.noticeType == 0)
            {
                continue;
            }

            createSlot( slotNum, friendInfos[ index ] );
            slotNum++;
        }
    }

    private void createSlot( int slotNum, cFacebookFriendInfo info )
    {
        if(info == null || slotNum < 0)
        {
            return;
        }

        GameObject obj = Instantiate( _origin_Slot ) as GameObject;
        // Shares the template's parent so clones share its local coordinate space.
        obj.transform.parent = _origin_Slot.transform.parent;
        obj.SetActive( true );

        UI_FriendNewsSlot friendSlot = obj.GetComponent<UI_FriendNewsSlot>();
        // A clone without the slot component stays active at its default placement with no data.
        if( friendSlot )
        {
            friendSlot.slotNum = slotNum;
            Vector3 position = _origin_Slot.transform.localPosition;
            // Each row sits slotHeight plus the shared list offset below the one before it. For
            // example, row 2 with height 106 sits 2 × (106 + offset) below the template.
            position.y -= slotNum * (slotHeight + UIConfig_List.offsetHeight);
            friendSlot.transform.localPosition = position;
            friendSlot.transform.localScale = Vector3.one;
            friendSlot.SetFriendNewsInfo(info);
            friendSlot.SetBGColor(slotNum);
        }
    }
    #endregion

    #region tooltip
    public void OnTooltip( UI_FriendNewsSlot friendSlot )
    {
        tooltip.SetText( friendSlot.gameObject, friendSlot.contentText );
    }

    public void OnTooltipHide()
    {
        tooltip.Hide();
    }
    #endregion

    public void OnClickClose()
    {
        Singleton<UIManager>.Instance.DestroyUI( "FriendNews" );
    }
}
