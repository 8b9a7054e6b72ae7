/*
 * Message box that, after base setup, fills its ruby label by formatting the label's localized
 * text with the Facebook-linking reward amount.
 */
using UnityEngine;

public class UI_RewardMessageBox : UI_MessageBox
{
    public UILabel labelRubyCount;

    protected override void OnInit()
    {
        base.OnInit();

        labelRubyCount.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(labelRubyCount.GetTextId()),
            Singleton<GameDataManager>.Instance.GameConstant.constantData.Friend.FacebookLinkingRewardRuby);
    }
}
