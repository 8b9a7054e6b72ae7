/*
 * Fills one row of the castle defense league ranking list from a member record and the league's
 * reward table. SetData sets the labels, highlights the local player's own row, and runs
 * UpdateRank and UpdatePortrait. UpdateReward controls the claim button, OnNotify_GetReward sends
 * the claim request, and GetBounds sizes the row for list layout.
 */
using UnityEngine;

public class UICastleDefenseRankingSlot : UIBase, UIItemBounds
{
	public int index;
	public Color colorTopRanker;
	public Color colorLowRanker;

	public GameObject objRewardButton;
	public GameObject objGetRewardImage;

	public UILabel labelName;
	public UILabel labelScore;
	public UILabel labelWave;
	public UILabel labelRanking;
	public UILabel labelReward;
	public UILabel labelGetReward;

	public UISprite imageLeftBG;
	public UISprite imageBackGround;
	public UITexture texturePortrait;

    public static readonly Color EmptyDefDataColor = new Color(1f, 0.35f, 0.35f);

	private cDefLeagueMember _data;
    private int _rewardValue;


	private bool _myData;
	bool _getReward;

	public void SetData(cDefLeagueMember leagueInfo, DefLeagueData leagueData)
	{
        if (!this.gameObject.activeSelf)
            this.gameObject.SetActive(true);

		this._data = leagueInfo;

		labelName.text = this._data.playerName;
		labelScore.text = string.Format("{0:#,0}", this._data.score);
		labelWave.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10093, this._data.wave);
        // Places the wave label 10 units past the score label's width. For example, a score label
        // at x 100 with width 80 puts the wave label at 190.
        labelWave.transform.SetLocalX(labelScore.transform.localPosition.x + labelScore.width + 10);
          
		// The row counts as the player's own when its userIdx matches PlayDataManager's userIdx.
		this._myData = this._data.userIdx == Singleton<PlayDataManager>.Instance.userIdx;

		this.imageBackGround.color = this._myData ? UIConfig_List.myColor : UIConfig_List.GetBgColor(index);
		this.imageLeftBG.color = this._myData ? UIConfig_List.myColorLeft : UIConfig_List.GetLeftBgColor(index);

		UpdateRank();
		UpdatePortrait();

		// The reward is looked up by the member's rank and is 0 when no league data is given. Both
		// reward labels show the same value.
		_rewardValue = leagueData != null ? leagueData.GetRewardValue(_data.rank) : 0;
		this.labelReward.text = _rewardValue.ToString();
		this.labelGetReward.text = labelReward.text;
	}

	public void UpdateReward(bool leagueClose, bool getReward)
	{
		this._getReward = getReward;

        // The button appears only on the player's own row after the league has closed. The claimed
        // image is updated only while the button is shown.
        objRewardButton.SetActive(leagueClose && _myData);

        if (objRewardButton.activeSelf)
        	objGetRewardImage.SetActive(getReward);
	}

	public void UpdateRank()
	{
		// Any rank of 3 or below uses the top-ranker colour.
		bool isTopRanker = this._data.rank <= 3;

		this.labelRanking.text = this._data.rank.ToString();
		this.labelRanking.color = isTopRanker == true ? this.colorTopRanker : this.colorLowRanker;
	}

	public void UpdatePortrait()
	{
		UserPortraitData data = Singleton<GameDataManager>.Instance.UserPortraitDataHandler.GetData(this._data.userPortraitGuid);
		if (data == null)
			return;
		this.texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(data.fileName);
	}

	public void OnNotify_GetReward()
	{
        // If the reward was already received, no request is sent. Otherwise the request is sent,
        // paired with the matching response opcode.
        if (_getReward)
            return;

		cCG_CASTLE_DEFENSE_GET_REWARD_REQ packet = new cCG_CASTLE_DEFENSE_GET_REWARD_REQ();
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_CASTLE_DEFENSE_GET_REWARD_REQ, ePacketOpcode.GC_CASTLE_DEFENSE_GET_REWARD_RES, packet);
    }

	public Bounds GetBounds ()
    {
        // Bounds are centred on the origin and sized to the background sprite.
        return new Bounds(Vector3.zero, new Vector3(imageBackGround.width, imageBackGround.height));
    }
}
