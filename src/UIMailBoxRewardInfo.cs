/*
 * Field holder for a reward mail's name, sender, remaining time and button.
 */
using UnityEngine;

public class UIMailBoxRewardInfo : UIBase
{
	public UILabel labelRewardName;
	public UILabel labelRewardFrom;
	public UILabel labelRewardRemainTime;
	public UIButton buttonRecieve;
}
