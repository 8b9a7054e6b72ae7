/*
 * Marks one league member's portrait on a wave score meter and flags when the live score catches
 * up. SetData stores the meter and the member, clears the check and subscribes to score changes.
 * The first score at or above the member's score shows the check, reports the member to the
 * rank-up UI and unsubscribes.
 */
using UnityEngine;

public class UICastleDefenseFriendScoreSlot : UIBase 
{
	public 		UIPanel				panel;
	public 		GameObject			objectCheckImage;		// 점수가 같을 때 나타난다.
	public 		UITexture			texturePortrait;
	public		UITweener			tweener;
	
	
	public		UI_WaveScoremeter	scoremeter;
	public 		cDefLeagueMember	userInfo;
	
	public		void	SetData( UI_WaveScoremeter parent, cDefLeagueMember leagueMember )
	{
		this.scoremeter = parent;
		this.userInfo = leagueMember;
	
		// Starts hidden so that the unchanged-state guard in SetActiveCheck lets the first
		// catch-up through.
		objectCheckImage.SetActive(false);
		
		UserPortraitData	userPortraitData = Singleton<GameDataManager>.Instance.UserPortraitDataHandler.GetData(leagueMember.userPortraitGuid);
		texturePortrait.mainTexture = userPortraitData != null ? CastleDefenseUtil.LoadHeroPortrait(userPortraitData.fileName) : null;
		
		AddEventListener();
	}
	
	public 		void	SetDepth( int depth )		{panel.depth = depth;}
	
	public		void	SetActiveCheck( bool active )
	{
		// Each real change, on or off, appends the member to the rank-up UI; the tween replays
		// only when the check turns on.
		if(active == objectCheckImage.activeSelf)	return;
		objectCheckImage.SetActive(active);

		if ( active )
		{
			tweener.ResetToBeginning();
			tweener.PlayForward();
		}

		UI_CastleDefenseRankUp	rankupUI = Singleton<UIManager>.Instance.GetOrCreateUI<UI_CastleDefenseRankUp>(
				"CastleDefenseRankUp", true, true,
				Singleton<UIManager>.Instance.topStageUIMoveablePanel.transform);
		
		if ( null != rankupUI )
		{
			rankupUI.Append_MemberInfo( userInfo );
		}
	}
	
	#region OnNotify
	
	public		void	OnNotify_ChangeScore( int score )
	{
		if ( objectCheckImage.activeSelf )	return;

		// Ties count: with a member score of 1500, an incoming 1500 triggers the check.
		if ( score < userInfo.score )		return;
		
		SetActiveCheck( true );
		RemoveEventListener();
	}
	
	#endregion
	
	public	void	AddEventListener()
	{
		if ( null == scoremeter )		return;
		
		// Removing the handler first keeps repeated SetData calls from subscribing it twice.
		scoremeter.OnChangeScoreListener -= OnNotify_ChangeScore;
		scoremeter.OnChangeScoreListener += OnNotify_ChangeScore;
	}
	
	public	void	RemoveEventListener()
	{
		if ( null == scoremeter )		return;
		
		scoremeter.OnChangeScoreListener -= OnNotify_ChangeScore;
	}
}
