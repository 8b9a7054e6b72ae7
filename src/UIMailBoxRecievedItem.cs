/*
 * Field holder for a received item's icon sprite and count label.
 */
using UnityEngine;

public class UIMailBoxRecievedItem : UIBase
{
	public UISprite spriteItemIcon;
	public UILabel labelItemCount;
}
