/*
 * Reinforcement offer window. Init fills in the soldier and ruby counts. Show pauses game time,
 * switches to a bonus BGM when one is configured, and opens the in-game shop HUD if none is open;
 * Hide undoes these steps. The buttons and the Android back key pass the player's choice to the
 * stage manager.
 */
using UnityEngine;

public class UI_AugmentationForces : UIBase
{
    public const string UIName = "AugmentationForces";
    public UIPanel panel;

	public UILabel labelSoldierCount;
	public UILabel labelRubyCount;

	private int timerID = 0;
	private string preBGMName;
    
    UIBase _InGameShopHUD;

    public void Init(int soldierCount, int rubyCount)
    {
        if (this.labelSoldierCount != null)
            this.labelSoldierCount.text = soldierCount.ToString();
        
        if (this.labelRubyCount != null)
        {
            this.labelRubyCount.text = rubyCount.ToString();

            // The ruby cost turns red when the player holds fewer rubies than it.
            if (PlayDataManager.Instance.UserData.ruby < rubyCount)
                this.labelRubyCount.color = Color.red;
        }
    }

	public void Show()
	{
		// The returned id is kept so that Hide releases this exact time-scale request.
		timerID = Singleton<TimeManager>.Instance.SetTimeScale(0.0f);

		if (!string.IsNullOrEmpty(SoundManager.Instance.settingVariable.BonusSoldierBGMName))
		{
			preBGMName = Singleton<SoundManager>.Instance.CurrentBGMName;
			Singleton<SoundManager>.Instance.PlayBGM(SoundManager.Instance.settingVariable.BonusSoldierBGMName);
		}

		// The HUD is created here, and later destroyed by Hide, only when it was not already open.
		if (Singleton<UIManager>.Instance.GetUI("InGameShopHUD") == null)
			_InGameShopHUD = Singleton<UIManager>.Instance.CreateUI("InGameShopHUD", true, true, Singleton<UIManager>.Instance.topStageWindowUI.transform);
	}

	public void Hide(bool playBGM)
	{
		Singleton<TimeManager>.Instance.ReleaseTimeScale(this.timerID);
		this.timerID = 0;

		Singleton<UIManager>.Instance.DestroyUI("AugmentationForces");
		
		// With playBGM set, the track saved in Show resumes; that track is saved only when a bonus
		// BGM name was configured.
		if(playBGM) 
			Singleton<SoundManager>.Instance.PlayBGM(preBGMName);
		else
			Singleton<SoundManager>.Instance.StopBGM();

		if(_InGameShopHUD != null)
		{
			Singleton<UIManager>.Instance.DestroyUI("InGameShopHUD");
			_InGameShopHUD = null;
		}
	}

    public void OnClickCancel()
    {
		Singleton<StageManager>.Instance.OnReinforcementNo();
    }

	public void OnClickOk()
	{
		Singleton<StageManager>.Instance.OnReinforcementYes(this);
	}

	public override bool AndroidBackButton()
	{
		this.OnClickCancel();

		return true;
	}
}
