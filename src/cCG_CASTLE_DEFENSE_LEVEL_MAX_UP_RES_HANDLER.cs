/*
 * Applies the server's reply to a castle defense unit max-level-up. After the result-code check it
 * looks up the unit's local record and opens the growth view with that record and the returned
 * unit info. It then writes legion grade, level, experience and unit info into the shared castle
 * defense data, recomputes buffs, combat power and cost, sets ruby and the stone item count, and
 * refreshes the unit views that are open.
 */
using JsonFx.Json;
using UnityEngine;

public class cCG_CASTLE_DEFENSE_LEVEL_MAX_UP_RES_HANDLER : RecvPacketHandler
{
	public cCG_CASTLE_DEFENSE_LEVEL_MAX_UP_RES_HANDLER() { }

	public override ePacketOpcode GetOpcode()
	{ return ePacketOpcode.GC_CASTLE_DEFENSE_LEVEL_MAX_UP_RES; }

	public override void RecvPacket( string packetData )
	{
		var res = JsonReader.Deserialize<cGC_CASTLE_DEFENSE_LEVEL_MAX_UP_RES>( packetData );
		if ( PacketErrorMsg.CheckResultCode( res.resultCode ) )
			return;

		// The lookup and the growth view's Init both run before UpdateUnitInfo below writes
		// res.unitInfo into the castle defense data.
		cCastleDefenseUnit unit = Singleton<NetDataManager>.Instance.CastleDefense.FindUnitInfo( res.unitInfo.unitNo, res.unitInfo.unitType );
		var unitGrowthUI = Singleton<UIManager>.Instance.CreateUI<UI_CastleDefenseUnitGrowth>( "CastleDefenseUnitGrowth", false );
		if ( null != unitGrowthUI )
		{
			unitGrowthUI.Init( unit, res.unitInfo, 0.0f );
			unitGrowthUI.StartUnitGrowth( true );
		}

		Singleton<NetDataManager>.Instance.CastleDefense.legionGrade	= res.legionGrade;
		Singleton<NetDataManager>.Instance.CastleDefense.SetLegionLevel( res.legionLevel, res.legionExp );
		Singleton<NetDataManager>.Instance.CastleDefense.UpdateUnitInfo( res.unitInfo );
		// Buff state, combat power and cost are recalculated only after grade, level and unit info
		// are stored, so these calls see the new values.
		Singleton<NetDataManager>.Instance.CastleDefense.UpdateBuffActive();
		Singleton<NetDataManager>.Instance.CastleDefense.CalcCombatPower();
		Singleton<NetDataManager>.Instance.CastleDefense.UpdateCost();

		Singleton<PlayDataManager>.Instance.UserData.ruby											= res.finalRuby;
		Singleton<PlayDataManager>.Instance.UserData.InvalidateRuby();
		Singleton<PlayDataManager>.Instance.UserData.SetScenarioItem( res.stoneItem.itemGuid, res.stoneItem.itemCount );

		// Each view is refreshed only when GetUI returns it; a null result skips that view.
		var heroUI = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseHeroes>("CastleDefenseHeroes" );
		if ( null != heroUI )
		{
			heroUI.UpdateUnitInfo( res.unitInfo.unitNo );
			heroUI.ApplyBuffActive( true );
		}

		var archerUI = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseArchers>("CastleDefenseArchers" );
		if ( null != archerUI )
			archerUI.UpdateUnitInfo( res.unitInfo.unitNo );

		var gateUI = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseGates>("CastleDefenseGates" );
		if ( null != gateUI )
			gateUI.UpdateUnitInfo( res.unitInfo.unitNo );

		var unitSimple = Singleton<UIManager>.Instance.GetUI<UI_UnitInfoSimpleView>("UnitInfoSimpleView" );
		if ( null != unitSimple )
			unitSimple.Init( res.unitInfo, false );

		var unitPage = Singleton<UIManager>.Instance.GetUI<UI_UnitPageView>("UnitPageView");
		if ( null != unitPage )
			unitPage.UpdateUnitInfo( res.unitInfo.unitNo );

		var heroInfo = Singleton<UIManager>.Instance.GetUI<UI_HeroDetailInfo>();
		if ( null != heroInfo )
			heroInfo.updateInfo( res.unitInfo );

		Singleton<BenzeneManager>.Instance.GetClientGroupEvent( 0, 0, 0 );
	}
}
