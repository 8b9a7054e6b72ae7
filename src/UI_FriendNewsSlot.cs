/*
 * Fills one friend news row. It first shows a hero portrait by guid, then asks the shared portrait
 * cache for the friend's profile picture and swaps that in once it is available, either at once or
 * through the cache entry's completion callback. It also sets the nickname, builds the news text
 * from a social news table entry and colours both backgrounds by row index. The callback is
 * removed from the cache entry when it fires and again in OnDestroy, so a destroyed row is not
 * called back.
 */
using UnityEngine;
using ProjectA;

public class UI_FriendNewsSlot : UI_Slot
{
    [SerializeField]
    private UISprite _spriteBg = null;

    [SerializeField]
    private UISprite _spriteLeftBg = null;

    [SerializeField]
    private UISprite _friendCharImage = null;

    [SerializeField]
    private UITexture _friendPicture = null;

    [SerializeField]
    private UILabel _name = null;

    [SerializeField]
    private UILabel _news = null;

	private PortraitCacheData _cacheData = null;

    #region get set
    public string contentText
    {
        get{ return _news.text; }
    }
    #endregion

    public void SetFriendNewsInfo( cFacebookFriendInfo friendInfo )
    {
        if(friendInfo == null)
        {
            return;
        }

        // 텍스쳐 로딩
        _friendPicture.gameObject.SetActive(true);
        _friendPicture.mainTexture = CastleDefenseUtil.LoadHeroPortrait(friendInfo.userPortraitGuid);
		// If the cache entry's texture is not loaded yet, this slot's callback is assigned to wait
		// for it. Otherwise the loaded texture is applied at once.
		_cacheData = Singleton<NetDataManager>.Instance.AddPortrait( friendInfo.userIdx, friendInfo.profilePicture ,false);
		if( _cacheData != null )
		{
			if( _cacheData.texture == null )
			{
				_cacheData.onLoadingComplete = onLoadComplate;
			}
			else 
			{
				onLoadComplate( _cacheData );
			}
		}

        _name.text = friendInfo.nickname;
        _news.text = getNewsString(friendInfo.socialNotice.noticeType, friendInfo.socialNotice.noticeValue, friendInfo.socialNotice.noticeValue2);
    }

	private void onLoadComplate( PortraitCacheData cacheData )
	{
		if( null != _friendPicture )
		{
			_friendPicture.gameObject.SetActive( true );
		}

		if( cacheData != null )
		{
			_friendPicture.mainTexture = cacheData.texture;
			// Unsubscribing after the texture is applied keeps later completions on the same entry
			// from reaching this row.
			cacheData.onLoadingComplete -= onLoadComplate;
		}
    }

    private string getNewsString( int newsType, long value0, long value1 )
    {
        SocialNewsData newsData = Singleton<GameDataManager>.Instance.SocialNewsDataHandler.GetData( newsType );
        // An unknown news type gives empty news text.
        if(newsData == null)
        {
            return string.Empty;
        }

        string newsString = string.Empty;
        // For ranking-up news, the first value is a league index and is turned into a league name
        // before formatting. Every other type passes both raw values to the text.
        if(newsData.Type == ESocialNewsType.Defense_RankingUp)
        {
            string leagueName = Singleton<GameDataManager>.Instance.DefLeagueDataHandler.GetLeagueName( ( int )value0 );
            newsString = Singleton<GameDataManager>.Instance.textDataHandler.GetText( newsData.TextID, leagueName, value1 );
        }
        else
        {
            newsString = Singleton<GameDataManager>.Instance.textDataHandler.GetText( newsData.TextID, value0, value1 );
        }
        
        return newsString;
    }

    public void SetBGColor( int slotNum )
    {
        if(_spriteBg != null)
        {
            _spriteBg.color = UIConfig_List.GetBgColor( slotNum );
        }

        if(_spriteLeftBg != null)
        {
            _spriteLeftBg.color = UIConfig_List.GetLeftBgColor( slotNum );
        }
    }

	void OnDestroy()
	{
		// Removes any pending callback so a load that finishes after this row is gone does not
		// call into it.
		if( _cacheData != null )
		{
			_cacheData.onLoadingComplete -= onLoadComplate;
		}
	}
}
