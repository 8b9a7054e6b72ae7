/*
 * Serializable references for one reward entry: a center transform, an icon texture and a count
 * label.
 */
#region

using System;
using UnityEngine;

#endregion

[Serializable]
public class UI_GambleReward
{
	public Transform trCenterPos;
	public UITexture texRewardIcons;
	public UILabel lbRewardCount;
}
