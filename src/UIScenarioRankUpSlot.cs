/*
 * Shows one friend row in one of two modes. The Facebook overload marks the row, shows the hero
 * portrait and later swaps in the cached profile picture. The scenario-friend overload shows only
 * the hero portrait and hides the check sprite. OnDestroy drops any pending portrait callback.
 */
using UnityEngine;

public class UIScenarioRankUpSlot : UIBase
{
	public UITexture texturePortrait;
	public UILabel labelUserName;
	public UIToggle toggleCheck;

    public UISprite spriteCheck;

    bool _facebookFriend = false;

    PortraitCacheData _cacheData;

    public long userIdx { get; set; }

    /// <summary>
    /// 불러오기 설정. 등록된 페이스북 친구
    /// </summary>
	public void SetData(cFacebookFriendInfo friendInfo)
	{
        // IsFacebookFriend reports this flag, so it reflects whichever overload ran last.
        _facebookFriend = true;

        userIdx = friendInfo.userIdx;
        labelUserName.text = friendInfo.nickname;
        texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(friendInfo.userPortraitGuid);

        // If the cache already holds a texture, it is applied at once. Otherwise OnPortraitLoaded
        // is subscribed and stays subscribed until OnDestroy.
        _cacheData = Singleton<NetDataManager>.Instance.AddPortrait(friendInfo.userIdx, friendInfo.profilePicture, false);
        if (null != _cacheData)
        {
            if (null != _cacheData.texture)
                OnPortraitLoaded(_cacheData);
            else
                _cacheData.onLoadingComplete += OnPortraitLoaded;
        }

        gameObject.SetActive(true);
	}

    /// <summary>
    /// 보내기 설정.
    /// </summary>
    public void SetData(cScenarioFriendInfoExtend scenarioFriendInfo)
    {
        _facebookFriend = false;

        userIdx = scenarioFriendInfo.friendInfo.userIdx;
        labelUserName.text = scenarioFriendInfo.friendInfo.playerName;
        texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(scenarioFriendInfo.friendInfo.userPortraitGuid);
        texturePortrait.gameObject.SetActive(true);
        gameObject.SetActive(true);

        // The check sprite is hidden only here. The Facebook overload leaves it as it was.
        spriteCheck.gameObject.SetActive(false); // disables check mark.
    }

    /// <summary>
    /// The cached texture replaces the hero portrait even when it is null. The portrait object is
    /// activated only for a non-null texture.
    /// </summary>
    public void OnPortraitLoaded(PortraitCacheData portraitCacheData)
    {
        texturePortrait.mainTexture = portraitCacheData.texture;

        if (null != texturePortrait.mainTexture)
            texturePortrait.gameObject.SetActive(true);
    }

    protected override void OnDestroy ()
	{
        base.OnDestroy();

        if (null != _cacheData)
        {
            _cacheData.onLoadingComplete -= OnPortraitLoaded;
            _cacheData = null;
        }
	}

    public bool IsFacebookFriend() { return _facebookFriend; }
}
