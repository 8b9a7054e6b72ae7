/*
 * Fills one scenario ranking row from a ScenarioRankData entry, taking the name, score and
 * portrait from its facebookFriend or scenarioFriend part. For facebookFriend rows the portrait
 * may arrive later. SetData keeps the PortraitCacheData in _cacheData and subscribes
 * OnPortraitLoaded. That handler checks the userIdx against _cacheData, and OnDestroy unsubscribes
 * it.
 */
using UnityEngine;

public class UIScenarioRankingSlot : MonoBehaviour, UIItemBounds
{
	public UITexture 		texturePortrait;
	public UISprite			spriteFacebookIcon;
	public UISprite 		spriteBg;
	public UISprite 		spriteLeftBg;
	public UILabel			labelUserName;
	public UILabel			labelRank;
	public UILabel			labelTotalScore;

	protected PortraitCacheData _cacheData = null;

	public long userIdx { get; set; }

	public void SetData(FriendInfo.ScenarioRankData rankingData, int index)
	{
		if ( null != rankingData.facebookFriend )
		{
			texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(rankingData.facebookFriend.userPortraitGuid) as Texture;
			_cacheData = Singleton<NetDataManager>.Instance.AddPortrait(rankingData.facebookFriend.userIdx, rankingData.facebookFriend.profilePicture, false);
			if ( null != _cacheData )
			{
				if ( null != _cacheData.texture )
					OnPortraitLoaded(_cacheData);
				else
					_cacheData.onLoadingComplete += OnPortraitLoaded;
			}

			userIdx = rankingData.facebookFriend.userIdx;
			labelUserName.text = rankingData.facebookFriend.nickname;
			// The "n0" format groups thousands and drops decimals, so 1234567 shows as 1,234,567
			// under an en-US culture.
			labelTotalScore.text = rankingData.facebookFriend.totalHighestScore.ToString("n0");
			spriteFacebookIcon.gameObject.SetActive(true);
		}
		else if ( null != rankingData.scenarioFriend )
		{
			// Clearing the link makes a later portrait callback from an earlier binding return
			// without changing this row.
			_cacheData = null;

			userIdx = rankingData.scenarioFriend.friendInfo.userIdx;
			labelUserName.text = rankingData.scenarioFriend.friendInfo.playerName;
			labelTotalScore.text = rankingData.scenarioFriend.highScore.ToString("n0");

			UserPortraitData profilePictureData = Singleton<GameDataManager>.Instance.UserPortraitDataHandler.GetData(rankingData.scenarioFriend.friendInfo.userPortraitGuid);
			if ( profilePictureData != null )
			{
				texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(profilePictureData.fileName) as Texture;
			}
			else
			{
				texturePortrait.mainTexture = null;
			}
			spriteFacebookIcon.gameObject.SetActive(false);
		}

		// The local player's row gets fixed highlight colors, and other rows get colors chosen by
		// their list index.
		if ( rankingData.userIdx == Singleton<PlayDataManager>.Instance.userIdx )
		{
			spriteBg.color = UIConfig_List.myColor;
			spriteLeftBg.color = UIConfig_List.myColorLeft;
		}
		else
		{
			spriteBg.color = UIConfig_List.GetBgColor(index);
			spriteLeftBg.color = UIConfig_List.GetLeftBgColor(index);
		}

		labelRank.text = rankingData.rank.ToString();

		gameObject.SetActive(true);
	}

	public void OnPortraitLoaded(PortraitCacheData portraitCacheData)
	{
		if ( null == _cacheData )
			return;

		// The event can fire for an entry this row no longer shows, so the userIdx must match
		// before the texture is applied.
		if ( _cacheData.userIdx != portraitCacheData.userIdx )
			return;

		texturePortrait.mainTexture = portraitCacheData.texture;

		if ( null != texturePortrait.mainTexture )
			texturePortrait.gameObject.SetActive(true);
	}

	void OnDestroy()
	{
		if ( null != _cacheData )
		{
			_cacheData.onLoadingComplete -= OnPortraitLoaded;
			_cacheData = null;
		}
	}

    public Bounds GetBounds()
    {
		// Centered at the origin with the background sprite's width and height and zero depth.
		return new Bounds(Vector3.zero, new Vector3(spriteBg.width, spriteBg.height));
    }
}
