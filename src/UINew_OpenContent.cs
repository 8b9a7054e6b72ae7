/*
 * Tracks which lobby mode was last entered through the lobby's enter event and reports new content
 * for that mode. Init subscribes and Relese unsubscribes. Each notification maps the lobby mode to
 * a game mode type and refreshes the notice, and IsActive skips checks for the lobby the player is
 * already in.
 */
using UnityEngine;

public class UINew_OpenContent : UINewContentBase {
	GameModeType _modeType;

	public override void Init()
	{
		AddEvent();
	}

	public override void Relese()
	{
		RemoveEvent();
	}

	public override bool IsActive()
	{
		// 메인
		if (_modeType == GameModeType.Lobby)
			return false;

		// 가챠
		if (UINewContentNotice.IsActiveGacha())
			return true;

		// 일일 과제
		if (UINewContentNotice.IsActiveDailyTask())
			return true;

		// 도박
		if (_modeType != GameModeType.GambleLobby)
			if(UINewContentNotice.IsActiveScoreChallenge())
				return true;

		// 캐슬 디펜스
		if (_modeType != GameModeType.CastleDefenseLobby)
			if(UINewContentNotice.IsActiveCastleDefense())
				return true;

		return false;
	}

	public void AddEvent()
	{
		GameModeLobby lobby = GetLobbyMode();
		if (null == lobby)
			return;

		// Removing before adding keeps a repeated Init from subscribing twice.
		lobby.OnEnterLobbyEventListener -= OnNotify_GameModeChange;
		lobby.OnEnterLobbyEventListener += OnNotify_GameModeChange;
	}

	public void RemoveEvent()
	{
		GameModeLobby lobby = GetLobbyMode();
		if (null == lobby)
			return;

		lobby.OnEnterLobbyEventListener -= OnNotify_GameModeChange;
	}

	GameModeLobby GetLobbyMode() {
		// Returns null when no framework exists or the current mode is not a lobby, so no
		// subscription is made then.
		if (Singleton<GameFramework>.IsExistInstance() == false)
			return null;

		// 로비모드에만 있다.
		GameModeType gmType = Singleton<GameFramework>.Instance.GetGameModeType();
		if (Singleton<GameFramework>.Instance.IsLobbyMode(gmType) == false)
			return null;

		return Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
	}

	private void OnNotify_GameModeChange(GameModeLobby.LobbyMode lobbyMode)
	{
		_modeType = Singleton<GameFramework>.Instance.GetGameModeType(lobbyMode);
		UpdateNewContentState();
	}
}
