/*
 * Gacha badge shown while UINewContentNotice.IsActiveGacha holds, except that it can hide itself
 * in the main lobby or while the shop UI is open. It rechecks on three triggers: the static
 * OnUpdateListenr raised by ActiveGacha, the lobby's enter event that records the new mode type,
 * and UIManager's visibility event filtered to the shop.
 */
using UnityEngine;

public class UINew_Gacha : UINewContentBase
{
	public static System.Action OnUpdateListenr;

	public bool isMainLobbyHide = false;
	public bool isShopHide = false;

	/// <summary>
	/// Only lobby enter events set this; until one arrives it holds the enum's default value.
	/// </summary>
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
		if(isMainLobbyHide && GameModeType.Lobby == _modeType)
		{
			return false;
		}
		else if(isShopHide && (null != Singleton<UIManager>.Instance.GetUI(eUIName.Shop.ToString())))
		{
			return false;
		}

		return UINewContentNotice.IsActiveGacha();
	}

	public void OnNotify_UpdateState()
	{
		UpdateNewContentState();
	}

	public static void ActiveGacha()
	{
		PlayerPrefs.SetInt("SaveOpenContent_Gacha", 1);

		if(null != OnUpdateListenr)
		{
			OnUpdateListenr();
		}
	}

	public void AddEvent()
	{
		OnUpdateListenr -= OnNotify_UpdateState;
		OnUpdateListenr += OnNotify_UpdateState;

		// The lobby event is hooked only when the current game mode is a lobby; in any other mode
		// the mode-change listener is never added.
		GameModeLobby lobby = GetLobbyMode();
		if(null != lobby)
		{
			lobby.OnEnterLobbyEventListener -= OnNotify_GameModeChange;
			lobby.OnEnterLobbyEventListener += OnNotify_GameModeChange;
		}

		if(isShopHide)
		{
			// Shop화면 감추기
			Singleton<UIManager>.Instance.visibleUIEvent -= OnNotify_ChangeVisibleUI;
			Singleton<UIManager>.Instance.visibleUIEvent += OnNotify_ChangeVisibleUI;
		}
	}

	public void RemoveEvent()
	{
		OnUpdateListenr -= OnNotify_UpdateState;
		GameModeLobby lobby = GetLobbyMode();
		if(null != lobby)
		{
			lobby.OnEnterLobbyEventListener -= OnNotify_GameModeChange;
		}

		// This unsubscribes regardless of isShopHide; removing a handler that was never added
		// leaves a delegate unchanged.
		if(Singleton<UIManager>.IsExistInstance())
		{
			Singleton<UIManager>.Instance.visibleUIEvent -= OnNotify_ChangeVisibleUI;
		}
	}

	public void OnNotify_ChangeVisibleUI(UIType type, bool visible)
	{
		if(UIType.Shop != type) return;

		UpdateNewContentState();
	}

	GameModeLobby GetLobbyMode()
	{
		if(!Singleton<GameFramework>.IsExistInstance())
		{
			return null;
		}
		
		GameModeType nowMode = Singleton<GameFramework>.Instance.GetGameModeType();
		if(!Singleton<GameFramework>.Instance.IsLobbyMode(nowMode))
		{
			return null;
		}

		return Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
	}

	void OnNotify_GameModeChange(GameModeLobby.LobbyMode lobbyMode)
	{
		_modeType = Singleton<GameFramework>.Instance.GetGameModeType(lobbyMode);
		UpdateNewContentState();
	}
}
