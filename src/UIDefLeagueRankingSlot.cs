/// <summary>
/// Fills one league ranking row. SetData shows the name, the score with thousands separators, and
/// the member's portrait, or no texture when no portrait data is found. UpdateRankImage is called
/// separately with the row's rank. It picks a numbered sprite for ranks 3 and below or a generic
/// sprite plus a number label for the rest, and it shows the reward for that rank from the league
/// grade held in NetDataManager.
/// </summary>
public class UIDefLeagueRankingSlot : UIBase
{
	public UITexture texturePortrait;
	public UISprite spriteRankBg;
	public UILabel labelRank;
    public UILabel labelName;
    public UILabel labelScore;
    public UILabel labelReward;

	public string rankerNumImageName;
    public string lowRnakNumImageName;

    public void SetData(cDefLeagueMember data)
    {
        if (!this.gameObject.activeSelf)
            this.gameObject.SetActive(true);

        labelName.text = data.playerName;
        labelScore.text = data.score.ToString("n0");

        UserPortraitData portraitData = Singleton<GameDataManager>.Instance.UserPortraitDataHandler.GetData(data.userPortraitGuid);
        if (portraitData != null)
        {
            texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(portraitData.fileName);
        }
        else
        {
            texturePortrait.mainTexture = null;
        }
    }

    public void UpdateRankImage(int ranking)
    {
        if (ranking <= 3)
        {
            // For example, a prefix of "X" and rank 2 give the sprite name "X2_Img".
            spriteRankBg.spriteName = string.Format("{0}{1}_Img", rankerNumImageName, ranking);
            labelRank.gameObject.SetActive(false);
        }
        else
        {
            spriteRankBg.spriteName = lowRnakNumImageName;
            labelRank.text = ranking.ToString();
            labelRank.gameObject.SetActive(true);
        }

        // ranking reward
		DefLeagueData data = Singleton<GameDataManager>.Instance.DefLeagueDataHandler.GetData(Singleton<NetDataManager>.Instance.CastleDefense.leagueGrade);
		// The reward table is chosen by the grade stored in NetDataManager, not by anything on the
		// member record. It falls back to 0 when that grade has no data.
		int rewardValue = data != null ? data.GetRewardValue(ranking) : 0;

        this.labelReward.text = rewardValue.ToString();
    }

    protected override void OnDestroy()
	{
		base.OnDestroy();
	}

}
