/*
 * Builds the castle defense result screen from the latest defense data. Awake sets the score, the
 * rank and its change, the sword cost, the record badge, the league info and the weekly reward
 * gauge. The reward item list and the league ranking bar are created later through delayed Invoke
 * calls. The weekly gauge view calls back into OnNotify_GetWeeklyReward, which appends rewards to
 * the item list once that list exists. A league close-time callback is registered in Awake and
 * removed in OnDestroy, which also destroys the two delayed UIs. OnOk and the Android back button
 * return to the lobby, while OnNotify_Retry either starts another defense or offers a purchase.
 */
using UnityEngine;
using System.Collections.Generic;


public class UI_CastleDefenseResult : UIBase
{
	public UILabel					labelGainScore;
	public UILabel					labelRank;
	public UILabel					labelRankChanged;
	public UILabelNumeric			labelDefEnterCost;
	public UILabel					labelLeagueInfo;
	public UILabel					labelLeagueRank;
	public UISprite[]				spriteGainItemArray;
	public UISprite[]				spriteWeeklyItemCheckArray;
	public UISprite[]				spriteSwordArray;
	public UISprite					spriteWeeklyScoreGauge;
	public UISprite					spriteRecord;
	public UISprite					spriteNewRecord;
	public UITexture				textureLeagueIcon;
	public UIDigitalClock			clockLeagueClose;
	public Transform				fxGaugePin;
	public GameObject				fxGaugeEnded;
	public UIDefWeeklyRewardView	weeklyRewardView;
	public UI_Tooltip				tooltip;
	public Vector2					tooltipOffset_GameReward;
	public Vector2					tooltipOffset_WeeklyReward;
	public TweensPlayer				tweensPlayer;
	
	
	/// <summary>
	/// Text ids for the rank change label; the chosen text is formatted with the absolute size of
	/// the change.
	/// </summary>
	const	int				RankUpTextId = 31000;
	const	int				RankDownTextId = 31001;
	
	public	float			updateGaugePredelayTime = 0f;
	public	float			gaugeUpTime = 3f;
	
	/// <summary>
	/// Seconds that Awake waits before InitRewardItem and InitLeagueRanking run, respectively.
	/// </summary>
	public	float			showItemViewDelay = 2f;
	public	float			showLeagueRankingDelay = 3f;
	public	float			itemCreateDelay = 2f;
	public	float			rewardItemPosY = 82f;

	public  float			firstDelayTime			= 0.5f;		//기본

	public	float			rewardsWaitTime		= 0.5f;		//출현!
	public	float			gainGoldWaitTime	= 0.3f;		//회득한 
	public	float			gainItemWaitTime	= 0.3f;		
	public	float			weeklySummaryWaitTime = 0.5f;	//주간보상		
	public	float			weeklyItemCheckWaitTime = 0.1f;		

	public	float			weeklyItemCheckWaitTime2 = 0.3f;	

	public	float			okButtonWaitTime		= 1.2f;		//확인버튼 활성화

	public	float			alphaAppearWaitTime	= 0.3f;		//패널출발 스마트하게 대기시간		
	public	float			alphaDisappearSpeed = 2f;	//꺼지는 스피드
	public	float			alphaAppearSpeed = 2f;		//패널출발 속도 조절 스피드	

