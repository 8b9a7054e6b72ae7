/*
 * Applies a gacha purchase result to client state. On a flagged result code it only stops the
 * shop's gacha animation. Otherwise it copies currency, purchase counts, the free-ticket timer and
 * legion data, then merges gained items into the scenario inventory. It then hands the results to
 * the gacha manager, updates and appends units, refreshes UI and triggers event and mail fetches.
 * AppendUnit merges gained units into the castle defense unit array.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class cGC_GACHA_PURCHASE_RES_HANDLER : RecvPacketHandler
{
	public cGC_GACHA_PURCHASE_RES_HANDLER(){}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_GACHA_PURCHASE_RES;
	}

	public override void RecvPacket(string packetData)
	{
		// The shop UI is fetched before parsing so both the error and success paths can use it; it
		// is null when the shop is not open.
		var shopProductUI = Singleton<UIManager>.Instance.GetUI<UI_ShopGacha>("ShopGacha");
		var res = JsonFx.Json.JsonReader.Deserialize<cGC_GACHA_PURCHASE_RES>(packetData);

		if ( PacketErrorMsg.CheckResultCode(res.resultCode) )
		{
			if(null != shopProductUI)
			{
				shopProductUI.ForceStopGachaAnimaion();
			}
			return;
		}

		// 네트워크 데이터 갱신
		Singleton<PlayDataManager>.Instance.UserData.ruby = res.finalRuby;
		Singleton<PlayDataManager>.Instance.UserData.InvalidateRuby();

		Singleton<GachaManager>.Instance.purchaseMaxCount = res.purchaseMaxCount;
		Singleton<GachaManager>.Instance.purchaseCount_Normal = res.purchaseCount;
		Singleton<GachaManager>.Instance.purchaseCount_Premium = res.premiumPurchaseCount;
		Singleton<GachaManager>.Instance.gachaFreeTicket_Normal = res.finalGachaFreeTicket;
		Singleton<GachaManager>.Instance.SetRemainGachaFreeTicketTime( res.remainingTimeForNextGachaFreeTicketInSecs );

		Singleton<NetDataManager>.Instance.CastleDefense.legionGrade = res.legionGrade;
		Singleton<NetDataManager>.Instance.CastleDefense.SetLegionLevel(res.legionLevel, res.legionExp);

		// The used ticket item is applied only when its itemGuid is positive, and SetScenarioItem
		// receives the server's count for it.
		if ( res.usedTicketItem.itemGuid > 0 )
		{
			Singleton<PlayDataManager>.Instance.UserData.SetScenarioItem( res.usedTicketItem.itemGuid, res.usedTicketItem.itemCount );
		}

		if (null != shopProductUI)
		{
			shopProductUI.Refresh_GachaState();
			shopProductUI.Refresh_GachaPurchaseCount();
		}

		// 획득 아이템 적용
		if( !res.gainedItemList.IsNullOrEmpty() )
		{
			// The inventory array is copied into a list so new entries can be appended, then the
			// whole array is written back. Existing entries are shared objects, so their counts
			// change in place. Example: the inventory holds guid 7 with count 3, and the server
			// grants guid 7 with count 2 and guid 9 with count 1. The result has guid 7 at 5 and a
			// new guid 9 entry at 1. A guid repeated in the gained list finds the entry added
			// earlier and accumulates.
			List<cItemInfo> itemList = new List<cItemInfo>( Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList );

			for( int i = 0; i < res.gainedItemList.Length; i++ )
			{
				cItemInfo serverItem = res.gainedItemList[i];
				cItemInfo existItem = itemList.Find( x => ( x.itemGuid == serverItem.itemGuid ) );
				if( existItem != null )
				{
					existItem.itemCount += serverItem.itemCount;
				}
				else
				{
					existItem = new cItemInfo();

					existItem.itemGuid = serverItem.itemGuid;
					existItem.itemCount = serverItem.itemCount;
					itemList.Add( existItem );
				}
			}
			Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList = itemList.ToArray();
		}

		Singleton<GachaManager>.Instance.GachaPurchase_Result(res.gainedItemList, res.gainedUnitList);

		for (int i = 0; i < res.gainedUnitList.Length; i++)
		{
			Singleton<NetDataManager>.Instance.CastleDefense.UpdateUnitInfo(res.gainedUnitList[i]);
		}

		UI_GlobalMenu globalMenu = Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>("GlobalMenu");
		if( null != globalMenu && null != globalMenu.gachaSimpleViewer )
		{
			globalMenu.gachaSimpleViewer.UpdateContent();
		}

		AppendUnit(res.gainedUnitList);

		Singleton<BenzeneManager>.Instance.GetEvent();
		Singleton<BenzeneManager>.Instance.GetClientGroupEvent(0, 0, 0);
		Singleton<BenzeneManager>.Instance.BenzeneGetMailLists();
		Singleton<GachaManager>.Instance.AdjustEvent();
	}

	/// <summary>
	/// Owned units are updated from the gained data. Others have their category enabled, are
	/// registered and are appended after the existing unitArray. Example: with 10 owned units and 2
	/// new ones, a 12-slot array is built with the new units at indexes 10 and 11. Equipped units
	/// are recomputed only when something was appended.
	/// </summary>
	public static void AppendUnit(cCastleDefenseUnit[] gainList)
	{
		List<cCastleDefenseUnit> newUnitList = new List<cCastleDefenseUnit>();
		// 현재 가지고 있는지 확인
		for (int i = 0; i < gainList.Length; i++)
		{
			cCastleDefenseUnit unitDataExists = Singleton<NetDataManager>.Instance.CastleDefense.GetCastleDefenseUnit(gainList[i].unitNo);
			if (null != unitDataExists)
			{
				// 이미 가지고 있다면
				CastleDefenseInfo.UpdateUnitInfo(unitDataExists, gainList[i]);
			}
			else
			{
				Singleton<CastleDefenseManager>.Instance.SetUnitCategory((eCastleDefenseUnitType)gainList[i].unitType, true, true);
				Singleton<CastleDefenseManager>.Instance.RegisterUnit(gainList[i].unitNo);
				newUnitList.Add(gainList[i]);
			}
		}

		// 가지지 못한 유닛 추가
		if (newUnitList.Count > 0)
		{
			int lastArrayCount = Singleton<NetDataManager>.Instance.CastleDefense.unitArray.Length;
			cCastleDefenseUnit[] appendArray = new cCastleDefenseUnit[lastArrayCount + newUnitList.Count];
			for (int i = 0; i < lastArrayCount; i++)
			{
				appendArray[i] = Singleton<NetDataManager>.Instance.CastleDefense.unitArray[i];
			}
			for (int i = 0; i < newUnitList.Count; i++)
			{
				appendArray[i + lastArrayCount] = newUnitList[i];
			}
			Singleton<NetDataManager>.Instance.CastleDefense.unitArray = appendArray;

			// 현재 장착되어있는 장착 정보들 갱신
			Singleton<NetDataManager>.Instance.CastleDefense.UpdateEquippedUnitsByUnitArray();
		}
	}
}
