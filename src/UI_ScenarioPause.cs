/*
 * Pause overlay for a stage. It freezes game time as soon as it wakes and fades out the top stage
 * UI. It then fills in the stage name, the stage number and up to two clear-condition rows with
 * achieved or failed marks. Continue, the Android back button and a confirmed give-up all go
 * through Hide. Hide releases the time-scale request, fades this panel out and destroys it through
 * UIManager once the fade ends. It also fades the top stage UI back in and reactivates the pause
 * button. The time-scale key is the state that Show, Hide and OnDestroy share.
 */
using UnityEngine;

public class UI_ScenarioPause : UIBase
{
	public UILabel labelStageID;
	public UILabel labelStageName;
	
	// condition list
	public UILabel labelCondition1;
	/// <summary>
	/// Row 1 holds the clear-condition entry when the stage has one, otherwise the score entry. Row
	/// 2 is used only for the score entry, and only when row 1 is already taken.
	/// </summary>
	public UILabel labelCondition2;
	public UISprite imageConditionComplete1;
	public UISprite imageConditionComplete2;
	public UISprite imageConditionFail1;
	public UISprite imageConditionFail2;
	
	// private
	private StageData	_stageData = null;
	/// <summary>
	/// Key returned by TimeManager.SetTimeScale for the freeze this panel requested; it must go
	/// back through ReleaseTimeScale. OnDestroy releases it whenever it is non-zero, which is why
	/// Hide zeroes it after releasing.
	/// </summary>
	private int			_timeScaleKey = TimeManager.None_TimeKey;
	
	//==================================================================================
	// UIPanel
	public UIPanel Panel{get; private set;}

	//==================================================================================
	// UIBase override
	public override void Awake()
	{
		base.Awake();

		Panel = GetComponent<UIPanel>();
		// Calling Show from Awake freezes time the moment the overlay is created, before Start
		// fills in the labels.
		Show();
	}
	
	private void Start ()
	{
		_stageData = Singleton<StageManager>.Instance.currentStageData;
		// Without current stage data, Start fills no label and no condition row, so they keep
		// their prefab contents.
		if(_stageData == null)
			return;

		labelStageName.text = _stageData.name;

		// mission
		if(Singleton<PlayDataManager>.Instance.IsMissionModeBattle)
			labelStageID.gameObject.SetActive(false);
		else
		{
			// show stage
			string stageName =
				GameDataManager.Instance.textDataHandler.GetText(
					518,
					PlayDataManager.Instance.CurrentThemeID,
					_stageData.orderId
					);

			// Text 518 is filled with the current theme ID and the stage's order ID; mission-mode
			// battles hide this label instead.
			labelStageID.text = stageName;
		}

		// condition list
		UpdateConditionState();
	}

	//==================================================================================
	// Public
	public void Show()
	{
		// Releasing the key held from an earlier Show first keeps a repeated Show from leaving an
		// older freeze request behind.
		TimeManager.Instance.ReleaseTimeScale(_timeScaleKey);
		_timeScaleKey = TimeManager.Instance.SetTimeScale(0f);
		ShowTopStageUI(false);
	}
	
	public void Hide()
	{
		TimeManager.Instance.ReleaseTimeScale(_timeScaleKey);
		// The panel fades from alpha 1 to 0, and OnNotify_AlphaFinished destroys this UI when the
		// fade ends. The time scale is released before the fade starts.
		UIAlphaProcessor.Instance.AddUI(Panel, 1f, 0f, -3f, OnNotify_AlphaFinished);
		_timeScaleKey = 0;
		
		ReleseUIBase();
		ShowTopStageUI(true);
		
		UIBase pauseButton = UIManager.Instance.GetUI("PauseButton");
		if(null != pauseButton)
			pauseButton.gameObject.SetActive(true);
	}
	
