/*
 * Boss result screen. Awake plays the clear BGM and then fills, for the requested boss mode, the
 * victory or defeat title, the clear time, the rank percent and change arrow, the player's marker
 * on the reward scale and the grade reward rows. It then plays its show tweens. OK either starts
 * another attack when a ticket remains or offers to buy one through a message box whose confirm
 * callback is buyBossTicket; cancel returns to the boss lobby.
 */
using UnityEngine;

public class UI_BossResult : UIBase
{
	const int RankUpTextId = 31000;
	const int RankDownTextId = 31001;

	public UILabel labelClearTime;
	public UILabel labelRank;
	public UILabel labelRankChanged;
	public UILabel labelBossTicket;
	public UILabel lbMyPosition;

	public UI_BossReward[] uiBossRewards;
	public TweensPlayer tweensPlayer;

	public UISprite	sprVictoryTitle;
	public UISprite	sprDefeatTitle;

	/// <summary>
	/// SetGainedItem applies this delay before reward items start appearing, and this vertical
	/// offset, to the shared reward list view.
	/// </summary>
	public float itemListDelay = 3.0f;
	public float ItemListOffsetY = -52f;

	public override void Awake()
	{
		base.Awake();

		Singleton<SoundManager>.Instance.PlayBGM("BGM_StageEnd_Clear");

		RefreshBossResult(Singleton<NetDataManager>.Instance.Boss.reqBossType);

		tweensPlayer.PlayTween_ChildrenByAction(UITweener.ActionType.Show, false);
	}

	void OnEnable()
	{
	}

	public void RefreshBossResult(eBossModeType bossModeType)
	{
		UpdateResultTitle();
		UpdateRewardText(bossModeType);
		UpdateRewardMyPosition(bossModeType);
		UpdateRewardGrade(bossModeType);
	}

	public void SetGainedItem(int itemId, int count)
	{
		UI_RewardItemListView rewardItemListView = Singleton<UIManager>.Instance.GetOrCreateUI<UI_RewardItemListView>(eUIName.RewardItemListView.ToString(), true);
		if(null == rewardItemListView) return;

		rewardItemListView.itemCreateStartDelay = itemListDelay;
		rewardItemListView.transform.SetLocalY(ItemListOffsetY);
		rewardItemListView.AddItem(itemId, count, RewardItemType.None);
	}

	public void UpdateResultTitle()
	{
		// A zero clear time marks a defeat; any nonzero time counts as a victory.
		if(0 == Singleton<NetDataManager>.Instance.Boss.clearTimeInMillisecs)
		{
			sprVictoryTitle.gameObject.SetActive(false);
			sprDefeatTitle.gameObject.SetActive(true);
		}
		else
		{
			sprVictoryTitle.gameObject.SetActive(true);
			sprDefeatTitle.gameObject.SetActive(false);
		}
	}

	public void UpdateRewardGrade(eBossModeType bossModeType)
	{
		cBossRewardGroupInfo[] rewardGroupList = null;
		int combatGrade = 0;
		if(bossModeType == eBossModeType.BossModeType_Original)
		{
			rewardGroupList = Singleton<NetDataManager>.Instance.Boss.originalRewardGroupList;
			combatGrade = Singleton<NetDataManager>.Instance.Boss.originalBossLeagueGradeGuid;
		}
		else if(bossModeType == eBossModeType.BossModeType_Scenario)
		{
			rewardGroupList = Singleton<NetDataManager>.Instance.Boss.scenarioRewardGroupList;
			combatGrade = Singleton<NetDataManager>.Instance.Boss.scenarioBossLeagueGradeGuid;
		}

		// When this mode has no league grade, the castle-defense legion grade is used.
		if(combatGrade == 0)
		{
			combatGrade = Singleton<NetDataManager>.Instance.CastleDefense.legionGrade;
		}

		if(rewardGroupList != null)
		{
			BossAttackRankingRewardData rankingRewardData = Singleton<GameDataManager>.Instance.BossAttackRankingRewardDataHandler.GetData(combatGrade);
			if(rankingRewardData != null)
			{
				// Expects three reward slots and at least two reward groups; r1 to r3 map to slots
				// 0 to 2 in order.
				uiBossRewards[0].lbRewardCount.text = rankingRewardData.r1.ToString();
				uiBossRewards[1].lbRewardCount.text = rankingRewardData.r2.ToString();
				uiBossRewards[2].lbRewardCount.text = rankingRewardData.r3.ToString();

				// Clear times are milliseconds counted from DateTime's zero point, so "mm:ss.fff"
				// shows minutes, seconds and milliseconds; for example, 83456 ms shows 01:23.456,
				// and any hour part is not shown.
				System.DateTime time1 = new System.DateTime(rewardGroupList[0].clearTimeInMillisecs * System.TimeSpan.TicksPerMillisecond);
				System.DateTime time2 = new System.DateTime(rewardGroupList[1].clearTimeInMillisecs * System.TimeSpan.TicksPerMillisecond);

				bool enableLeagueLimit = false;
				if(0 == rewardGroupList[0].clearTimeInMillisecs) // 보상시간이 99:99:999 로 출력되게 
				{
					// '9' is not a DateTime format specifier, so this copies the format string as
					// is, whatever time1 holds.
					uiBossRewards[0].lbRankingTime.text = time1.ToString("99:99.999");
					enableLeagueLimit = true;
				}
				else
				{
					uiBossRewards[0].lbRankingTime.text = time1.ToString("mm:ss.fff");
				}
				if(0 == rewardGroupList[1].clearTimeInMillisecs) // 보상시간이 99:99:999 로 출력되게 
				{
					uiBossRewards[1].lbRankingTime.text = time2.ToString("99:99.999");
				}
				else
				{
					uiBossRewards[1].lbRankingTime.text = time2.ToString("mm:ss.fff");
				}

				// 99:99:999 인 경우, 뒷 슬롯에 리그 보상 시간이 출력되지 않도록 함
				if( enableLeagueLimit )
				{
					uiBossRewards[1].lbRankingTime.enabled = false;
				}
				else
				{
					uiBossRewards[1].lbRankingTime.enabled = true;
				}
			}
		}

	}

