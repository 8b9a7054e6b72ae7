/*
 * Visibility rules behind the new-content badge. The base class keeps the badge GameObject from
 * Init and toggles it to match the subclass's IsActive. Enable, Disable and Relese are hooks that
 * do nothing unless overridden. Subclasses choose when to re-check: the castle-defense ones
 * subscribe to the manager's new-unit notification in Init and drop it in Relese. GotoLobby
 * listens for lobby entry, and Boss, DailyTask, Gacha and ScoreChallenge re-check each time the
 * badge is enabled.
 */
using UnityEngine;

public abstract class UINewContentState
{
    public GameObject objectImage;

    /// <summary>
    /// Must run before UpdateNewContentState, which dereferences objectImage.
    /// </summary>
    public virtual void Init(GameObject obj)
    {
        this.objectImage = obj;
    }

    public virtual void Enable()
    {
        // DoNothing
    }

    public virtual void Disable()
    {
        // DoNothing
    }

    public virtual void Relese()
    {
        // DoNothing
    }

    public void UpdateNewContentState()
    {
        bool isActive = IsActive();
        // SetActive is called only when the visibility actually changes.
        if (this.objectImage.activeSelf != isActive)
        {
            this.objectImage.SetActive(isActive);
        }
    }

    /// <summary>
    /// Decides from current game state whether the badge should be visible.
    /// </summary>
    public abstract bool IsActive();
}

/// <summary>
/// Badge that never shows.
/// </summary>
public class UINewContent_Empty : UINewContentState
{
    public override bool IsActive()
    {
        return false;
    }
}

/// <summary>
/// Combines the open-but-unseen castle defense flag with the three new-unit flags. It is re-checked
/// on each enable and on each new-unit notification.
/// </summary>
public class UINewContent_CastleDefense : UINewContentState
{
	public override void Init(GameObject obj)
	{
		base.Init(obj);
        AddEvent();
    }

	public override void Enable()
    {
        UpdateNewContentState();
    }

    public override void Relese()
    {
        RemoveEvent();
    }

    private void AddEvent()
    {
        // If CastleDefenseManager does not exist yet, no listener is added and the badge updates
        // only on enable.
        if (!Singleton<CastleDefenseManager>.IsExistInstance()) 
        {
            return;
        }

        // Unsubscribing before subscribing keeps one registration even if this runs twice for the
        // same state; the tab badges below repeat this pattern.
        Singleton<CastleDefenseManager>.Instance.SubNewUnitListener(OnNotify_NewUnit);
        Singleton<CastleDefenseManager>.Instance.AddNewUnitListener(OnNotify_NewUnit);
    }

    /// <summary>
    /// Called from Relese, which UINewContentNotice invokes on destroy, so the manager no longer
    /// calls into a destroyed badge.
    /// </summary>
    private void RemoveEvent()
    {
        if (!Singleton<CastleDefenseManager>.IsExistInstance())
        {
            return;
        }
        Singleton<CastleDefenseManager>.Instance.SubNewUnitListener(OnNotify_NewUnit);
    }

    public override bool IsActive()
    {
        bool isNewQuest = UINewContentNotice.IsActiveCastleDefense();
        bool newHeroUnit = Singleton<CastleDefenseManager>.Instance.defUnitStorage.newHeroUnit;
        bool newArcherUnit = Singleton<CastleDefenseManager>.Instance.defUnitStorage.newArcherUnit;
        bool newGateUnit = Singleton<CastleDefenseManager>.Instance.defUnitStorage.newGateUnit;

        return (newHeroUnit || newArcherUnit || newGateUnit || isNewQuest);
    }

    private void OnNotify_NewUnit()
    {
        UpdateNewContentState();
    }
}

/// <summary>
/// Re-checked only on enable and has no listener, so a change while the badge is visible shows at
/// the next enable.
/// </summary>
public class UINewContent_Boss : UINewContentState
{
	public override void Enable()
    {
        UpdateNewContentState();
    }

    public override bool IsActive()
    {
        return UINewContentNotice.IsActiveBoss();
    }
}

/// <summary>
/// Same enable-only refresh as the boss badge.
/// </summary>
public class UINewContent_DailyTask : UINewContentState
{
	public override void Enable()
	{
		UpdateNewContentState();
	}

