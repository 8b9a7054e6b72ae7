/*
 * Shows a timed league banner for castle defense. Awake fills two icon textures and a name label
 * from the grade data for the player's league grade, plays the show tweens, and schedules the hide
 * tweens after destroyDelay seconds. Closing, from a notification or the Android back button,
 * removes this UI and then enters castle defense when that manager exists.
 */
using ProjectA;
using UnityEngine;

public class UI_DefLeagueEnterAlarm : UIBase 
{
	public UITexture textureLeagueIcon;
	public UITexture textureLeagueCoverIcon;
	public UILabel labelLeagueName;
	public TweensPlayer tweensPlayer;
	public float destroyDelay = 2.0f;

	private void Awake()
	{
		Init();

		tweensPlayer.PlayTween_Children(UITweener.ActionType.Show);

		// Invoke finds the method by its name string, so this string must stay in step with
		// PlayHide.
		Invoke("PlayHide", destroyDelay);
	}

	private void Init()
	{
		CombatGradeData combatGradeData = Singleton<GameDataManager>.Instance.CombatGradeDataHandler.GetData(Singleton<NetDataManager>.Instance.CastleDefense.leagueGrade);

		// With no grade data the prefab's textures and text stay as they are, but the tweens still
		// run.
		if( null == combatGradeData)
		{
			return;
		}

		textureLeagueIcon.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(combatGradeData.icon);
		textureLeagueCoverIcon.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(combatGradeData.coverIcon);
		labelLeagueName.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(16204, combatGradeData.name, Singleton<NetDataManager>.Instance.CastleDefense.leagueCode);
	}

	private void PlayHide()
	{
		tweensPlayer.PlayTween_Children(UITweener.ActionType.Hide);
	}

	private void DestorySelf()
	{
		Singleton<UIManager>.Instance.DestroyUI(GDEUIType.DefLeagueEnterAlarm.ToString());
	}

	public void OnNotify_Close()
	{
		DestorySelf();
        if (Singleton<CastleDefenseManager>.IsExistInstance()){
            Singleton<CastleDefenseManager>.Instance.EnterCastleDefense();
        }
	}

	public override bool AndroidBackButton()
	{
		OnNotify_Close();
		return true;
	}

	#region override

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	#endregion
}
