/*
 * Shows the score challenge settlement: rank percent, best score and a reward. The reward is
 * either the server's ruby amount or, failing that, a reward looked up by percent in
 * GambleManager. Awake plays the clear music and fills the labels. OnClickOk sends the reward
 * request only while Gamble.needCal is set.
 */
using UnityEngine;

public class UI_ScoreChallengeCalculation : UIBase
{
    public UILabel lbRankPercent;
    public UITexture texRewardIcon;
    public UILabel lbRewardCount;
    public UILabel lbScore;

    public UIButton btRewardButton;
    public UISprite sprCompleteMark;

    public override void Awake()
    {
        base.Awake();

        Singleton<SoundManager>.Instance.PlayBGM("BGM_StageEnd_Clear", false, 0);
        RefreshScoreChallengeCalculation();
    }

    /// <summary>
    /// The ruby reward wins when nonzero. Otherwise a reward group is picked by the truncated
    /// percent and shows rubies first, then an item count. If the group is missing or both values
    /// are 0, icon and count are left unchanged.
    /// </summary>
    public void RefreshScoreChallengeCalculation()
    {
        string text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10041);
        lbRankPercent.text = string.Format(text, Singleton<NetDataManager>.Instance.Gamble.percent.ToString());
        // "n0" adds group separators with no decimals, so 1234567 shows as "1,234,567" in an
        // English culture.
        lbScore.text = Singleton<NetDataManager>.Instance.Gamble.bestScore.ToString("n0");

        cGambleRewardGroupInfo gambleReward = null;
        if (Singleton<NetDataManager>.Instance.Gamble.rewardRuby != 0)
        {
            texRewardIcon.mainTexture =
                Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture("Global_Ruby");
            lbRewardCount.text = Singleton<NetDataManager>.Instance.Gamble.rewardRuby.ToString("n0");
        }
        else
        {
            Singleton<GambleManager>.Instance.GetRewardGradeByPercent(
                (int)Singleton<NetDataManager>.Instance.Gamble.percent, out gambleReward);
            if (gambleReward != null)
            {
                if (gambleReward.ruby != 0)
                {
                    texRewardIcon.mainTexture =
                        Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture("Global_Ruby");
                    lbRewardCount.text = gambleReward.ruby.ToString("n0");
                }
                else if (gambleReward.itemCount != 0)
                {
                    // A missing item entry clears the icon but still shows the count.
                    ItemData itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(gambleReward.itemGuid);
                    if (itemData != null)
                        texRewardIcon.mainTexture =
                            Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(itemData.icon);
                    else
                        texRewardIcon.mainTexture = null;

                    lbRewardCount.text = gambleReward.itemCount.ToString("n0");
                }
            }
        }

        // The complete mark shows only once needCal is false.
        if (Singleton<NetDataManager>.Instance.Gamble.needCal)
        {
            sprCompleteMark.gameObject.SetActive(false);
        }
        else
        {
            sprCompleteMark.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sends nothing when there is no reward left to claim.
    /// </summary>
    public void OnClickOk()
    {
        if (Singleton<NetDataManager>.Instance.Gamble.needCal)
        {
            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_GAMBLE_GET_REWARD_REQ,
                ePacketOpcode.GC_GAMBLE_GET_REWARD_RES, new cCG_GAMBLE_GET_REWARD_REQ(), true);
        }
    }

    /// <summary>
    /// Virtual so subclasses can destroy the UI under their own name.
    /// </summary>
    public virtual void OnClickCancel()
    {
        Singleton<UIManager>.Instance.DestroyUI("ScoreChallengeCalculation");
    }
}