	public void UpdateRewardText(eBossModeType bossModeType)
	{
		// The sign of rankChanged picks the arrow: positive shows ▲ and negative shows ▼.
		int rankChanged = Singleton<NetDataManager>.Instance.Boss.rankChanged;
		// 현재 점수 , 순위 갱신 
		System.DateTime time = new System.DateTime(Singleton<NetDataManager>.Instance.Boss.clearTimeInMillisecs * System.TimeSpan.TicksPerMillisecond);
		labelClearTime.text = time.ToString("mm:ss.fff");
		labelRank.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(10041), Singleton<BossManager>.Instance.GetRankPercent(bossModeType));

		labelRankChanged.text = rankChanged > 0 ? "▲" : "▼";
		// Zero change, or a defeat with a positive change, shows '-'; for example, rankChanged 3
		// with clear time 0 gives '-'.
		if(0 == rankChanged || (0 == Singleton<NetDataManager>.Instance.Boss.clearTimeInMillisecs && 0 < rankChanged))
		{
			labelRankChanged.text = "-";
		}

		labelBossTicket.text = "1";
	}

	public void UpdateRewardMyPosition(eBossModeType bossModeType)
	{
		int combatGradeGuid = 0;
		if(bossModeType == eBossModeType.BossModeType_Original)
		{
			combatGradeGuid = Singleton<NetDataManager>.Instance.Boss.originalBossLeagueGradeGuid;
		}
		else if(bossModeType == eBossModeType.BossModeType_Scenario)
		{
			combatGradeGuid = Singleton<NetDataManager>.Instance.Boss.scenarioBossLeagueGradeGuid;
		}

		// The reward grade, computed from the league grade and rank percent, indexes
		// uiBossRewards. Out-of-range values, such as -1 or 3 with three slots, leave the marker's
		// active state and position as they were.
		int rewardGrade = (int) Singleton<BossManager>.Instance.GetRewardGradeByPercent(combatGradeGuid, Singleton<BossManager>.Instance.GetRankPercent(bossModeType));

		if(!Singleton<BossManager>.Instance.IsApplyUser(bossModeType))
		{
			lbMyPosition.gameObject.SetActive(false);
		}
		else if(uiBossRewards.Length > rewardGrade && rewardGrade >= 0)
		{
			lbMyPosition.gameObject.SetActive(true);
			System.DateTime time = System.DateTime.Now;
				
			if(bossModeType == eBossModeType.BossModeType_Original)
			{
				time = new System.DateTime(Singleton<NetDataManager>.Instance.Boss.originalBossBestClearTime * System.TimeSpan.TicksPerMillisecond); 
			}
			else if(bossModeType == eBossModeType.BossModeType_Scenario)
			{
				time = new System.DateTime(Singleton<NetDataManager>.Instance.Boss.scenarioBossBestClearTime * System.TimeSpan.TicksPerMillisecond); 
			}
	
			// Moves the marker to the matching reward slot's center and labels it with the rank
			// percent.
			lbMyPosition.gameObject.transform.localPosition = uiBossRewards[rewardGrade].myPosCenterPos;
			lbMyPosition.text = Singleton<BossManager>.Instance.GetRankPercent(bossModeType).ToString() + "%";
		}
	}

	public void OnClickOk()
	{
		// With no tickets left, a purchase prompt is built: text 449 shows the wait until the next
		// opening and text 448 shows the ticket price.
		if(Singleton<BossManager>.Instance.GetBossTicket() <= 0)
		{
			float time = Singleton<BossManager>.Instance.GetRemainBossNextOpenTime();
			// Remaining seconds become ticks at 10,000,000 per second so that Hour, Minute and
			// Second can split them; for example, 3725.5 s shows 1, 2, 5, and any whole days are
			// not shown.
			System.DateTime time2 = new System.DateTime((long)(time * 10000000));
			string text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(449);
			text = string.Format(text, time2.Hour, time2.Minute, time2.Second);
			StoreData bossTicketData = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.BossTicket);

			// Without a ticket store entry, no prompt is shown at all.
			if(bossTicketData == null) return;
			string text2 = Singleton<GameDataManager>.Instance.textDataHandler.GetText(448, new object[]
				{
				bossTicketData.price
			});
			string commMessage = string.Format("{0}\n\n{1}", text2, text);
			// The confirm callback is named by the string "buyBossTicket" for this gameObject, so
			// that string must keep matching the method's name.
			Singleton<UIManager>.Instance.MessageBox(commMessage, base.gameObject, "buyBossTicket", string.Empty, false);
		}
		else
		{
			requestBossAttack(Singleton<NetDataManager>.Instance.Boss.reqBossType);
		}
	}

	void buyBossTicket()
	{
		StoreData storeData = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.BossTicket);
		
		if(storeData == null)	
		{
			return;
		}
		
		// Only ruby-priced tickets are handled; any other payment type does nothing here.
		if( storeData.payment == PaymentType.Ruby)
		{
			// With enough rubies the purchase request goes to the server; otherwise a prompt
			// offers the ruby shop through OnMsgBoxGotoRubyShop.
			if(Singleton<PlayDataManager>.Instance.UserData.ruby >= storeData.price)
			{
				cCG_PURCHASE_STORE_ITEM_REQ sendData = new cCG_PURCHASE_STORE_ITEM_REQ();
				sendData.storeGuid = storeData.id;
				Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ, ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES, sendData, true );
			}
			else
			{
				//보유루비량 부족
				//msg  : 보유가능 루비량이 부족합니다. 구매하시겠습니까?
				string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(14);
				Singleton<UIManager>.Instance.MessageBox(message, gameObject, "OnMsgBoxGotoRubyShop", "OnMsgBoxCancel");
			}
		}
	}

	void cancleBossTicket()
	{
	}

	void requestBossAttack(eBossModeType bossModeType)
	{
		cCG_BOSS_BEGIN_ATTACK_REQ sendData = new cCG_BOSS_BEGIN_ATTACK_REQ();
		// The mode is stored before sending because the result screen and scoremeter read
		// reqBossType in Awake.
		Singleton<NetDataManager>.Instance.Boss.reqBossType = bossModeType;
		sendData.bossModeType = (int)bossModeType;
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_BOSS_BEGIN_ATTACK_REQ, ePacketOpcode.GC_BOSS_BEGIN_ATTACK_RES, sendData, true);
	}

	void OnMsgBoxGotoRubyShop()
	{
		Singleton<UIManager>.Instance.CreateShop(EShopType.Ruby);
	}
	
	void OnMsgBoxCancel()
	{
		
	}

	public void OnClickCancel()
	{
		// The lobby mode to open is set before the lobby scene loads, and this window is then
		// closed.
		GameModeLobby._InitLobbyMode = GameModeLobby.LobbyMode.BossLobby;
		Singleton<SceneManager>.Instance.LoadSceneByName(Singleton<SceneManager>.Instance.settingVariable.lobbySceneName);
		Singleton<UIManager>.Instance.DestroyUI(eUIName.BossResult.ToString());
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Destroys the reward item list view that SetGainedItem may have created so it does not
		// outlive this screen; this is skipped when UIManager no longer exists.
		if(Singleton<UIManager>.IsExistInstance())
		{
			Singleton<UIManager>.Instance.DestroyUI(eUIName.RewardItemListView.ToString());
		}
	}
}
