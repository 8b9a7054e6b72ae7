/*
 * Handles the castle defense box-opening response. It first opens the unit growth UI with the
 * current unit array and the units from the response. It then stores item use, legion grade and
 * level, updates known units in place and appends unknown ones to the unit array. Last, it
 * replaces the item list, recalculates derived totals, combat power and cost, and refreshes the
 * heroes UI if it is open.
 */
using JsonFx.Json;
using System.Collections.Generic;

public class cGC_CASTLE_DEFENSE_OPEN_BOX_RES_HANDLER : RecvPacketHandler
{
	public cGC_CASTLE_DEFENSE_OPEN_BOX_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_CASTLE_DEFENSE_OPEN_BOX_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_CASTLE_DEFENSE_OPEN_BOX_RES res = JsonReader.Deserialize<cGC_CASTLE_DEFENSE_OPEN_BOX_RES>(packetData);

		if (PacketErrorMsg.CheckResultCode(res.resultCode))
		{
			return;
		}

		UI_CastleDefenseUnitGrowth ui = Singleton<UIManager>.Instance.CreateUI<UI_CastleDefenseUnitGrowth>("CastleDefenseUnitGrowth", false, true);
		if (null != ui)
		{
			// Init gets the array as it stands before this packet's new units are appended below.
			ui.Init(Singleton<NetDataManager>.Instance.CastleDefense.unitArray, res.unitList, 2.0f);
		}

		Singleton<NetDataManager>.Instance.CastleDefense.useItemNo = res.itemNo;
		Singleton<NetDataManager>.Instance.CastleDefense.useItemCount = res.itemCount;
		Singleton<NetDataManager>.Instance.CastleDefense.legionGrade = res.legionGrade;
		Singleton<NetDataManager>.Instance.CastleDefense.SetLegionLevel(res.legionLevel, res.legionExp);
		List<cCastleDefenseUnit> newUnitList = new List<cCastleDefenseUnit>();
		for (int i = 0; i < res.unitList.Length; ++i)
		{
			// Units are matched by unitNo. A match has its exp, level and slot overwritten; no
			// match is treated as a new unit.
			cCastleDefenseUnit unit = Singleton<NetDataManager>.Instance.CastleDefense.GetCastleDefenseUnit(res.unitList[i].unitNo);
			if (unit != null)
			{
				unit.exp = res.unitList[i].exp;
				unit.level = res.unitList[i].level;
				unit.slot = res.unitList[i].slot;
			}
			else
			{
				// A new unit's category is flagged and its number registered before the unit
				// object is kept for appending.
				Singleton<CastleDefenseManager>.Instance.SetUnitCategory((eCastleDefenseUnitType)res.unitList[i].unitType, true, true);
				Singleton<CastleDefenseManager>.Instance.RegisterUnit(res.unitList[i].unitNo);
				newUnitList.Add(res.unitList[i]);
			}
		}

		// The array is rebuilt only when something is added. Example: 5 existing units and 2 new
		// ones give a 7-slot array with the new units at indexes 5 and 6.
		if (newUnitList.Count != 0)
		{
			int orgCount = Singleton<NetDataManager>.Instance.CastleDefense.unitArray.Length;
			cCastleDefenseUnit[] newUnitArray = new cCastleDefenseUnit[orgCount + newUnitList.Count];
			for (int i = 0; i < orgCount; ++i)
			{
				newUnitArray[i] = Singleton<NetDataManager>.Instance.CastleDefense.unitArray[i];
			}
			for (int i = 0; i < newUnitList.Count; ++i)
			{
				newUnitArray[i + orgCount] = newUnitList[i];
			}
			Singleton<NetDataManager>.Instance.CastleDefense.unitArray = newUnitArray;
		}
		// The item list is replaced before the recalculations, so they run on the final items and
		// the enlarged unit array.
		Singleton<PlayDataManager>.Instance.UserData.SetScenarioItemList(res.finalItemList);
		Singleton<NetDataManager>.Instance.CastleDefense.UpdateItemTotalCount();
		Singleton<NetDataManager>.Instance.CastleDefense.UpdateGainedBuffCount();
		Singleton<NetDataManager>.Instance.CastleDefense.CalcCombatPower();
		Singleton<NetDataManager>.Instance.CastleDefense.UpdateCost();
		UI_CastleDefenseHeroes uiHeroes = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseHeroes>("CastleDefenseHeroes");
		if (null != uiHeroes)
		{
			uiHeroes.RefreshHeroes();
		}
	}
}
