/*
 * Shows or hides a new-content badge on its own GameObject. Awake picks a UINewContentState
 * subclass from contentType, hands it this GameObject and applies its current visibility. Enable,
 * disable and destroy are forwarded to that state. The static helpers hold the rules that the
 * states query.
 */
using UnityEngine;

public class UINewContentNotice : MonoBehaviour
{
    /// <summary>
    /// None is the only value without a case in CreateInstace; it yields the empty state, which
    /// keeps the badge hidden.
    /// </summary>
    public enum ContentType
    {
        None,
        DailyTask,
        CastleDefense,
        GotoLobby,
        CastleDefenseHeroTab,
        CastleDefenseArcherTab,
        CastleDefenseGateTab,
        Boss,
        Event,
        Gacha,
        ScoreChallenge,        
        DefenseChallenge_CreateUnit,

    }

    public ContentType contentType = ContentType.None;
    public UINewContentState contentState;

    void Awake()
    {
        // contentType has to be set before Awake, because the state is chosen once here and never
        // rebuilt.
        contentState = CreateInstace();
        contentState.Init(gameObject);
        contentState.UpdateNewContentState();
    }
    UINewContentState CreateInstace()
    {
        switch (contentType)
        {
        case ContentType.CastleDefense:
            return new UINewContent_CastleDefense();
        case ContentType.GotoLobby:
            return new UINewContent_GotoLobby();
        case ContentType.CastleDefenseHeroTab:
            return new UINewContent_CastleDefenseHeroTab();
        case ContentType.CastleDefenseArcherTab:
            return new UINewContent_CastleDefenseArcherTab();
        case ContentType.CastleDefenseGateTab:
            return new UINewContent_CastleDefenseGateTab();
        case ContentType.Boss:
            return new UINewContent_Boss();
        case ContentType.Event:
            return new UINewContent_EventNotice();
        case ContentType.Gacha:
            return new UINewContent_Gacha();
        case ContentType.DailyTask:
            return new UINewContent_DailyTask();
        case ContentType.ScoreChallenge:
            return new UINewContent_ScoreChallenge();
        case ContentType.DefenseChallenge_CreateUnit:
            return new UINewContent_DefChallengeCreateUnit();
        default:
            return new UINewContent_Empty();
        }
    }

    void OnEnable()
    {
        // Relies on Awake having created the state; Unity runs Awake before the first OnEnable.
        contentState.Enable();
    }

    void OnDisable()
    {
        contentState.Disable();
    }

    void OnDestroy()
    {
        if (contentState != null)
            contentState.Relese();
    }

    public static bool IsActiveCastleDefenseHeroTab()
    {        
        return Singleton<CastleDefenseManager>.Instance.defUnitStorage.newHeroUnit;
    }

    public static bool IsActiveCastleDefenseDefenseTab()
    {
        // The defense tab counts as new when either an archer or a gate unit is new.
        return Singleton<CastleDefenseManager>.Instance.defUnitStorage.newArcherUnit
            || Singleton<CastleDefenseManager>.Instance.defUnitStorage.newGateUnit;
    }

	public static bool IsActiveCastleDefense()
    {
        // A badge shows while its mode is open and its saved flag is 0 or below. A missing key
        // reads as 0, so the badge appears as soon as the mode opens.
        int val = PlayerPrefs.GetInt("SaveOpenContent_DefenseChallenge", 0);        

        return Singleton<PlayDataManager>.Instance.isOpenDefCastleMode() && val <= 0;
    }

    public static bool IsActiveBoss()
    {
        int val = PlayerPrefs.GetInt("SaveOpenContent_Boss", 0);

        return Singleton<PlayDataManager>.Instance.isOpenBossMode() && val <= 0;
    }

	public static bool IsActiveScoreChallenge()
	{
		int val = PlayerPrefs.GetInt ("SaveOpenContent_ScoreChallenge", 0);

		return Singleton<PlayDataManager>.Instance.isOpenGamble () && val <= 0;
	}

	public static bool IsActiveDailyTask()
	{
		int val = PlayerPrefs.GetInt ("SaveOpenContent_DailyTask", 0);

		return Singleton<PlayDataManager>.Instance.IsOpenDailyTask () && val <= 0;
	}

    public static bool IsActiveGacha()
    {
        int val = PlayerPrefs.GetInt("SaveOpenContent_Gacha", 0);

        return Singleton<PlayDataManager>.Instance.IsOpenGacha() && val <= 0;
    }
}
