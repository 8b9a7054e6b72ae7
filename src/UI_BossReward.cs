using UnityEngine;
using JsonFx.Json;

// 보상리스트
[System.Serializable]
public class UI_BossReward
{
	/// <summary>
	/// These are offsets for the remaining-time display.
	/// </summary>
	public Vector3		timeCenterPos;		// 불꽃제련 남은시간 보정위치
	public Vector3		myPosCenterPos;		// 내 위치 보정 위치 
	public UISprite		sprRewardIcons;		// 보상 아이콘
	public UILabel		lbRewardCount;		// 보상 갯수
	/// <summary>
	/// Ranking time label.
	/// </summary>
	public UILabel		lbRankingTime;		// 보상 기간
}