	public override bool IsActive()
	{ 
		return UINewContentNotice.IsActiveDailyTask();
	}
}

/// <summary>
/// Same enable-only refresh as the boss badge.
/// </summary>
public class UINewContent_Gacha : UINewContentState
{
	public override void Enable()
	{
		UpdateNewContentState();
	}

	public override bool IsActive()
	{
		return UINewContentNotice.IsActiveGacha();
	}
}

/// <summary>
/// Same enable-only refresh as the boss badge.
/// </summary>
public class UINewContent_ScoreChallenge : UINewContentState
{
	public override void Enable()
	{
		UpdateNewContentState();
	}

	public override bool IsActive()
	{
		return UINewContentNotice.IsActiveScoreChallenge();
	}
}

/// <summary>
/// Shows the castle defense notice only while the lobby being entered is the scenario lobby.
/// </summary>
public class UINewContent_GotoLobby : UINewContentState
{
    /// <summary>
    /// Set only by the lobby-entry event; until one arrives it holds the enum's default value.
    /// </summary>
    private GameModeLobby.LobbyMode _lobbyMode;
	public override void Init(GameObject obj)
	{
		base.Init(obj);
        AddEvent();
    }

	public override void Relese()
    {
        RemoveEvent();
    }

    public override bool IsActive()
    {
        if (this._lobbyMode != GameModeLobby.LobbyMode.ScenarioLobby)
        {
            // 로비 모드가 스테이지 로비가 아니라면 수성 던전의 NEW Contenct notice는 비활성화 된다.
            return false;
        }

        return UINewContentNotice.IsActiveCastleDefense();
    }

    public void AddEvent()
	{
        // Outside a lobby game mode no handler is attached, so the badge keeps the state it got in
        // Awake.
        GameModeLobby lobbyMode = GetLobbyMode();
        if (null == lobbyMode)
        {
            return;
        }

        lobbyMode.OnEnterLobbyEventListener -= OnNotify_GameModeChange;
        lobbyMode.OnEnterLobbyEventListener += OnNotify_GameModeChange;
	}

	public void RemoveEvent()
    {
        GameModeLobby lobbyMode = GetLobbyMode();
        if (null == lobbyMode)
        {
            return;
        }

        lobbyMode.OnEnterLobbyEventListener -= OnNotify_GameModeChange;
	}

    /// <summary>
    /// Returns null when GameFramework does not exist, when its current mode type is not a lobby,
    /// or when the game mode is not a GameModeLobby.
    /// </summary>
    private GameModeLobby GetLobbyMode()
    {
        if (false == Singleton<GameFramework>.IsExistInstance())
        {
            return null;
        }

        GameModeType gameModeType = Singleton<GameFramework>.Instance.GetGameModeType();
        if (false == Singleton<GameFramework>.Instance.IsLobbyMode(gameModeType))
        {   // 로비모드가 아니면 리턴.
            return null;
        }

        return Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
    }

    /// <summary>
    /// Stores the entered lobby mode before re-evaluating, because IsActive reads it.
    /// </summary>
    private void OnNotify_GameModeChange(GameModeLobby.LobbyMode lobbyMode)
    {
        this._lobbyMode = lobbyMode;
        UpdateNewContentState();
    }
}

/// <summary>
/// Hero-tab badge: follows newHeroUnit and refreshes on each new-unit notification, not on enable.
/// </summary>
public class UINewContent_CastleDefenseHeroTab : UINewContentState
{
	public override void Init(GameObject obj)
	{
		base.Init(obj);
		AddEvent();
	}

	public override void Relese()
	{
		RemoveEvent();
	}

	private void AddEvent()
	{
		if (!Singleton<CastleDefenseManager>.IsExistInstance()) {
			return;
		}

		Singleton<CastleDefenseManager>.Instance.SubNewUnitListener(OnNotify_NewUnit);
		Singleton<CastleDefenseManager>.Instance.AddNewUnitListener(OnNotify_NewUnit);
	}

	private void RemoveEvent()
	{
		if (!Singleton<CastleDefenseManager>.IsExistInstance())
		{
			return;
		}
		Singleton<CastleDefenseManager>.Instance.SubNewUnitListener(OnNotify_NewUnit);
	}

