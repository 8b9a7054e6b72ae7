/*
 * Lobby panel that summarises the player's league standing: rank, best score, grade icon and
 * league text, plus a clock whose meaning depends on the league state. OnEnable hides the panel
 * when there is no league. Otherwise it subscribes to ranking changes, state changes and
 * close-time updates, fills the info, and replays the current state. OnDisable unsubscribes, first
 * checking that each singleton still exists. A state change stores _leagueState and redraws the
 * times from the manager's stored close and calculation times.
 */
using UnityEngine;

public class UIDefLobbyLeagueInfo : MonoBehaviour
{
	public GameObject objLeageInfo;
    public UILabel labelRank;
    public UILabel labelBestScore;
    public UILabel labelLeagueInfo;

	public UILabel labelCalculationTime;
	public UIDigitalClock digitalClock;
	public UITexture textureGradeIcon;

	LeagueState _leagueState;

    void Awake()
    {

    }

    void OnEnable()
    {
        if (Singleton<CastleDefenseManager>.Instance.leagueState == LeagueState.None)
        {
            // The panel deactivates itself and returns before subscribing to anything.
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        // Removing the handler before adding it keeps repeated enables from stacking duplicate
        // ranking handlers.
        Singleton<NetDataManager>.Instance.CastleDefense.OnChangeLeagueRanking -= OnNotify_ChangeLeagueRanking;
        Singleton<NetDataManager>.Instance.CastleDefense.OnChangeLeagueRanking += OnNotify_ChangeLeagueRanking;

		Singleton<CastleDefenseManager>.Instance.AddChangeLeagueStateListener(OnNotify_ChangeLeagueState);
		Singleton<CastleDefenseManager>.Instance.AddUpdateLeagueCloseTime(OnNotify_UpdateLeagueCloseTime);

		InitLeagueInfo();
        OnNotify_ChangeLeagueState(Singleton<CastleDefenseManager>.Instance.leagueState);
    }

	void OnDisable()
	{
		if (Singleton<CastleDefenseManager>.IsExistInstance())
		{
			Singleton<CastleDefenseManager>.Instance.SubChangeLeagueStateListener(OnNotify_ChangeLeagueState);
			Singleton<CastleDefenseManager>.Instance.SubUpdateLeagueCloseTime(OnNotify_UpdateLeagueCloseTime);
		}

		if (Singleton<NetDataManager>.IsExistInstance())
		{
			Singleton<NetDataManager>.Instance.CastleDefense.OnChangeLeagueRanking -= OnNotify_ChangeLeagueRanking;
		}
	}

	public void InitLeagueInfo()
    {
		if (Singleton<CastleDefenseManager>.Instance.leagueState == LeagueState.None)
		{
			// Only the rank and the icon are reset here. The other labels keep their previous
			// text.
			this.labelRank.text = "-";
			textureGradeIcon.gameObject.SetActive(false);
			return;
		}

		this.labelBestScore.text = Singleton<NetDataManager>.Instance.CastleDefense.score.ToString("n0");
		int rank = (int)Singleton<NetDataManager>.Instance.CastleDefense.rank;
        this.labelRank.text = rank.ToString();

        // 리그 순위 달성 이미지
        var gradeData = Singleton<GameDataManager>.Instance.CombatGradeDataHandler.GetData(Singleton<NetDataManager>.Instance.CastleDefense.leagueGrade);
		// The icon is shown only when grade data exists. The league text then uses an empty grade
		// name.
		if (null != gradeData) {
			this.textureGradeIcon.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(gradeData.icon);
			this.textureGradeIcon.gameObject.SetActive(true);
		}

		this.labelLeagueInfo.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(16204, null != gradeData ? gradeData.name : string.Empty, Singleton<NetDataManager>.Instance.CastleDefense.leagueCode);
    }

	public void OnNotify_ChangeLeagueState(LeagueState state)
	{
		// Notifications are ignored while the panel is inactive. OnEnable replays the current
		// state, so the panel catches up when it is shown.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		_leagueState = state;
		OnNotify_UpdateLeagueCloseTime(Singleton<CastleDefenseManager>.Instance.preLeagueCloseTime, Singleton<CastleDefenseManager>.Instance.preLeagueCalculationTime);
	}

	/// <summary>
	/// The clock is drawn according to the _leagueState stored by the last state change handled
	/// while the panel was active.
	/// </summary>
	public void OnNotify_UpdateLeagueCloseTime(long closeTime, long calculationTime)
	{
		switch (_leagueState)
		{
			case LeagueState.InPlay:
				{
					// 파괴 시 null체크 x
					digitalClock.SetValue(closeTime);
				}
				break;
			case LeagueState.Calculation:
				{
					// 리그 종료 후 계산 과정
					digitalClock.SetValue(0);

					// TimeParser is used by first assigning calc_sec and then reading hours, mins
					// and secs, each formatted as two digits.
					TimeParser.calc_sec = calculationTime;
					labelCalculationTime.text = string.Format("{0:00}:{1:00}:{2:00}", TimeParser.hours, TimeParser.mins, TimeParser.secs);
				}
				break;
			case LeagueState.None:
			case LeagueState.Close:
				{
					// 리그 종료 상태
					digitalClock.SetValue(0);
				}
				break;
		}
	}

	/// <summary>
	/// A ranking change refreshes the rank, best score, grade icon and league text.
	/// </summary>
	public void OnNotify_ChangeLeagueRanking()
    {
        InitLeagueInfo();
    }
}
