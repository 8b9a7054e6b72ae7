/*
 * Applies a store purchase reply. On failure it passes the code to processErrorCode. On success it
 * copies the server's final ruby, scenario inventory, boss tickets, castle swords and scrolls into
 * local state, refreshes item UIs for the bought store entry and shows a PacketWaiting UI. It then
 * asks BenzeneManager for fresh events and subscribes OnEventChanged. On the next event data
 * change, OnEventChanged removes the waiting UI, refreshes open shop UIs and unsubscribes itself.
 */
using System;

public class cGC_PURCHASE_STORE_ITEM_RES_HANDLER : RecvPacketHandler
{
	public cGC_PURCHASE_STORE_ITEM_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_PURCHASE_STORE_ITEM_RES cGC_PURCHASE_STORE_ITEM_RES = JsonFx.Json.JsonReader.Deserialize<cGC_PURCHASE_STORE_ITEM_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(cGC_PURCHASE_STORE_ITEM_RES.resultCode))
		{
			// The cast lets processErrorCode switch on eResultCode; codes that the switch does not
			// list change nothing.
			this.processErrorCode((eResultCode)cGC_PURCHASE_STORE_ITEM_RES.resultCode);
			return;
		}
		Singleton<PlayDataManager>.Instance.UserData.ruby = cGC_PURCHASE_STORE_ITEM_RES.finalRuby;
		Singleton<PlayDataManager>.Instance.UserData.SetScenarioInventory(cGC_PURCHASE_STORE_ITEM_RES.finalScenarioInventoryInfo);
		// Boss tickets and swords are written both to NetDataManager and through BossManager and
		// CastleDefenseManager below, so both copies hold the server's values.
		Singleton<NetDataManager>.Instance.Boss.bossTicket = cGC_PURCHASE_STORE_ITEM_RES.finalBossTicket;
		Singleton<NetDataManager>.Instance.CastleDefense.finalCastleSoldier = cGC_PURCHASE_STORE_ITEM_RES.finalDefSword;
		Singleton<NetDataManager>.Instance.CastleDefense.remainingTimeForNextCastleSoldierInSecs = cGC_PURCHASE_STORE_ITEM_RES.remainingTimeForNextDefSwordInSecs;
		Singleton<CastleDefenseManager>.Instance.SetSwordData(cGC_PURCHASE_STORE_ITEM_RES.remainingTimeForNextDefSwordInSecs, cGC_PURCHASE_STORE_ITEM_RES.finalDefSword);
		Singleton<BossManager>.Instance.SetBossTicket(cGC_PURCHASE_STORE_ITEM_RES.finalBossTicket);
		Singleton<ScrollManager>.Instance.ResetConstractPoint(cGC_PURCHASE_STORE_ITEM_RES.finalScroll, (long)cGC_PURCHASE_STORE_ITEM_RES.remainingTimeForNextScrollInSecs);
		// Invalidate and UpdateVipFinalData run only after all final values are stored.
		Singleton<PlayDataManager>.Instance.UserData.Invalidate();
		Singleton<PlayDataManager>.Instance.UpdateVipFinalData();
		// An unknown purchasedStoreGuid gives null, which skips the receive-item popup, the slot
		// refreshes and the tracking event while the rest of the handler still runs.
		StoreData storeData = Singleton<GameDataManager>.Instance.storeDataHandler.GetStoreData(cGC_PURCHASE_STORE_ITEM_RES.purchasedStoreGuid);
		if (storeData != null)
		{
			UI_CommonReceiveItem uI_CommonReceiveItem = Singleton<UIManager>.Instance.CreateCommonReceiveItem();
			if (uI_CommonReceiveItem != null)
			{
				uI_CommonReceiveItem.Init(storeData);
			}
			UI_StageEnter uI_StageEnter = Singleton<UIManager>.Instance.GetUI<UI_StageEnter>("StageEnter");
			if (uI_StageEnter != null)
			{
				uI_StageEnter.ResetItemSlot();
			}
			UI_ShopScenarioItem uI_ShopScenarioItem = Singleton<UIManager>.Instance.GetUI<UI_ShopScenarioItem>("ShopScenarioItem");
			if (uI_ShopScenarioItem != null)
			{
				uI_ShopScenarioItem.resetItemCount();
			}
			if (storeData.type == StoreItemType.SupportItemSlot)
			{
				// Sets the count to 1 rather than adding to it, and plays the unlock animation
				// only when StageEnter is open.
				Singleton<PlayDataManager>.Instance.UserData.extendItemSlotCount = 1;
				if (uI_StageEnter != null)
				{
					uI_StageEnter.PlayUnLockAnimation(true);
				}
			}
			string storeTokenByStoreId = BzAdjustEventToken.GetStoreTokenByStoreId(storeData.id);
			// Only store ids that map to a non-empty token send a tracking event.
			if (!string.IsNullOrEmpty(storeTokenByStoreId))
			{
				Benzene.Instance.AdjustEvent(storeTokenByStoreId);
			}
		}
		UI_PacketWaiting uI_PacketWaiting = Singleton<UIManager>.Instance.GetUI<UI_PacketWaiting>("PacketWaiting");
		// The waiting UI is created only if none is open, so a later reply reuses the one already
		// shown.
		if (uI_PacketWaiting == null)
		{
			uI_PacketWaiting = Singleton<UIManager>.Instance.CreateUI<UI_PacketWaiting>("PacketWaiting", true, true, null, true);
		}
		Singleton<BenzeneManager>.Instance.GetEvent();
		Singleton<BenzeneManager>.Instance.GetClientGroupEvent(0, 0, 0);
		Singleton<BenzeneManager>.Instance.BenzeneGetMailLists();
		// Removing before adding leaves at most one subscription for this handler instance, so
		// repeated replies never stack OnEventChanged calls.
		Singleton<NetDataManager>.Instance.ClientEvent.OnChagedEventDataListener -= new Action(this.OnEventChanged);
		Singleton<NetDataManager>.Instance.ClientEvent.OnChagedEventDataListener += new Action(this.OnEventChanged);
		UI_ItemActive uI_ItemActive = Singleton<UIManager>.Instance.GetUI<UI_ItemActive>();
		if (uI_ItemActive != null)
		{
			uI_ItemActive.MakeScenarioItemActiveInfo();
		}
	}

	/// <summary>
	/// One-shot callback: it closes the waiting UI and refreshes the shop views, then unsubscribes
	/// so later event changes do not call it.
	/// </summary>
	private void OnEventChanged()
	{
		Singleton<UIManager>.Instance.DestroyUI("PacketWaiting");
		this.UpdateUI();
		Singleton<NetDataManager>.Instance.ClientEvent.OnChagedEventDataListener -= new Action(this.OnEventChanged);
	}

	private void UpdateUI()
	{
		if (Singleton<UIManager>.Instance.GetUI<UI_Shop>())
		{
			Singleton<UIManager>.Instance.GetUI<UI_Shop>().Refresh();
		}
		if (Singleton<UIManager>.Instance.GetUI<UI_ShopRuby>())
		{
			Singleton<UIManager>.Instance.GetUI<UI_ShopRuby>().Refresh();
		}
		if (Singleton<UIManager>.Instance.GetUI<UI_ShopHeroBox>())
		{
			Singleton<UIManager>.Instance.GetUI<UI_ShopHeroBox>().Refresh();
		}
		Singleton<NetDataManager>.Instance.CastleDefense.UpdateItemTotalCount();
	}

	/// <summary>
	/// Handles only two codes. A sword cap sets the swords to MaxDefSword with a zero timer, and a
	/// boss ticket cap sets bossTicket to MaxBossTicket.
	/// </summary>
	private void processErrorCode(eResultCode errorCode)
	{
		switch (errorCode)
		{
		case eResultCode.ITEM_CASTLE_DEFENSE_SWORD_MAX:
			Singleton<CastleDefenseManager>.Instance.SetSwordData(0, (int)Singleton<GameDataManager>.Instance.GameConstant.constantData.Currency.MaxDefSword);
			break;
		case eResultCode.ITEM_BOSS_TICKET_MAX:
			Singleton<NetDataManager>.Instance.Boss.bossTicket = Singleton<GameDataManager>.Instance.GameConstant.constantData.Currency.MaxBossTicket;
			break;
		}
	}
}