	public override bool IsActive()
	{
		return Singleton<CastleDefenseManager>.Instance.defUnitStorage.newHeroUnit;
	}

	private void OnNotify_NewUnit()
	{
		UpdateNewContentState();
	}
}

/// <summary>
/// Archer-tab badge with the same wiring as the hero tab, reading newArcherUnit.
/// </summary>
public class UINewContent_CastleDefenseArcherTab : UINewContentState
{
	public override void Init(GameObject obj)
	{
		base.Init(obj);
		AddEvent();
	}

	public override void Relese()
	{
		RemoveEvent();
	}

	private void AddEvent()
	{
		if (!Singleton<CastleDefenseManager>.IsExistInstance()) {
			return;
		}

		Singleton<CastleDefenseManager>.Instance.SubNewUnitListener(OnNotify_NewUnit);
		Singleton<CastleDefenseManager>.Instance.AddNewUnitListener(OnNotify_NewUnit);
	}

	private void RemoveEvent()
	{
		if (!Singleton<CastleDefenseManager>.IsExistInstance())
		{
			return;
		}
		Singleton<CastleDefenseManager>.Instance.SubNewUnitListener(OnNotify_NewUnit);
	}

	public override bool IsActive()
	{
		return Singleton<CastleDefenseManager>.Instance.defUnitStorage.newArcherUnit;
	}

	private void OnNotify_NewUnit()
	{
		UpdateNewContentState();
	}
}

/// <summary>
/// Gate-tab badge with the same wiring as the hero tab, reading newGateUnit.
/// </summary>
public class UINewContent_CastleDefenseGateTab : UINewContentState
{
	public override void Init(GameObject obj)
	{
		base.Init(obj);
		AddEvent();
	}

	public override void Relese()
	{
		RemoveEvent();
	}

	private void AddEvent()
	{
		if (!Singleton<CastleDefenseManager>.IsExistInstance()) {
			return;
		}

		Singleton<CastleDefenseManager>.Instance.SubNewUnitListener(OnNotify_NewUnit);
		Singleton<CastleDefenseManager>.Instance.AddNewUnitListener(OnNotify_NewUnit);
	}

	private void RemoveEvent()
	{
		if (!Singleton<CastleDefenseManager>.IsExistInstance())
		{
			return;
		}
		Singleton<CastleDefenseManager>.Instance.SubNewUnitListener(OnNotify_NewUnit);
	}

	public override bool IsActive()
	{
		return Singleton<CastleDefenseManager>.Instance.defUnitStorage.newGateUnit;
	}

	private void OnNotify_NewUnit()
	{
		UpdateNewContentState();
	}
}

/// <summary>
/// Shows when any of the three new-unit flags is set. Unlike the castle defense badge, it ignores
/// IsActiveCastleDefense.
/// </summary>
public class UINewContent_DefChallengeCreateUnit : UINewContentState
{
	public override void Init(GameObject obj)
	{
		base.Init(obj);
		AddEvent();
	}

	public override void Relese()
	{
		RemoveEvent();
	}

	private void AddEvent()
	{
		if (!Singleton<CastleDefenseManager>.IsExistInstance()) {
			return;
		}

		Singleton<CastleDefenseManager>.Instance.SubNewUnitListener(OnNotify_NewUnit);
		Singleton<CastleDefenseManager>.Instance.AddNewUnitListener(OnNotify_NewUnit);
	}

	private void RemoveEvent()
	{
		if (!Singleton<CastleDefenseManager>.IsExistInstance())
		{
			return;
		}
		Singleton<CastleDefenseManager>.Instance.SubNewUnitListener(OnNotify_NewUnit);
	}

	public override bool IsActive()
	{
		bool newHeroUnit = Singleton<CastleDefenseManager>.Instance.defUnitStorage.newHeroUnit;
		bool newArcherUnit = Singleton<CastleDefenseManager>.Instance.defUnitStorage.newArcherUnit;
		bool newGateUnit = Singleton<CastleDefenseManager>.Instance.defUnitStorage.newGateUnit;

		return (newHeroUnit || newArcherUnit || newGateUnit);
	}

	private void OnNotify_NewUnit()
	{
		UpdateNewContentState();
	}
}
