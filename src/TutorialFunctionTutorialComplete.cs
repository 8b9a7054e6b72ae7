/*
 * Applies the completion effects chosen by tutorialCompleteType. Most cases turn tutorial mode
 * off, and some also set or clear PlayDataManager reserve flags, record a per-feature completion
 * in TutorialManager, notify the server or save a PlayerPrefs flag. Only
 * Scenario_IngameItemGuide_Start leaves tutorial mode as it is. Every path ends by setting
 * TutorialNeedPlay_Develop to 0.
 */
using UnityEngine;

public class TutorialFunctionTutorialComplete : TutorialFunction
{
	public ETutorialCompleteType tutorialCompleteType = ETutorialCompleteType.None;

	protected override void OnUpdateFunction(   )
	{
		// Switch by type.
		switch( tutorialCompleteType )
		{
		case ETutorialCompleteType.Scenario_Stage1:
			Singleton< PlayDataManager >.Instance.IsTutorialMode = false;
			break;
		
		// Sets the same item-guide reserve flag that the Scenario_IngameItemGuide_Start case
		// clears.
		case ETutorialCompleteType.Scenario_StageItemGuide:
			Singleton< PlayDataManager >.Instance.IsInGameItemGuide_Reserve = true;
			Singleton< PlayDataManager >.Instance.IsTutorialMode = false;
			break;
		
		case ETutorialCompleteType.Scenario_IngameItemGuide_Start:
			// It doesn't need Complete information.
			Singleton< PlayDataManager >.Instance.IsInGameItemGuide_Reserve = false;
			break;
		
		// Sets the scenario complete-guide reserve flag, which the Scenario_StarCompleteGuide case
		// clears again.
		case ETutorialCompleteType.Scenario_IngameItemGuide_Clear:
			Singleton< PlayDataManager >.Instance.IsScenarioCompleteGuide_Reserve = true;
			Singleton< PlayDataManager >.Instance.IsTutorialMode = false;
			break;

		case ETutorialCompleteType.Scenario_StarCompleteGuide:
			Singleton< PlayDataManager >.Instance.IsScenarioCompleteGuide_Reserve = false;
			Singleton< PlayDataManager >.Instance.IsTutorialMode = false;
			break;

		case ETutorialCompleteType.CastleDefense_Lobby:
			Singleton< TutorialManager >.Instance.SetTutorialComplete_CastleDefense( TutorialState_CastleDefense.Lobby, true );
			Singleton< PlayDataManager >.Instance.IsTutorialMode = false;
			
			// Call CG_CASTLE_DEFENSE_TUTORIAL_FINISHED_NOTIFY_REQ.
			cCG_CASTLE_DEFENSE_TUTORIAL_FINISHED_NOTIFY_REQ packetCGCastleDefenseTutorialReq = new cCG_CASTLE_DEFENSE_TUTORIAL_FINISHED_NOTIFY_REQ( );
			// Of all the cases, only the castle defense lobby completion tells the server,
			// expecting GC_CASTLE_DEFENSE_TUTORIAL_FINISHED_NOTIFY_RES in reply.
			Singleton< NetManager >.Instance.SendPacket( ePacketOpcode.CG_CASTLE_DEFENSE_TUTORIAL_FINISHED_NOTIFY_REQ
			                                             , ePacketOpcode.GC_CASTLE_DEFENSE_TUTORIAL_FINISHED_NOTIFY_RES
			                                             , packetCGCastleDefenseTutorialReq
			                                             , false );
			break;

		// League info is recorded in the castle defense tutorial state, not in a separate feature.
		case ETutorialCompleteType.leagueInfo:
			Singleton<TutorialManager>.Instance.SetTutorialComplete_CastleDefense(TutorialState_CastleDefense.LeagueInfo, true);
			Singleton<PlayDataManager>.Instance.IsTutorialMode = false;
			break;

		case ETutorialCompleteType.CastleDefense_Barrack: 
			Singleton< TutorialManager >.Instance.SetTutorialComplete_CastleDefense( TutorialState_CastleDefense.Barrack, true );
			Singleton< PlayDataManager >.Instance.IsTutorialMode = false;
			break;
		
		case ETutorialCompleteType.CastleDefense_ArcherGate:
			Singleton< TutorialManager >.Instance.SetTutorialComplete_CastleDefense( TutorialState_CastleDefense.ArcherAndGate, true );
			Singleton< PlayDataManager >.Instance.IsTutorialMode = false;
			break;
		
		case ETutorialCompleteType.CastleDefense_HeroInfo:
			Singleton< TutorialManager >.Instance.SetTutorialComplete_CastleDefense( TutorialState_CastleDefense.HeroInfo, true );
			Singleton< PlayDataManager >.Instance.IsTutorialMode = false;
			break;
		
		case ETutorialCompleteType.Gamble_Lobby:
			Singleton< TutorialManager >.Instance.SetTutorialComplete_Gamble( TutorialState_Gamble.Lobby, true );
			Singleton< PlayDataManager >.Instance.IsTutorialMode = false;
			break;
		
		case ETutorialCompleteType.Boss_Lobby:
			Singleton< TutorialManager >.Instance.SetTutorialComplete_Boss( TutorialState_Boss.Lobby, true );
			Singleton< PlayDataManager >.Instance.IsTutorialMode = false;
			// The boss lobby case also stores SaveOpenContent_Boss = 1 in PlayerPrefs.
			PlayerPrefs.SetInt("SaveOpenContent_Boss", 1);
			break;
		
		case ETutorialCompleteType.Boss_Barrack:
			Singleton< TutorialManager >.Instance.SetTutorialComplete_Boss( TutorialState_Boss.Barrack, true );
			Singleton< PlayDataManager >.Instance.IsTutorialMode = false;
			break;

		// Any type without its own case, including None, only turns tutorial mode off.
		default:
			// It set tutorialMode false because you don't break now. :(
			Singleton< PlayDataManager >.Instance.IsTutorialMode = false;
			break;
		}

		// Reached after every case, whichever type ran.
		Singleton< TutorialManager >.Instance.TutorialNeedPlay_Develop = 0;
	}
}
