/*
 * Applies the gacha list reply to GachaManager and user data. On failure it only stops the reset
 * animation of an open ShopGacha UI. On success it sets ruby, any used ticket's count, the
 * purchase counters, free tickets, both countdowns and the normal and premium lists. It then
 * updates the global menu's gacha viewer and asks BenzeneManager for events, group events and mail
 * lists.
 */
using JsonFx.Json;

public class cGC_GACHA_LIST_RES_HANDLER : RecvPacketHandler
{
	public cGC_GACHA_LIST_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_GACHA_LIST_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_GACHA_LIST_RES cGC_GACHA_LIST_RES = JsonReader.Deserialize<cGC_GACHA_LIST_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(cGC_GACHA_LIST_RES.resultCode))
		{
			UI_ShopGacha uI_ShopGacha = Singleton<UIManager>.Instance.GetUI<UI_ShopGacha>("ShopGacha");
			if (null != uI_ShopGacha)
			{
				uI_ShopGacha.ForceStopResetAnimaion();
			}
			return;
		}
		Singleton<PlayDataManager>.Instance.UserData.ruby = cGC_GACHA_LIST_RES.finalRuby;
		Singleton<PlayDataManager>.Instance.UserData.InvalidateRuby();
		// Only a positive itemGuid updates the scenario item count; zero or below leaves the
		// inventory alone.
		if (cGC_GACHA_LIST_RES.usedTicketItem.itemGuid > 0)
		{
			Singleton<PlayDataManager>.Instance.UserData.SetScenarioItem(cGC_GACHA_LIST_RES.usedTicketItem.itemGuid, cGC_GACHA_LIST_RES.usedTicketItem.itemCount);
		}
		Singleton<GachaManager>.Instance.purchaseMaxCount = cGC_GACHA_LIST_RES.purchaseMaxCount;
		Singleton<GachaManager>.Instance.purchaseCount_Normal = cGC_GACHA_LIST_RES.purchaseCount;
		Singleton<GachaManager>.Instance.purchaseCount_Premium = cGC_GACHA_LIST_RES.premiumPurchaseCount;
		Singleton<GachaManager>.Instance.gachaFreeTicket_Normal = cGC_GACHA_LIST_RES.finalGachaFreeTicket;
		Singleton<GachaManager>.Instance.SetRemainGachaResetTime(cGC_GACHA_LIST_RES.remainingTimeForNextGachaInSecs);
		Singleton<GachaManager>.Instance.SetRemainGachaFreeTicketTime(cGC_GACHA_LIST_RES.remainingTimeForNextGachaFreeTicketInSecs);
		Singleton<GachaManager>.Instance.SetList(cGC_GACHA_LIST_RES.normalList, cGC_GACHA_LIST_RES.premiumList);
		UI_GlobalMenu uI_GlobalMenu = Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>("GlobalMenu");
		// The viewer field is checked as well as the menu, because the menu can exist without one,
		// and UpdateContent runs only after every GachaManager value above is set.
		if (null != uI_GlobalMenu && uI_GlobalMenu.gachaSimpleViewer)
		{
			uI_GlobalMenu.gachaSimpleViewer.UpdateContent();
		}
		Singleton<BenzeneManager>.Instance.GetEvent();
		Singleton<BenzeneManager>.Instance.GetClientGroupEvent(0, 0, 0);
		Singleton<BenzeneManager>.Instance.BenzeneGetMailLists();
	}
}