	public override void Awake()
	{
		base.Awake();

		// 최초 설정
		tweensPlayer.PlayTween_Children(UITweener.ActionType.Show, false);

		// 소비 검 수 표시
		labelDefEnterCost.limitValue = 1;
		labelDefEnterCost.value = Singleton<CastleDefenseManager>.Instance.GetSword();

		// 방어전 결과
		int	rankWaprRank = (int)(Singleton<NetDataManager>.Instance.CastleDefense.afterRank - Singleton<NetDataManager>.Instance.CastleDefense.beforeRank);
		labelGainScore.text = Singleton<NetDataManager>.Instance.CastleDefense.clearScore.ToString( "n0" );
		labelRank.text = Singleton<NetDataManager>.Instance.CastleDefense.afterRank.ToString();
		// The plain record badge shows when clearScore is at most beforeRankScore; any higher
		// clear score shows the new-record badge instead.
		spriteRecord.gameObject.SetActive( Singleton<NetDataManager>.Instance.CastleDefense.clearScore <= Singleton<NetDataManager>.Instance.CastleDefense.beforeRankScore );
		spriteNewRecord.gameObject.SetActive( !spriteRecord.gameObject.activeSelf );

		// 리그 랭킹
		labelLeagueRank.text = labelRank.text;

		// 순위 변동
		labelRankChanged.text = string.Format( Singleton<GameDataManager>.Instance.textDataHandler.GetText(rankWaprRank > 0 ? RankDownTextId : RankUpTextId), 
											   Mathf.Abs(rankWaprRank).ToString() );
		// A positive difference means the rank number grew, so the down text is used. Before 5 and
		// after 8 gives 3 and the down text with "3"; before 5 and after 3 gives the up text with
		// "2"; no change overrides the text with a dash.
		if ( rankWaprRank == 0 ) labelRankChanged.text = "-";

		// 주간 보상 게이지 갱신
		CastleDefenseInfo	info = Singleton<NetDataManager>.Instance.CastleDefense;
		// The pin starts at the weekly total without this run and moves to the current total, both
		// as fractions of the base score clamped to 0..1. For example, weekly 600, clear 200 and
		// base 1000 give a start of 0.4 and a target of 0.6.
		float pinTarget = Mathf.Clamp01(((float)info.weekTotalScore - (float)info.clearScore) / info.weekTotalBaseScore);
		float	weekTotalScoreRate = Mathf.Clamp01((float)info.weekTotalScore / info.weekTotalBaseScore);

		// Set before InitLocation and MoveLocation so the view already has the callback when the
		// gauge starts moving.
		weeklyRewardView.OnGetRewardItem = OnNotify_GetWeeklyReward;
		weeklyRewardView.InitLocation(pinTarget);
		weeklyRewardView.MoveLocation(weekTotalScoreRate);

		// 이번 방어전 보상 아이템
		Invoke( "InitRewardItem", this.showItemViewDelay );

		// 리그 랭킹
		Invoke( "InitLeagueRanking", this.showLeagueRankingDelay );

		// 리그 정보
		InitLeagueInfo();
		// Paired with SubUpdateLeagueCloseTime in OnDestroy.
		Singleton<CastleDefenseManager>.Instance.AddUpdateLeagueCloseTime( OnNotify_UpdateLeagueTime );

		if ( Singleton<SoundManager>.IsExistInstance() )
		{
			Singleton<SoundManager>.Instance.PlayBGM( "BGM_StageEnd_Clear", false, 0f );
		}

		// Creates the in-game shop HUD only when no UI of that name is registered yet.
		if ( Singleton<UIManager>.Instance.GetUI("InGameShopHUD") == null )
		{
			Singleton<UIManager>.Instance.CreateUI("InGameShopHUD", true, true, 
													Singleton<UIManager>.Instance.topStageWindowUI.transform, true );
		}
		
	}

	public 	void	InitLeagueInfo()
	{
		CombatGradeData data = Singleton<GameDataManager>.Instance.CombatGradeDataHandler.GetData( Singleton<NetDataManager>.Instance.CastleDefense.leagueGrade );
		// Without grade data for the league grade, the icon, the info text and the close clock all
		// stay unset.
		if ( data == null )	return;

		textureLeagueIcon.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture( data.icon );
		labelLeagueInfo.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText( 16204,
															data.name,
															Singleton<NetDataManager>.Instance.CastleDefense.leagueCode );
		// Starts from the manager's stored close time; OnNotify_UpdateLeagueTime overwrites it
		// later.
		clockLeagueClose.SetValue( Singleton<CastleDefenseManager>.Instance.preLeagueCloseTime );
	}

	public	void	InitRewardItem()
	{
		UI_RewardItemListView itemListView = Singleton<UIManager>.Instance.CreateUI<UI_RewardItemListView>("RewardItemListView", true, true);
		if ( null == itemListView )	return;

		itemListView.itemCreateStartDelay = itemCreateDelay;
		itemListView.transform.localPosition = new Vector3( 0, rewardItemPosY );

		// 다음 방어전 플레이를 위한하여 현재 방어전에서 다시 획득한 방어 실드는 따로 계산
		if ( Singleton<NetDataManager>.Instance.CastleDefense.gainedDefShiled > 0 )
		{
			// Shields regained in this run are listed separately under the NewRecord type.
			itemListView.AddItem( ItemDataHandler.defShieldGuid, 
								  Singleton<NetDataManager>.Instance.CastleDefense.gainedDefShiled,
								  RewardItemType.NewRecord );
		}

		// 획득한 아이템도 마찬가지로 현재 방어전에서 적립한 주간아이템때문에 계산하여
		// 주간 누적 보상을 우선으로 주도록 표시
		List<cItemInfo>	allItems	= new List<cItemInfo>(Singleton<NetDataManager>.Instance.CastleDefense.gainedItemArray);
		List<cItemInfo> weekItems	= new List<cItemInfo>(Singleton<NetDataManager>.Instance.CastleDefense.gainedWeekAccumulateItemList);

		// Each weekly accumulated item cancels one matching entry from the run's items, so only
		// the rest are listed here. For example, run items [A, B, A] with weekly [A] leave [null,
		// B, A].
		for ( int idx = 0; idx < weekItems.Count; idx++ )
		{
			cItemInfo	weekItem = weekItems[idx];
			if ( null == weekItem )	continue;

			RemoveItem( allItems, weekItem.itemGuid );
		}

		itemListView.AddItem( allItems );
	}

