/*
 * Fills one ranking row from a ScenarioRankData. It activates the row and drops any portrait
 * callback from earlier data. It then picks the portrait: the cached Facebook picture for Facebook
 * entries, or else a portrait-table lookup. It sets the score with thousands separators and shows
 * stars 0 to clearGrade-1, so a grade of 2 shows the first two. UpdateRankImage sets the rank
 * badge separately.
 */
using UnityEngine;

public class UIStageRankingSlot : UIBase 
{
	public UITexture	texturePortrait;
    public UISprite spriteRankBg;
    public UILabel	labelRank;
    public UILabel labelName;
	public UILabel	labelScore;

	public UISprite[]	spriteStarArray;

	public string rankerNumImageName;
	public string lowRnakNumImageName;

    PortraitCacheData _cacheData;

	public void SetData(FriendInfo.ScenarioRankData data, int ranking, int clearGrade)
    {
        if(false == this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        // A reused row must not receive the picture of the user it showed before, so the old
        // subscription is removed and the portrait cleared.
        if( null != _cacheData)
        {
            _cacheData.onLoadingComplete -= OnPortraitLoaded;
        }

        _cacheData = null;

        // reset portrait to be shown.
        texturePortrait.mainTexture = null;

        if( null != data.facebookFriend)
        {
            labelName.text = data.facebookFriend.nickname;

            // checks if this data is my playerdata.
            bool isFriend = true;
            // For the player's own entry, the Facebook picture is used only once the Facebook
            // friend list response exists. Otherwise the table portrait is used, from
            // scenarioFriend's guid if present or else the player's own portrait ID.
            if (data.userIdx == Singleton<PlayDataManager>.Instance.userIdx)
                isFriend = (null != Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes);

            if (true == isFriend)
            {
                // The hero portrait is a placeholder until the cached profile picture finishes
                // loading.
                texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(data.facebookFriend.userPortraitGuid);

                _cacheData = Singleton<NetDataManager>.Instance.AddPortrait(data.userIdx, data.facebookFriend.profilePicture, false);
                if (null != _cacheData)
                {
                    if (null != _cacheData.texture)
                    {
                        texturePortrait.mainTexture = _cacheData.texture;
                        // Removes the handler in case it was already subscribed to this same cache
                        // entry.
                        _cacheData.onLoadingComplete -= OnPortraitLoaded;
                    }
                    else
                        _cacheData.onLoadingComplete += OnPortraitLoaded;
                }
            }
            else
            {
                var userPortraitData = Singleton<GameDataManager>.Instance.UserPortraitDataHandler.GetData(
                    null != data.scenarioFriend ? data.scenarioFriend.friendInfo.userPortraitGuid : Singleton<PlayDataManager>.Instance.UserData.userPortraitId);
                if (null != userPortraitData)
                    texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(userPortraitData.fileName);
                else
                    texturePortrait.mainTexture = null;
            }
        }
        else
        {
            // Entries without facebookFriend must carry scenarioFriend, since it is read here
            // without a check.
            labelName.text = data.scenarioFriend.friendInfo.playerName;

            var userPortraitData = Singleton<GameDataManager>.Instance.UserPortraitDataHandler.GetData(data.scenarioFriend.friendInfo.userPortraitGuid);
            if (null != userPortraitData)
                texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(userPortraitData.fileName);
            else
                texturePortrait.mainTexture = null;
        }

		// update score
		labelScore.text = string.Format("{0:#,0}", data.highestScore);

		// update clear grade
		for (int i = 0; i < spriteStarArray.Length; i++)
			spriteStarArray[i].gameObject.SetActive(i < clearGrade);
	}

	private void OnPortraitLoaded (PortraitCacheData cacheData)
    {
        // If the cache data are different then skip.
        if (_cacheData != cacheData)
            return;

        texturePortrait.mainTexture = cacheData.texture;

        if (null != texturePortrait.mainTexture)
            texturePortrait.gameObject.SetActive (true);

        // Each subscription serves one load and is removed once it fires.
        if (null != _cacheData)
            _cacheData.onLoadingComplete -= OnPortraitLoaded;
    }

    /// <summary>
    /// Ranks up to 3 use a numbered badge sprite, for example 2 gives rankerNumImageName + "2_Img",
    /// with the label hidden. Higher ranks use the low-rank sprite with the number in the label.
    /// </summary>
    public void UpdateRankImage(int ranking)
    {
        if (ranking <= 3)
        {
            spriteRankBg.spriteName = string.Format("{0}{1}_Img", rankerNumImageName, ranking);
            labelRank.gameObject.SetActive(false);
        }
        else
        {
            spriteRankBg.spriteName = lowRnakNumImageName;
            labelRank.text = ranking.ToString();
            labelRank.gameObject.SetActive(true);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (null != _cacheData)
        {
            _cacheData.onLoadingComplete -= OnPortraitLoaded;
            _cacheData = null;
        }
    }
}
