using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gacha state from the server: the normal and premium lists, the free ticket count, purchase counts
/// and the two countdowns (next free ticket use, next list reset). Sends the list and purchase
/// requests and hands the drawn entry to the shop screen.
/// </summary>
public class GachaManager : Singleton<GachaManager>
{
	/// <summary>
	/// Ticket items (first item of each ticket type in the item table); 0 when the table has none.
	/// </summary>
	public static int ticketGuid_Normal { get { return FindTicketGuid(ItemType.NormalTicket); } }
	public static int ticketGuid_Premium { get { return FindTicketGuid(ItemType.RareTicket); } }
	public static int ticketGuid_Reset { get { return FindTicketGuid(ItemType.InitializeTicket); } }

	/// <summary>
	/// Ruby price of a draw or reset: the store price of the matching ticket.
	/// </summary>
	public static int rubyCost_Normal { get { return FindRubyCost(StoreItemType.NormalTicket); } }
	public static int rubyCost_Premium { get { return FindRubyCost(StoreItemType.RareTicket); } }
	public static int rubyCost_Reset { get { return FindRubyCost(StoreItemType.InitializeTicket); } }

	public List<GachaInfo> gachaInfo_NormalList = new List<GachaInfo>();
	public List<GachaInfo> gachaInfo_PremiumList = new List<GachaInfo>();

	public int gachaFreeTicket_Normal = 0;
	public int purchaseCount_Normal = 0;
	public int purchaseCount_Premium = 0;
	public int purchaseMaxCount = 0;

	public int purchaseTotalCount { get { return purchaseCount_Normal + purchaseCount_Premium; } }
	public bool IsPurchaseMaxCount { get { return purchaseMaxCount > 0 && purchaseTotalCount >= purchaseMaxCount; } }
	/// <summary>
	/// The next draw is the last one before the lists are reset.
	/// </summary>
	public bool IsPurchaseMaxCountWarring { get { return purchaseMaxCount > 0 && purchaseTotalCount + 1 == purchaseMaxCount; } }

	/// <summary>
	/// Whole seconds left, never below 0; the events fire when the value changes.
	/// </summary>
	public long remainTime_Reset { get; private set; }
	public long remainTime_FreeTicket { get; private set; }
	public Action<long> OnChangeRemainTime_Reset;
	public Action<long> OnChangeRemainTime_FreeTicket;

	private float _expireResetTime = 0f;
	private float _expireFreeTicketTime = 0f;
	private eGachaType _lastPurchaseType = eGachaType.GachaType_Normal;

	public void Init()
	{
		gachaInfo_NormalList = new List<GachaInfo>();
		gachaInfo_PremiumList = new List<GachaInfo>();
		gachaFreeTicket_Normal = 0;
		purchaseCount_Normal = 0;
		purchaseCount_Premium = 0;
		purchaseMaxCount = 0;
		SetRemainGachaResetTime(0);
		SetRemainGachaFreeTicketTime(0);
	}

	void Update()
	{
		UpdateRemainTime();
	}

	public void SetRemainGachaResetTime(int remainSecs)
	{
		_expireResetTime = remainSecs + Time.realtimeSinceStartup;
		UpdateRemainTime();
	}

	public void SetRemainGachaFreeTicketTime(int remainSecs)
	{
		_expireFreeTicketTime = remainSecs + Time.realtimeSinceStartup;
		UpdateRemainTime();
	}

	void UpdateRemainTime()
	{
		long reset = (long)Math.Ceiling(Math.Max(0f, _expireResetTime - Time.realtimeSinceStartup));
		if (reset != remainTime_Reset)
		{
			remainTime_Reset = reset;
			if (null != OnChangeRemainTime_Reset) OnChangeRemainTime_Reset(reset);
		}

		long freeTicket = (long)Math.Ceiling(Math.Max(0f, _expireFreeTicketTime - Time.realtimeSinceStartup));
		if (freeTicket != remainTime_FreeTicket)
		{
			remainTime_FreeTicket = freeTicket;
			if (null != OnChangeRemainTime_FreeTicket) OnChangeRemainTime_FreeTicket(freeTicket);
		}
	}

