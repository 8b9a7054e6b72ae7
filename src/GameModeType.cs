/*
 * Game modes numbered from zero, with Test pinned at 1000, so Count is 1001 and not the number of
 * modes.
 */
using UnityEngine;


public enum GameModeType
{
	Initialize,
	Title,
	Lobby,
	ScenarioLobby,
	SCN_Tutorial,
	SCN_Battle	,
	Stage,
	SCN_LeagueResult,
	Bonus,
	SCN_Cine,
	CastleDefenseLobby,
	BossLobby,
	GambleLobby,

	Test = 1000,
	Count,
}
