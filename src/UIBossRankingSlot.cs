/*
 * Fills one row of the boss ranking list from a ranking entry: player name, clear time, portrait,
 * background colour and a rank label. It reuses the widgets and the portrait cache of
 * UIScenarioRankingSlot, and shows the row only once every field is set.
 */
using UnityEngine;

public class UIBossRankingSlot : UIScenarioRankingSlot {

    
    /// <summary>
    /// The index picks the alternating background colour. The mode type picks which total user
    /// count turns the ranking into a percentage.
    /// </summary>
    public void SetData(cBossRankingUserInfo rankingData, int index, eBossModeType bossModeType)
    {
        // If the cached portrait already has its texture, it is applied at once. Otherwise
        // OnPortraitLoaded is subscribed to run when loading completes.
        if (_cacheData != null)
        {
            if (null != _cacheData.texture)
            {
                OnPortraitLoaded(_cacheData);
            }
            else
            {
                _cacheData.onLoadingComplete += OnPortraitLoaded;
            }
        }
       
        labelUserName.text = rankingData.playerName;

        // clearTime is multiplied by 10000 ticks, so it is taken as milliseconds. For example,
        // 83456 ms formats as "01:23.456". The hours part is not shown, so 61 minutes prints as
        // "01".
        System.DateTime timeSpan = new System.DateTime((long)rankingData.clearTime * 10000);
        labelTotalScore.text = timeSpan.ToString("mm:ss.fff");

        UserPortraitData iconData = Singleton<GameDataManager>.Instance.UserPortraitDataHandler.GetData(rankingData.userPortraitGuid);
        if (iconData != null)
        {
            texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(iconData.fileName);
        }
        spriteFacebookIcon.gameObject.SetActive(false);
        // The local player's own row gets the fixed highlight colour instead of the index-based
        // one.
        if (rankingData.userIdx == Singleton<PlayDataManager>.Instance.userIdx)
        {
            spriteBg.color = UIConfig_List.myColor;
        }
        else
        {
            spriteBg.color = UIConfig_List.GetBgColor(index);
        }

        // Stays 100 for any mode type other than Original or Scenario.
        int percent = 100;


        if (bossModeType == eBossModeType.BossModeType_Original)
        {
            // With more than 100 users, the rank becomes a truncated percentage: rank 25 of 500
            // gives 5. With 100 users or fewer, the raw ranking number is shown in the same text.
            if (Singleton<NetDataManager>.Instance.Boss.originalTotalUserCount > 100)
            {
                percent = (int)((float)rankingData.ranking / (float)Singleton<NetDataManager>.Instance.Boss.originalTotalUserCount * 100f);
            }
            else
            {
                percent = (int)rankingData.ranking;
            }
        }
        else if(bossModeType == eBossModeType.BossModeType_Scenario)
        {
            if (Singleton<NetDataManager>.Instance.Boss.scenarioTotalUserCount > 100)
            {
                percent = (int)((float)rankingData.ranking / (float)Singleton<NetDataManager>.Instance.Boss.scenarioTotalUserCount * 100f);
            }
            else
            {
                percent = (int)rankingData.ranking;
            }
        }

        labelRank.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(10041), percent);

        gameObject.SetActive(true);
    }
}