	/// <summary>
	/// Nulls out, rather than removes, the first entry with the given guid and a positive count, so
	/// the list length and the other positions stay the same. With no match, the list is untouched.
	/// </summary>
	public	void	RemoveItem( List<cItemInfo> list, int itemID )
	{
		for ( int idx = 0; idx < list.Count; idx++ )
		{
			cItemInfo item = list[idx];
			if ( null == item )	continue;
			if( item.itemGuid != itemID ) continue;
			if( 0 >= item.itemCount ) continue;

			list[idx] = null;
			break;
		}
	}

	public	void	InitLeagueRanking()
	{
		UI_DefLeagueRankingBar	userListUI = Singleton<UIManager>.Instance.CreateUI<UI_DefLeagueRankingBar>("DefLeagueRankingBar", true, true);
		userListUI.Init();
	}

	/// <summary>
	/// By index, copies each weekly reward icon onto the parent sprite of the matching check
	/// sprite; data rows past the end of the check array are skipped.
	/// </summary>
	void updateWeeklyRewardItemBoxImageUpdate()
	{
		List<DefWeeklyTotalData>	weeklyRewardList = Singleton<GameDataManager>.Instance.DefWeeklyTotalDataHandler.GetDataList();
		for ( int	idx = 0; idx < weeklyRewardList.Count; idx++ )
		{
			if ( idx >= spriteWeeklyItemCheckArray.Length )	continue;

			UISprite	iconSprite = spriteWeeklyItemCheckArray[idx].transform.parent.GetComponent<UISprite>();
			if ( iconSprite == null )	continue;

			iconSprite.spriteName = weeklyRewardList[idx].icon;
		}
	}

	public void OnOk()
	{
		// Both result screens are destroyed, and the static lobby mode is set, before the lobby
		// scene load is requested.
		Singleton<UIManager>.Instance.DestroyUI( "CastleDefenseResult" );
		Singleton<UIManager>.Instance.DestroyUI( "CastleDefenseResultPreview" );

		GameModeLobby._InitLobbyMode = GameModeLobby.LobbyMode.CastleDefenseLobby;
		Singleton<SceneManager>.Instance.LoadSceneByName( Singleton<SceneManager>.Instance.settingVariable.lobbySceneName );
	}
	

	public void OnBeginItemNameTooltip(GameObject itemObject)
	{
		// Falls back to index 0 when the tapped object is not in spriteGainItemArray. The index is
		// used directly in gainedItemArray, so the two arrays must line up.
		int	findIndex = 0;
		for ( int idx = 0; idx < this.spriteGainItemArray.Length; idx++ )
		{
			if ( this.spriteGainItemArray[idx].gameObject.Equals( itemObject ) )
			{
				findIndex = idx;
				break;
			}
		}
		
		cItemInfo	itemInfo	= Singleton<NetDataManager>.Instance.CastleDefense.gainedItemArray[findIndex];
		ItemData	itemData	= Singleton<GameDataManager>.Instance.itemDataHandler.GetData(itemInfo.itemGuid);
		
		ShowTooltip( itemData.name, itemObject.transform, false );
	}
	
	public void OnEndITooltip()
	{
		tooltip.Hide();
	}
	
	
	#region OnNotify
	
	public	void	OnNotify_UpdateLeagueTime( long closeTime, long calculationTime )
	{
		clockLeagueClose.SetValue( closeTime );
	}
	
	
	public 	void	OnTooltip_WeeklyReward( UIDefWeeklyRewardSlot weeklyReward )
	{
		ShowTooltip( weeklyReward.weeklyData.desc, weeklyReward.transform, true );
	}
	
