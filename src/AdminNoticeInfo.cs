/*
 * Holds admin notices: a list wrapper and, for each notice, its index, type, start and end date
 * strings and nested content. The convenience properties on AdminNoticeInfo walk content, then
 * infodoc, then gamelink or weblink. Each returns 0 or an empty string as soon as any link in that
 * chain is null, so callers can read the shop type, event index, cafe index or web URL without
 * null checks of their own.
 */
using System.Collections.Generic;
using UnityEngine;


public class AdminNoticeList
{
    public List<AdminNoticeInfo> list;
}

public class AdminNoticeInfo
{
    public long noticeidx;        // 공지 인덱스
    public EAdminNoticeType noticetype;    // 공지 구분(1:즉시, 2:점검)
    public string startdate;
    public string enddate;
    public NoticeContentData content;
    /// <summary>
    /// A missing content, infodoc or gamelink yields 0, the same as a stored shop type of 0, so a
    /// zero result cannot tell missing data from a real zero. eventIndex and cafeIndex below follow
    /// the same rule.
    /// </summary>
    public int shopType
    {
        get
        {
            if (null == content)
                return 0;

            if (null == content.infodoc)
                return 0;

            if (null == content.infodoc.gamelink)
                return 0;

            return content.infodoc.gamelink.shoptype;
        }
    }
    public int eventIndex
    {
        get
        {
            if (null == content)
                return 0;

            if (null == content.infodoc)
                return 0;

            if (null == content.infodoc.gamelink)
                return 0;

            return content.infodoc.gamelink.eventidx;
        }
    }

    public int cafeIndex
    {
        get
        {
            if (null == content)
                return 0;

            if (null == content.infodoc)
                return 0;

            if (null == content.infodoc.gamelink)
                return 0;

            return content.infodoc.gamelink.cafeidx;
        }
    }

    /// <summary>
    /// Each missing level falls back to string.Empty, but a weblink that is present with a null url
    /// still returns null.
    /// </summary>
    public string webLink
    {
        get
        {
            if (null == content)
                return string.Empty;

            if (null == content.infodoc)
                return string.Empty;

            if (null == content.infodoc.weblink)
                return string.Empty;

            return content.infodoc.weblink.url;
        }
    }
}

public class NoticeContentData
{
    public string url;
    public NoticeContentInfo infodoc;
}
public class NoticeContentTime
{
    public string startdate;
    public string enddate;
}
public class NoticeContentInfo
{
    public NoticeGameLink gamelink;
    public NoticeWebLink weblink;
}
public class NoticeGameLink
{
    public int shoptype;
    public int eventidx;
    public int cafeidx;
}
public class NoticeWebLink
{
    public string url;
}
