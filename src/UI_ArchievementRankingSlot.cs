/*
 * Fills one ranking row from a friend entry: name, last reached stage, star count, portrait, rank
 * text and row colours. The portrait starts as a hero image and is swapped for the cached profile
 * picture. Because that picture may still be loading, Update keeps checking the cache entry and
 * copies its texture in once loading ends.
 */
using UnityEngine;
using System.Linq;
using ProjectA;

public class UI_ArchievementRankingSlot : UI_Slot, UIItemBounds
{
	public UILabel	labelStageID;
	public UILabel	labelStarCount;
	public UILabel	labelRanking;
	public UILabel	labelFriendName;

	public UISprite spriteBackground;
	public UISprite spriteLeftBackground;

	public UITexture	textureFriendPortrait;
	public PortraitCacheData	portraitCacheData;

	public Color colorTopRanker = Color.white;
	public Color colorLowRanker = Color.white;

	void	Update()
	{
		CheckPortait();
	}

	public void	CheckPortait()
	{
		// Copies the cached texture only once its loading coroutine is cleared and it differs from
		// what is shown, so the assignment happens once per change rather than every frame.
		if(portraitCacheData != null && portraitCacheData.loadingCoroutine == null && portraitCacheData.texture != textureFriendPortrait.mainTexture)
			textureFriendPortrait.mainTexture			= portraitCacheData.texture;
	}

	public void SetArchievementRankingSlot(cFacebookFriendInfo facebookFriendInfo, int rank)
	{
		if (facebookFriendInfo == null)
			return;

		labelFriendName.text = facebookFriendInfo.nickname;

		// FindLastStageOrderID can return int.MinValue for a friend with no scored, known stage,
		// so the value goes through Util.Clamp with 1 before it reaches the text.
		int lastStageOrderID = Util.Clamp(FindLastStageOrderID(facebookFriendInfo), 1);

		labelStageID.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(519, lastStageOrderID);
		labelStarCount.text = facebookFriendInfo.totalClearingResultMark.ToString();
		textureFriendPortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(facebookFriendInfo.userPortraitGuid);
		
		// The hero portrait set above stays only when AddPortrait gives no cache entry.
		portraitCacheData								= Singleton<NetDataManager>.Instance.AddPortrait(facebookFriendInfo.userIdx, facebookFriendInfo.profilePicture, false);
		if(portraitCacheData != null)
		{
			textureFriendPortrait.mainTexture			= portraitCacheData.texture;
		}

        // Ranks of zero or less, such as the -1 used before any friend list exists, print as a
        // dash; ranks 1 to 3 get the top colour.
        labelRanking.text = rank > 0 ? rank.ToString() : "-";
        labelRanking.color = rank > 0 && rank <= 3 ? colorTopRanker : colorLowRanker;

        // The player's own row gets fixed highlight colours. Other rows take colours chosen by
        // slotNum, which the list sets before this call.
        if ( facebookFriendInfo.userIdx == Singleton<PlayDataManager>.Instance.userIdx )
        {
            spriteBackground.color = UIConfig_List.myColor;
            spriteLeftBackground.color = UIConfig_List.myColorLeft;
        }
        else
        {
            spriteBackground.color = UIConfig_List.GetBgColor(slotNum);
            spriteLeftBackground.color = UIConfig_List.GetLeftBgColor(slotNum);
        }
	}

	/// <summary>
	/// For the player, reads the last cleared stage from local data. For a friend, returns the
	/// highest stage orderId among unlocked stages that exist in the stage table and have a
	/// positive highest score. An empty list gives 1, while a list where every stage is skipped
	/// gives int.MinValue.
	/// </summary>
	public int FindLastStageOrderID(cFacebookFriendInfo friendInfo)
	{
		if (friendInfo.userIdx == Singleton<PlayDataManager>.Instance.userIdx)
			return Singleton<PlayDataManager>.Instance.UserData.GetLastClearStageOrderID();

		if (friendInfo.unlockedStageInfoList.IsNullOrEmpty())
			return 1;

		int result = int.MinValue;

		for (int i = 0; i < friendInfo.unlockedStageInfoList.Length; ++i)
		{
			StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData(friendInfo.unlockedStageInfoList[i].stageGuid);

			if (stageData == null)
				continue;

			if (friendInfo.unlockedStageInfoList[i].highestScore <= 0)
				continue;

			result = Mathf.Max(result, stageData.orderId);
		}

		return result;
	}

	/// <summary>
	/// The row's size is taken from the background sprite, centred on the origin.
	/// </summary>
	public Bounds GetBounds()
	{
		return new Bounds(Vector3.zero, new Vector3((float)spriteBackground.width, (float)spriteBackground.height));
	}
    public Vector4 GetBounds2()
    {
        return Vector4.zero;
    }
}