	private void ShowTooltip( string tooltipText, Transform itemObjectTransform, bool weeklyReward )
	{
		// Weekly reward slots and in-game reward items use separate tooltip offsets.
		if ( weeklyReward )
			tooltip.tooltipOffset = tooltipOffset_WeeklyReward;
		else
			tooltip.tooltipOffset = tooltipOffset_GameReward;
		
		
		tooltip.SetText( itemObjectTransform.gameObject, tooltipText );
	}
	
	
	public	void	OnNotify_GetWeeklyReward( DefWeeklyTotalData weeklyData )
	{
		// Does nothing if no RewardItemListView is registered, as before InitRewardItem runs.
		// Otherwise each reward guid is added with a count of 1.
		UI_RewardItemListView itemListView = Singleton<UIManager>.Instance.GetUI<UI_RewardItemListView>("RewardItemListView");
		if ( null == itemListView )	return;
		
		List<cItemInfo> itemInfoList = new List<cItemInfo>();
		for ( int idx = 0; idx < weeklyData.rewardArray.Length; idx ++ )
		{
			cItemInfo	itemInfo = new cItemInfo();
			itemInfo.itemGuid = weeklyData.rewardArray[idx];
			itemInfo.itemCount = 1;
			itemInfoList.Add( itemInfo );
		}
		
		itemListView.AddItem( itemInfoList );
	}
	
	public void OnNotify_Retry()
	{
		LeagueState leagueState = Singleton<CastleDefenseManager>.Instance.leagueState;
		// A Close or Calculation league state blocks a retry and shows an instant message instead.
		if ( leagueState == LeagueState.Close || leagueState == LeagueState.Calculation )
		{
			// 방어전 시작 준비중입니다.  몇 초만 기다려주세요.
			Singleton<UIManager>.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(185), 0 );
			
			return;
		}

		// With no swords left, opens the purchase dialog for the first DefenseSoldier store entry
		// instead of starting; otherwise the begin request goes to the manager.
		if ( Singleton<CastleDefenseManager>.Instance.GetSword() <= 0 )
		{
			// 한방 판매
			StoreData storeData = Singleton<GameDataManager>.Instance.storeDataHandler
										.FindFirstStoreDataByType( StoreItemType.DefenseSoldier );
			if ( storeData == null ) return;
			
			UI_CommonItemPurchase itemPurchaseUI = Singleton<UIManager>.Instance.CreateCommonItemPurchase();
			itemPurchaseUI.Initialize( storeData );
		}
		else
		{
			Singleton<CastleDefenseManager>.Instance.Send_CastleDefenseBegin();
		}

	}
	
	private	void	OnBuyDefShield()
	{
		StoreData	storeData = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType( StoreItemType.DefenseSoldier );
		if ( storeData == null )	return;
		
		// Only ruby payment is handled. With enough rubies a purchase request is sent; otherwise a
		// message box calls OnTapRuby on this object, which opens the ruby shop.
		if ( storeData.payment == PaymentType.Ruby )
		{
			if ( Singleton<PlayDataManager>.Instance.UserData.ruby >= storeData.price )
			{
				cCG_PURCHASE_STORE_ITEM_REQ	request = new cCG_PURCHASE_STORE_ITEM_REQ();
				request.storeGuid = storeData.id;
				
				Singleton<NetManager>.Instance.SendPacket( ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ,
						   								   ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES,
						   								   request,
						   								   true );
			}
			else
			{
				string strText = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(14);
				Singleton<UIManager>.Instance.MessageBox( strText, gameObject, "OnTapRuby", null, false );
			}
		}
	}

	void	OnTapRuby()
	{
		Singleton<UIManager>.Instance.CreateShop( EShopType.Ruby );
	}

	#endregion
	
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// Each singleton is touched only if it still exists at teardown.
		if ( Singleton<UIManager>.IsExistInstance() )
		{
			Singleton<UIManager>.Instance.DestroyUI("RewardItemListView");
			Singleton<UIManager>.Instance.DestroyUI("DefLeagueRankingBar");
		}
		
		if ( Singleton<CastleDefenseManager>.IsExistInstance() )
		{
			Singleton<CastleDefenseManager>.Instance.SubUpdateLeagueCloseTime( OnNotify_UpdateLeagueTime );
		}
	}

	public override bool AndroidBackButton()
	{
		// Returns to the lobby and reports the back press as handled.
		OnOk();
		return true;
	}
}