	//==================================================================================
	// Private
	private void UpdateConditionState()
	{
		// Both checks count as achieved when the target is met exactly: with a clear score of
		// 5000, a score of 5000 already passes, and the clear count works the same way.
		bool scoreLabelAchieved = _stageData.clearScore <= Singleton<StageManager>.Instance.GetScore();
		bool clearConditionLabelAchieved = _stageData.scenarioClearCount <= Singleton<StageManager>.Instance.GetClearCount();
		
		imageConditionFail1.gameObject.SetActive(false);
		imageConditionFail2.gameObject.SetActive(false);
		imageConditionComplete1.gameObject.SetActive(false);
		imageConditionComplete2.gameObject.SetActive(false);
		labelCondition1.gameObject.SetActive(false);
		labelCondition2.gameObject.SetActive(false);
		
		// conditionNum counts the rows used, which decides whether the score goes in row 1 or row
		// 2. conditionNumForDialog is the number printed before each entry and advances only after
		// a clear condition with text. With a texted clear condition and clearScore 5000, the
		// condition is numbered 1 in row 1 and the score 2 in row 2. With text ID 0, row 1 keeps
		// its marks but has empty text, and the score in row 2 is numbered 1.
		int conditionNum = 0;
		int conditionNumForDialog = 1;
		
		if(_stageData.clearCondition != (int)EStageClearConditionType.None)
		{
			if(_stageData.clearConditionTextID != 0)
			{
				labelCondition1.text = string.Format(GameDataManager.Instance.textDataHandler.GetText(368),
				    conditionNumForDialog,
				    GameDataManager.Instance.textDataHandler.GetText(_stageData.clearConditionTextID)
				    );
				
				++conditionNumForDialog;
			}
			else
				labelCondition1.text = string.Empty;
			
			imageConditionFail1.gameObject.SetActive(!clearConditionLabelAchieved);
			imageConditionComplete1.gameObject.SetActive(clearConditionLabelAchieved);
			
			labelCondition1.gameObject.SetActive(true);
			++conditionNum;
		}
		
		if(_stageData.clearScore != 0)
		{
			if(conditionNum == 0)
			{
				labelCondition1.text = string.Format(GameDataManager.Instance.textDataHandler.GetText(368),
				    conditionNumForDialog,
				    GameDataManager.Instance.textDataHandler.GetText(551, _stageData.clearScore)
				    );
				
				imageConditionFail1.gameObject.SetActive(!scoreLabelAchieved);
				imageConditionComplete1.gameObject.SetActive(scoreLabelAchieved);
				
				labelCondition1.gameObject.SetActive(true);
			}
			else
			{
				labelCondition2.text = string.Format(GameDataManager.Instance.textDataHandler.GetText(368),
				    conditionNumForDialog,
				    GameDataManager.Instance.textDataHandler.GetText(551, _stageData.clearScore)
				    );
				
				imageConditionFail2.gameObject.SetActive(!scoreLabelAchieved);
				imageConditionComplete2.gameObject.SetActive(scoreLabelAchieved);
				
				labelCondition2.gameObject.SetActive(true);
			}
			
			++conditionNum;
		}
		
		// When the stage has neither a clear condition nor a clear score, row 1 shows text 3059
		// and its mark still follows the score check.
		if(conditionNum == 0)
		{
			labelCondition1.text = string.Format(GameDataManager.Instance.textDataHandler.GetText(368),
			    conditionNumForDialog,
			    GameDataManager.Instance.textDataHandler.GetText(3059)
			    );
			
			imageConditionFail1.gameObject.SetActive(!scoreLabelAchieved);
			imageConditionComplete1.gameObject.SetActive(scoreLabelAchieved);
			
			labelCondition1.gameObject.SetActive(true);
		}
	}
	
	private void ShowTopStageUI(bool isShow)
	{
		// Any running fade on the top stage UI is removed first, so a show fade and a hide fade
		// never run on it at the same time.
		UIAlphaProcessor.Instance.Remove(UIManager.Instance.topStageUI.gameObject);
		
		if(isShow)
		{
			// The UI is activated before it fades in from 0 to 1. When hiding, it is deactivated
			// only after its fade to 0 finishes, in OnNotify_TopStageHideFinished.
			UIManager.Instance.topStageUI.gameObject.SetActive(true);
			UIAlphaProcessor.Instance.AddUI(UIManager.Instance.topStageUI, 0f, 1f, 5f, null);
		}
		else
		{
			UIAlphaProcessor.Instance.AddUI(UIManager.Instance.topStageUI, 1f, 0f, -5f, OnNotify_TopStageHideFinished);
		}
	}


	//==================================================================================
	// NGUI callback
	public void OnNotify_Continue()
	{
		Hide();
	}

	public void OnNotify_GiveUp()
	{
		// The message box calls back by method name on this GameObject, so the two private
		// handlers below must keep these exact names.
		UIManager.Instance.MessageBox(GameDataManager.Instance.messageDataHandler.GetMessage(634), gameObject, "OnNotify_GiveUp_OK", "OnNotify_GiveUp_Cancel", true);
	}
	
	private void OnNotify_GiveUp_OK()
	{
		// Giving up flags the stage and the tutorial, leaves the tutorial scene and then closes
		// the overlay the same way Continue does.
		StageManager.Instance.StagePlayGiveUp = true;
		TutorialManager.Instance.ClearTutorialObjects = true;
		TutorialManager.Instance.StopTutorial = true;
		TutorialManager.Instance.LeaveScene();
		
		Hide();
	}
	
	private void OnNotify_GiveUp_Cancel()
	{}
	
	private void OnNotify_AlphaFinished(UIRect ui, float finalAlpha)
	{
		UIManager.Instance.DestroyUI("ScenarioPause");
	}

	private void OnNotify_TopStageHideFinished(UIRect ui, float finalAlpha)
	{
		if(UIManager.Instance.topStageUI.gameObject.activeSelf)
			UIManager.Instance.topStageUI.gameObject.SetActive(false);
	}
	
	//==================================================================================
	// Unity callback
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Releases the freeze if the overlay is destroyed without going through Hide, so time is
		// not left frozen by this panel.
		if(0 != _timeScaleKey)
		{
			TimeManager.Instance.ReleaseTimeScale(_timeScaleKey);
			_timeScaleKey = 0;
		}
	}
	
	public override bool AndroidBackButton()
	{
		// The back button behaves exactly like Continue.
		OnNotify_Continue();
		return true;
	}
}
