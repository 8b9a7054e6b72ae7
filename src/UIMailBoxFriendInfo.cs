/*
 * Field holder for a mail friend entry's portrait, labels and receive button.
 */
using UnityEngine;

public class UIMailBoxFriendInfo : UIBase
{
	public UITexture texturePortrait;
	public UILabel labelScrollFrom;
	public UILabel labelRemainTime;
	public UIButton buttonRecieve;
}