	public bool IsEmptyList()
	{
		return gachaInfo_NormalList.Count == 0 && gachaInfo_PremiumList.Count == 0;
	}

	/// <summary>
	/// Replaces both lists and refreshes the shop screen if it is open.
	/// </summary>
	public void SetList(cGachaItemInfo[] normalList, cGachaItemInfo[] premiumList)
	{
		gachaInfo_NormalList = MakeList(normalList);
		gachaInfo_PremiumList = MakeList(premiumList);

		UI_ShopGacha shop = Singleton<UIManager>.Instance.GetUI<UI_ShopGacha>("ShopGacha");
		if (null != shop)
		{
			shop.Refresh_GachaList();
			shop.Refresh_GachaState();
			shop.Refresh_GachaPurchaseCount();
		}
	}

	static List<GachaInfo> MakeList(cGachaItemInfo[] packetList)
	{
		List<GachaInfo> list = new List<GachaInfo>();
		if (null == packetList) return list;

		for (int i = 0; i < packetList.Length; i++)
		{
			if (null == packetList[i]) continue;
			list.Add(new GachaInfo(list.Count, packetList[i]));
		}
		return list;
	}

	/// <summary>
	/// Reset is free once the reset time has run out or every draw is used; otherwise it takes a
	/// reset ticket if one is held, else ruby.
	/// </summary>
	public GachaCostType CalcGachaState_Reset()
	{
		if (remainTime_Reset <= 0 || IsPurchaseMaxCount)
			return GachaCostType.Free;

		if (Singleton<PlayDataManager>.Instance.UserData.GetScenarioItemCount(ticketGuid_Reset) > 0)
			return GachaCostType.Ticket;

		return GachaCostType.Ruby;
	}

	/// <summary>
	/// A normal draw is free while a free ticket is held and its use interval has passed; otherwise
	/// a draw takes a ticket of its type if one is held, else ruby.
	/// </summary>
	public GachaCostType CalcGachaState_Ticket(eGachaType gachaType)
	{
		if (gachaType == eGachaType.GachaType_Normal && gachaFreeTicket_Normal > 0 && remainTime_FreeTicket <= 0)
			return GachaCostType.Free;

		int ticketGuid = gachaType == eGachaType.GachaType_Special ? ticketGuid_Premium : ticketGuid_Normal;
		if (Singleton<PlayDataManager>.Instance.UserData.GetScenarioItemCount(ticketGuid) > 0)
			return GachaCostType.Ticket;

		return GachaCostType.Ruby;
	}

