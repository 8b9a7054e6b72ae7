/*
 * Coordinates tutorial runtime state. It holds the time-scale keys taken from TimeManager for
 * dialogs, tutorial boxes and pauses, tracks spawned effect objects by key, and keeps a list of
 * arrow soldier Player components. LeaveScene and level loads destroy the tracked effects, and
 * LeaveScene also releases the held keys. While time is stopped, Update advances the effects'
 * particles and animations by unscaled time so they keep playing. Completion checks read stage
 * progress and bit-flag states from PlayDataManager, and PlayTutorial instantiates a tutorial
 * prefab and starts its TutorialObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProjectA;

public class TutorialManager : Singleton<TutorialManager>
{
    #region Variables

    /// <summary>
    /// Created in Awake, so the effect methods rely on Awake having run first.
    /// </summary>
    private Dictionary<int, GameObject> _effectMap;
    private List<Player> _arrowSoldierList = new List<Player>();

    #endregion Variables
    //--------------------------------------------
    #region Get/Set
    public int DialogTimerKey { get; set; }

    public int TutorialBoxTimerKey { get; set; }
	
    public int GamePauseTimerKey { get; set; }
    
	public bool StopTutorial { get; set; }

    public bool ClearTutorialObjects { get; set; }

    public bool TutorialInventoryEnable { get; private set; }

	/// <summary>
	/// At 0 or below any stage can be selected in tutorial mode; a positive value allows only that
	/// stage.
	/// </summary>
	public int TutorialSelectableStageID = 0;
	public bool TutorialConquestAdjacentMyArea_SelectEnable = false;
	
	/// <summary>
	/// Values 1 and 2 make ScenarioGuide1 or ScenarioItemGuide report as incomplete.
	/// </summary>
	public    int		TutorialNeedPlay_Develop = 0;

	/// <summary>
	/// -1 means no item is forced; any other value is the only item index accepted in tutorial
	/// mode.
	/// </summary>
	public int TutorialStageEnterRegisterItem = -1;
    #endregion // Get/Set
    
    //--------------------------------------------
    #region MonoBehavior
    protected override void Awake()
    {
        base.Awake();
        _effectMap = new Dictionary<int, GameObject>();
        GamePauseTimerKey = 0;
    }

    public bool HasEffect(int key)
    {
        return _effectMap.ContainsKey(key);
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so check HasEffect first when a key may already be
    /// in use.
    /// </summary>
    public void RegisterEffect(int key, GameObject effect)
    {
        _effectMap.Add(key, effect);
    }

    public void RemoveEffect(int key)
    {
        _effectMap.Remove(key);
    }

    public GameObject GetEffect(int key)
    {
        // The indexer throws KeyNotFoundException for a key that was never registered.
        return _effectMap[key];
    }
    #endregion // MonoBehavior

    //--------------------------------------------
    #region Methods
    public void EndDialog()
    {
        // ReleaseTimeScale ignores key 0, so this does nothing to the time scale when no dialog
        // key is held.
        TimeManager.Instance.ReleaseTimeScale(DialogTimerKey);
        DialogTimerKey = 0;
    }

    public void EndTutorialBox()
    {
        // The key is not cleared here, so LeaveScene still sees it as non-zero and passes it to
        // ReleaseTimeScale.
        TimeManager.Instance.ReleaseTimeScale(TutorialBoxTimerKey);
    }

    public void LeaveScene()
    {
        // Each held key is released before all three are zeroed, and then every tracked effect is
        // destroyed and forgotten.
        if (DialogTimerKey != 0)
            TimeManager.Instance.ReleaseTimeScale(DialogTimerKey);

        if (TutorialBoxTimerKey != 0)
            TimeManager.Instance.ReleaseTimeScale(TutorialBoxTimerKey);

        if (GamePauseTimerKey != 0)
            TimeManager.Instance.ReleaseTimeScale(GamePauseTimerKey);

        DialogTimerKey = 0;
        GamePauseTimerKey = 0;
        TutorialBoxTimerKey = 0;

        foreach (GameObject effect in _effectMap.Values)
        {
            UnityEngine.Object.Destroy(effect);
        }

        _effectMap.Clear();
    }

    public void AddArrowSoldier(GameObject soldier)
    {
        // Stores the soldier's Player component, not the GameObject.
        _arrowSoldierList.Add(soldier.GetComponent<Player>());
    }

    public List<Player> GetArrowSoldierList()
    {
        return _arrowSoldierList;
    }

    public void ClearArrowSoldierList()
    {
        _arrowSoldierList.Clear();
    }

    private void Update()
    {
        // Runs only while the game is paused (timeScale near 0); at any other scale the effects
        // advance by themselves.
        if (!MathUtil.NearlyEqual(0f, Time.timeScale))
        {
            return;
        }

        foreach (GameObject effect in _effectMap.Values)
        {
            ParticleSystem[] particleSystemList = effect.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem particleSystem in particleSystemList)
            {
                // Simulate with restart false moves each particle system forward by the unscaled
                // frame time.
                particleSystem.Simulate(TimeManager.GetUnscaledDeltaTime(), false, false);
            }

            Animation[] animationList = effect.GetComponentsInChildren<Animation>();
            foreach (Animation anim in animationList)
            {
                if (null == anim.clip)
                {
                    continue;
                }

                // Only the default clip's state is advanced; other clips on the Animation keep
                // their time.
                if (null != anim[anim.clip.name])
                {
                    anim[anim.clip.name].time += TimeManager.GetUnscaledDeltaTime();
                }
            }
        }
    }

    private void OnLevelWasLoaded()
    {
        // The effects belong to the scene being left, so each level load destroys them and empties
        // the map.
        if (_effectMap.Count == 0)
        {
            return;
        }

        foreach (var effect in _effectMap)
        {
            Destroy(effect.Value);
        }

        _effectMap.Clear();
    }

    public void SetTutorialInventoryEnable(bool enable)
    {
        // A repeat call with the same value does nothing, so tutorial gold and inventory are set
        // up only on a change.
        if (TutorialInventoryEnable == enable)
            return;

        TutorialInventoryEnable = enable;

        if (enable == true)
        {
            ClientConstantTutorialData tutorialData = GameDataManager.Instance.ClientConstant.constantData.Tutorial;
            
            PlayDataManager.Instance.UserData.tutorialGold = tutorialData.PlayerGold;
            // Gold is always copied, but the inventory is replaced only when the constant list has
            // entries; otherwise it keeps its earlier value.
            if (tutorialData.list != null && tutorialData.list.Count > 0)
            {
                cItemInfo[] inventory = new cItemInfo[tutorialData.list.Count];
                for (int i = 0; i < tutorialData.list.Count; i++)
                {
                    inventory[i] = new cItemInfo();
                    inventory[i].itemGuid = tutorialData.list[i].ItemGuid;
                    inventory[i].itemCount = tutorialData.list[i].ItemCount;
                }
                PlayDataManager.Instance.UserData.tutorialScenarioInventory = inventory;
            }
        }
        else
        {
            PlayDataManager.Instance.UserData.tutorialGold = 0;
            PlayDataManager.Instance.UserData.tutorialScenarioInventory = null;
        }
    }
    
    public void PlayTutorial_CastleDefenseLobby()
    {
        PlayTutorial("Tutorial_CastleDefenseLobby", true);
    }

    public void PlayTutorial_CastleDefenseBarrack()
    {
        PlayTutorial("Tutorial_CastleDefenseBarrack", true);
    }

	public bool PlayTutorial(string tutorialName, bool uiTutorial = false)
	{
        // Returns false when the prefab cannot be loaded or instantiated or has no TutorialObject,
        // inactive children included.
        GameObject originalTutorial = ProjectA.Util.ResourceLoad<GameObject>(ResourceType.Anything, "1.Prefabs/9.Tutorial", tutorialName);
        if (null == originalTutorial)
        {
            return false;
        }

        GameObject tutorial = GameObject.Instantiate(originalTutorial) as GameObject;
        if (null == tutorial)
        {
            return false;
        }
        // UI tutorials are parented under UIManager and given a unit scale so they sit in UI
        // space.
        if (uiTutorial)
        {
            tutorial.transform.parent = UIManager.Instance.transform;
            tutorial.transform.localScale = Vector3.one;
        }

        TutorialObject tutorialObject = tutorial.GetComponentInChildren<TutorialObject>(true);
        if (null == tutorialObject)
        {
            return false;
        }

        tutorialObject.Execute();
		
		// The stop flag and tutorial mode are set only after Execute has been called.
		StopTutorial = false;
		
		PlayDataManager.Instance.IsTutorialMode = true;
		
		return true;
    }

    public bool IsTutorialComplete_ScenarioGuide1()
    {
		if (TutorialNeedPlay_Develop == 1) return false; // 개발자 강제로 튜토리얼 본다.

        // Stage order 1 counts as done after any best clear or any attempt, and reaching that
        // result also records the state in PlayDataManager.
        cUnlockedStageInfo findUnlockStageInfo = FindUnlockedStageInfo(1);

        if (findUnlockStageInfo != null)
        {
            if ((findUnlockStageInfo.bestClearingTypeEver > 0) ||
                (findUnlockStageInfo.challengeCount > 0))
            {
                PlayDataManager.Instance.AddTutorialState(TutorialState.ScenarioGuide1);
                return true;
            }
        }

        return false;
    }
    
    public bool IsTutorialComplete_ScenarioItemGuide()
    {
		if (TutorialNeedPlay_Develop == 2) return false; // 개발자 강제로 튜토리얼 본다.

        // Uses the first configured item-tutorial stage; unlike ScenarioGuide1, only a clear
        // counts, not an attempt.
        cUnlockedStageInfo findUnlockStageInfo = FindUnlockedStageInfo(GameDataManager.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[0]);

        if (findUnlockStageInfo != null)
        {
            if ( findUnlockStageInfo.bestClearingTypeEver > 0 )
            {
                PlayDataManager.Instance.AddTutorialState(TutorialState.ScenarioItemGuide);
                return true;
            }
        }

        return false;
    }

    public bool IsTutorialComplete_ScenarioGuide3() // 튜토리얼 강제로 다시 보기 체크용
    {
        // A pending replay flag makes this guide report as incomplete so it plays again.
        if(PlayDataManager.Instance.IsScenarioCompleteGuide_Reserve) return false;

		return true;
    }

    public bool IsTutorialComplete_InGameItemGuide() // 튜토리얼 강제로 다시 보기 체크용
    {
		if(PlayDataManager.Instance.IsInGameItemGuide_Reserve) return false;

		return true;
    }

    public bool IsTutorialComplete_InGameItemGuide1()
    {
        // Guides 1 to 3 compare recorded tutorial progress with the item-tutorial stage orders at
        // indexes 0, 1 and 2, so that array needs at least three entries.
        return (PlayDataManager.Instance.UserData.tutorialCompleteStageOrderId >= GameDataManager.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[0]);
    }

    public bool IsTutorialComplete_InGameItemGuide2()
    {
        return (PlayDataManager.Instance.UserData.tutorialCompleteStageOrderId >= GameDataManager.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[1]);
    }

    public bool IsTutorialComplete_InGameItemGuide3()
    {
        return (PlayDataManager.Instance.UserData.tutorialCompleteStageOrderId >= GameDataManager.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[2]);
    }

    public bool IsTutorialComplete_CastleDefense(TutorialState_CastleDefense state)
    {
        TutorialState_CastleDefense tutorialState = (TutorialState_CastleDefense)PlayDataManager.Instance.GetTutorialState_CastleDefense();
        // Every bit of state has to be set, so a combined flag counts as complete only when all
        // its parts are.
        return ((tutorialState & state) == state);
    }

    public void SetTutorialComplete_CastleDefense(TutorialState_CastleDefense state, bool complete = true)
    {
        TutorialState_CastleDefense tutorialState = (TutorialState_CastleDefense)PlayDataManager.Instance.GetTutorialState_CastleDefense();
        if (complete)
        {
            // Sets or clears just these bits and writes the whole mask back, keeping the other
            // flags; clearing 0b0100 from 0b0101 leaves 0b0001.
            tutorialState |= state;
        }
        else
        {
            tutorialState &= ~state;
        }
        PlayDataManager.Instance.SetTutorialState_CastleDefense((int)tutorialState);
    }

    public bool IsTutorialComplete_Gamble(TutorialState_Gamble state)
    {
        TutorialState_Gamble tutorialState = (TutorialState_Gamble)PlayDataManager.Instance.GetTutorialState_Gamble();
        // Same all-bits test as for castle defense, on the gamble mask.
        return ((tutorialState & state) == state);
    }

    public void SetTutorialComplete_Gamble(TutorialState_Gamble state, bool complete = true)
    {
        TutorialState_Gamble tutorialState = (TutorialState_Gamble)PlayDataManager.Instance.GetTutorialState_Gamble();
        if (complete)
        {
            tutorialState |= state;
        }
        else
        {
            tutorialState &= ~state;
        }
        PlayDataManager.Instance.SetTutorialState_Gamble((int)tutorialState);
    }

    public bool IsTutorialComplete_Boss(TutorialState_Boss state)
    {
        TutorialState_Boss tutorialState = (TutorialState_Boss)PlayDataManager.Instance.GetTutorialState_Boss();
        // Same all-bits test, on the boss mask.
        return ((tutorialState & state) == state);
    }

    public void SetTutorialComplete_Boss(TutorialState_Boss state, bool complete = true)
    {
        TutorialState_Boss tutorialState = (TutorialState_Boss)PlayDataManager.Instance.GetTutorialState_Boss();
        if (complete)
        {
            tutorialState |= state;
        }
        else
        {
            tutorialState &= ~state;
        }
        PlayDataManager.Instance.SetTutorialState_Boss((int)tutorialState);
    }

	public bool IsTutorial_SelectableStageID(int stageID)
	{
		if(PlayDataManager.Instance.IsTutorialMode)
		{			
			// Outside tutorial mode every stage is allowed.
			if(Instance.TutorialSelectableStageID > 0 &&	// 튜토리얼에서 지정됨
			Instance.TutorialSelectableStageID != stageID) return false;
		}

		return true;
	}

	public bool IsTutorialMode_RegisterItem(int itemIndex)
	{
		if(PlayDataManager.Instance.IsTutorialMode)
		{			
			// 튜토리얼에서 아이템을 강제 지정했는데 그게 이게 아닐 때
			if(TutorialStageEnterRegisterItem != -1 &&	
				TutorialStageEnterRegisterItem != itemIndex) return false;
		}

		return true;
	}

    /// <summary>
    /// Maps a stage order number to a stage id through the stage table and then asks for its unlock
    /// info; returns null when PlayDataManager does not exist or no stage has that order.
    /// </summary>
    public cUnlockedStageInfo FindUnlockedStageInfo(int stageOrderID)
    {
        if (PlayDataManager.IsExistInstance() == false)
            return null;

        StageData stage = GameDataManager.Instance.StageTable.GetStageData_OrderID(stageOrderID);
        if (stage == null)
            return null;

        return PlayDataManager.Instance.GetUnlockedStageInfo(stage.id);
    }
    #endregion
}