	/// <summary>
	/// Free refresh of the lists (at lobby entry and when the reset time has run out).
	/// </summary>
	public bool Send_GachaRefresh()
	{
		cCG_GACHA_LIST_REQ req = new cCG_GACHA_LIST_REQ();
		req.bUseRuby = false;
		req.gachaType = 0;
		req.ticketItemNo = 0;
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_GACHA_LIST_REQ, ePacketOpcode.GC_GACHA_LIST_RES, req, false);
		return true;
	}

	/// <summary>
	/// Reset of both lists paid as CalcGachaState_Reset says; false (and a message) when the ruby
	/// is short.
	/// </summary>
	public bool Send_GachaList()
	{
		cCG_GACHA_LIST_REQ req = new cCG_GACHA_LIST_REQ();
		req.gachaType = 0;

		switch (CalcGachaState_Reset())
		{
			case GachaCostType.Ticket:
				req.ticketItemNo = ticketGuid_Reset;
				break;
			case GachaCostType.Ruby:
				if (!HasRuby(rubyCost_Reset)) return false;
				req.bUseRuby = true;
				break;
		}

		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_GACHA_LIST_REQ, ePacketOpcode.GC_GACHA_LIST_RES, req, false);
		return true;
	}

	/// <summary>
	/// One draw from the list of the type, paid as CalcGachaState_Ticket says; false when there is
	/// nothing to draw, the purchase limit is reached or the ruby is short.
	/// </summary>
	public bool Send_GachaPurchase(eGachaType gachaType)
	{
		List<GachaInfo> list = gachaType == eGachaType.GachaType_Special ? gachaInfo_PremiumList : gachaInfo_NormalList;
		if (list.Count == 0)
			return false;

		if (IsPurchaseMaxCount)
		{
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1616), false);
			return false;
		}

		cCG_GACHA_PURCHASE_REQ req = new cCG_GACHA_PURCHASE_REQ();
		req.gachaType = (int)gachaType;

		switch (CalcGachaState_Ticket(gachaType))
		{
			case GachaCostType.Ticket:
				req.ticketItemNo = gachaType == eGachaType.GachaType_Special ? ticketGuid_Premium : ticketGuid_Normal;
				break;
			case GachaCostType.Ruby:
				if (!HasRuby(gachaType == eGachaType.GachaType_Special ? rubyCost_Premium : rubyCost_Normal)) return false;
				req.bUseRuby = true;
				break;
		}

		_lastPurchaseType = gachaType;
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_GACHA_PURCHASE_REQ, ePacketOpcode.GC_GACHA_PURCHASE_RES, req, false);
		return true;
	}

	bool HasRuby(int cost)
	{
		if (Singleton<PlayDataManager>.Instance.UserData.ruby >= cost)
			return true;

		Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1612), false);
		return false;
	}

	/// <summary>
	/// Finds the drawn entry in the list of the last purchase (by the gained unit, else by the gained
	/// item) and gives it to the shop screen; null there when nothing matches.
	/// </summary>
	public void GachaPurchase_Result(cItemInfo[] gainedItemList, cCastleDefenseUnit[] gainedUnitList)
	{
		List<GachaInfo> list = _lastPurchaseType == eGachaType.GachaType_Special ? gachaInfo_PremiumList : gachaInfo_NormalList;
		GachaInfo result = null;
		cCastleDefenseUnit finalUnit = null;

		if (null != gainedUnitList && gainedUnitList.Length > 0)
		{
			finalUnit = gainedUnitList[0];
			result = list.Find(x => null != x.defUnitData && x.defUnitData.id == finalUnit.unitNo);
		}

		if (null == result && null != gainedItemList && gainedItemList.Length > 0)
		{
			cItemInfo gained = gainedItemList[0];
			result = list.Find(x => x.packetInfo.itemNo == gained.itemGuid && x.packetInfo.itemCount == gained.itemCount);
			if (null == result)
				result = list.Find(x => x.packetInfo.itemNo == gained.itemGuid);
		}

		UI_ShopGacha shop = Singleton<UIManager>.Instance.GetUI<UI_ShopGacha>("ShopGacha");
		if (null != shop)
		{
			shop.GachaResult(result, finalUnit);
		}
	}

	/// <summary>
	/// Reports the last draw to Adjust.
	/// </summary>
	public void AdjustEvent()
	{
		if (null == Benzene.Instance) return;

		Benzene.Instance.AdjustEvent(_lastPurchaseType == eGachaType.GachaType_Special ? BzAdjustEventToken.PremiumItemGacha : BzAdjustEventToken.normalItemGacha);
	}

	static int FindTicketGuid(ItemType itemType)
	{
		if (!Singleton<GameDataManager>.IsExistInstance() || null == Singleton<GameDataManager>.Instance.itemDataHandler) return 0;
		return Singleton<GameDataManager>.Instance.itemDataHandler.FindItemGuidByType(itemType);
	}

	static int FindRubyCost(StoreItemType storeItemType)
	{
		if (!Singleton<GameDataManager>.IsExistInstance() || null == Singleton<GameDataManager>.Instance.storeDataHandler) return 0;
		StoreData storeData = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(storeItemType);
		if (null == storeData || storeData.payment != PaymentType.Ruby) return 0;
		return storeData.price;
	}
}
