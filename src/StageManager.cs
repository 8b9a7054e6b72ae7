/*
 * Drives one stage of play as a scene-wide singleton. LoadStage resets the counters, reads the
 * Stage object's setup and initialises the attached sub-systems. PlayStart switches the play type
 * to Play, and the per-frame UpdateStage then ticks those sub-systems, spawns a random box once
 * and polls CheckStageClear. A Success result goes through LastAction to either StageClear or a
 * final reward-soldier shot, while a sustained Fail result may first open a paid reinforcement
 * offer and then reaches StageFail. Both endings meet in SendFinishPacket, which builds a finish
 * request for the server that depends on the mode. The class also keeps the score, gold and kill
 * tallies that LoadStage zeroes, along with stage switches, cached materials and the bomb and
 * lightning item effects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// StageManager is a Singleton&lt;StageManager&gt;; other code reaches it through
/// StageManager.Instance, and several methods here also call back through Instance rather than
/// through this.
/// </summary>
public class StageManager : Singleton<StageManager> {
	/// <summary>
	/// Used both as a percentage divisor and as a bound: DamageAll rolls against Random.Range(0,
	/// 100) and raises the damage font limit to it, and RequestReinforcement divides the bonus
	/// soldier amount by it.
	/// </summary>
	const int SoldierPerHero = 100;
	public const int PlayCountForReinforcement = 3;

	//==============================================================
	// Setting Var
	//==============================================================
	public StageManagerSettingVar settingVariable;

	//==============================================================
	// Stage Property Start
	//==============================================================
	public StageSettingVariable stageSettingVariable = new StageSettingVariable();
	public StageBattleVariable stageBattleVariable = new StageBattleVariable();
	//
	// Stage Property End
	//==============================================================

	public int stageId;
	/// <summary>
	/// Scene roots found by name in LoadStage; stage_UnitRoot_DynamicUnits becomes the parent of
	/// trails detached from non-pooled units in TrailRemover.
	/// </summary>
	public GameObject stage;
	public GameObject stage_UnitRoot_DynamicUnits;
	public GameObject stage_TriggerRoot;
	/// <summary>
	/// Lowest challenge count at which a failed Normal stage offers reinforcement outside the Unity
	/// test run; UpdateStage compares it with currentStageChallengeCount.
	/// </summary>
	public int minChallengeCountForBonusSoldier;

	//==============================================================
	// Public Method
	//==============================================================
	public StageData currentStageData { get; private set; }
	/// <summary>
	/// -1 means no stage is loaded; OnLeaveScene sets it back, and SendFinishPacket sends nothing
	/// while it holds -1.
	/// </summary>
	public int currentStageId = -1;
	/// <summary>
	/// Reset to 1 in LoadStage, then replaced by the user's stored challenge count for this stage
	/// if one is found.
	/// </summary>
	public int currentStageChallengeCount = 1;
	public StagePhase stagePhase { get; private set; }
	public StageMode stageMode{ get; private set; }

	/// <summary>
	/// Holds the play type in force before PlayPause, so that PlayPauseRecovery can restore it.
	/// </summary>
	private EStagePlayType _prevPlayType;
	private EStagePlayType _playType;

	/// <summary>
	/// _stageTime grows only while IsPlaying is true and is compared with _spawnRandomBoxTime.
	/// _currentFailCheckTime counts how long CheckStageClear has kept returning Fail; UpdateStage
	/// acts on the fail only once it exceeds _failCheckTime.
	/// </summary>
	private float _stageTime;
	private float _currentFailCheckTime;
	private float _failCheckTime = 0.5f;

	/// <summary>
	/// Soldier counts reported in the Normal finish packet; they are set when the stage is cleared,
	/// raised by the final reward shot and zeroed by StageFail.
	/// </summary>
	int _stageClearSurvivedSoldierCount;
	int _stageClearWaitingSoldierCount;

	/// <summary>
	/// Item guid gained from random boxes, reported as gainedItemGuidFromRandomBoxSoFar in the
	/// finish packet.
	/// </summary>
	int _gainedItemGuidFromRandomBox;
	int _gold;
	int _score;
	int _uiScore;
	int _clearCount;
	bool _StagePlayGiveUp = false;

	/// <summary>
	/// _isSpawnRandomBox limits the random box spawn to one per load; _spawnRandomBoxTime is the
	/// stage time, rolled in PlayStart, after which that spawn happens.
	/// </summary>
	bool _isSpawnRandomBox;
	float _spawnRandomBoxTime;

	// FailWait
	float _failWaitTime;

	/// <summary>
	/// Sound played by SuccessLastAttack; it is created in Awake, which also asks for its ID before
	/// first use.
	/// </summary>
	SoundInfo _lastActionSound;

	StageObjSystem _stageObjSystem;
	StageTriggerSystem _stageTriggerSystem;
	StageWaveSystem _stageWaveSystem;
	StageBossSystem _stageBossSystem;
	StageItemBuffSystem _stageItemBuffSystem;
	StageBuffSystem _stageBuffSystem;
	StageCinematicSystem _stageCinematicSystem;

	bool _startImmediately;
	ScenarioSetup _scenarioSetup;

	public delegate void NotifyEvent();
	public delegate void NotifyPhaseChanged(StagePhase phase);
	public NotifyEvent OnStartGameEvent;	//stage가 시작되었을때 호출되는 이벤트
	public NotifyPhaseChanged OnPhaseChanged;
	public NotifyEvent OnCinematicComplete;
	public delegate void ScoreUpdateEvent();
	public event ScoreUpdateEvent ScoreUpdateListener;
	public Action OnStageLoaded;
	public Action OnStageClearSuccessEvent;
	public Action OnStageFinished;
	/// <summary>
	/// Set true by LoadStage and false by OnLeaveScene; read through IsLoadStage.
	/// </summary>
	public bool _loadStage;
	/// <summary>
	/// Stores the restoreTime from SuccessLastAttack; LoadStage zeroes it.
	/// </summary>
	float _lastActionDuration;

	public bool StagePlayGiveUp{
		get{
			return this._StagePlayGiveUp;
		}
		set{
			// Raising the give-up flag while not playing starts play first, because
			// CheckStageClear only reports the give-up Fail when the play type is Play.
			if( value && !IsPlaying() )
			{
				PlayStart();
			}
			this._StagePlayGiveUp = value;
		}
	}

	// def info
	public Action OnNextDefHeroListener;

	// kill, escaped
	private int _killEnemyCount;
	private int _escapedCount;
	private int _usedStrongSoldierCount;

	// boss
	long _bossAttackStartTimeInMillisecs;
	/// <summary>
	/// Boss attack timing in milliseconds taken from DateTime.UtcNow ticks. The start is stamped in
	/// PlayStart and the end when the stage is cleared, and GetBossAttackClearTimeInMillisecs takes
	/// their difference.
	/// </summary>
	long _bossAttackEndTimeInMillisecs;

	/// <summary>
	/// _lightningCoroutineIdx numbers each Lightning run, and only the run holding the latest
	/// number clears _isLightningCoroutine. UsingLightning reads that flag to hold off the
	/// out-of-soldiers fail.
	/// </summary>
	public int _lightningCoroutineIdx;
	public bool _isLightningCoroutine;

	//
	public void Awake() {
		// Runs the Singleton base Awake first, then makes sure each stage sub-system component
		// exists on this GameObject, so those fields are set even when the Stage object is
		// missing.
		base.Awake();

		_stageObjSystem = ProjectA.Util.GetOrAddComponent<StageObjSystem>(gameObject);
		_stageTriggerSystem = ProjectA.Util.GetOrAddComponent<StageTriggerSystem>(gameObject);
		_stageWaveSystem = ProjectA.Util.GetOrAddComponent<StageWaveSystem>(gameObject);
		_stageBossSystem = ProjectA.Util.GetOrAddComponent<StageBossSystem>(gameObject);
		_stageItemBuffSystem = ProjectA.Util.GetOrAddComponent<StageItemBuffSystem>(gameObject);
		_stageBuffSystem = ProjectA.Util.GetOrAddComponent<StageBuffSystem>(gameObject);
		_stageCinematicSystem = ProjectA.Util.GetOrAddComponent<StageCinematicSystem>(gameObject);

		stage = GameObject.Find("Stage");
		_lastActionSound = new SoundInfo("IG_SE_FinalHit");
		_lastActionSound.GetID();
		if(null == stage) return;
		// When a Stage object with a StageSetup exists, this manager keeps the Clone() results of
		// its two variable sets rather than the setup's own fields.
		StageSetup _setup = stage.GetComponent<StageSetup>();
		if(_setup != null ) {
			stageSettingVariable = _setup.stageSettingVariable.Clone();
			stageBattleVariable = _setup.stageBattleVariable.Clone();
		}
	}

	public void Start() {
		// Registers the test handler and marks the phase Ready. The stage is loaded here only in
		// the Unity test run; otherwise LoadStage is left to other callers.
		RegTest();

		stagePhase = StagePhase.Ready;

		if( !PlayDataManager.Instance.startUnityTest ) return;
		stage = GameObject.Find ("Stage");
		if (null == stage) return;
		StageSetup _setup = stage.GetComponent<StageSetup>();
		if(_setup != null ) {
			StageMode _mode = _setup.stageMode;

			// Loads the setup's stageId when the table has it; otherwise it falls back to the
			// table's first entry, and loads nothing if that is also null.
			currentStageData = GameDataManager.Instance.StageTable.GetStageData(_setup.stageId);
			if(currentStageData != null)
			{
				LoadStage(_setup.stageId, _mode);
			}
			else
			{
				currentStageData = GameDataManager.Instance.StageTable.GetStageDataByIndex(0);
				if (currentStageData != null)
				{
					LoadStage(currentStageData.id, _mode);
				}
			}
		}
	}

	//===========================================================================
	// Clear / Fail
	//===========================================================================
	
	public float GetStageTime() {
		return _stageTime;
	}
	
	/// <summary>
	/// Sets the mode, id and data and clears the give-up flag, without resetting any of the
	/// counters or systems that LoadStage resets.
	/// </summary>
	public void SetForceStageData(int stageId, StageMode stageMode)
	{
		this.stageMode = stageMode;
		currentStageId = stageId;
		currentStageData = GameDataManager.Instance.StageTable.GetStageData(stageId);
		StagePlayGiveUp = false;
	}
	
	/// <summary>
	/// ClearedPlay and LastRewardSoldierShot count as playing, so the sub-systems keep updating and
	/// the kill and escape counts keep rising after a clear until play stops.
	/// </summary>
	public bool IsPlaying() {
		if( _playType == EStagePlayType.Play										||
		    _playType == EStagePlayType.ClearedPlay								||
		    _playType == EStagePlayType.LastRewardSoldierShot				)
		{
			return true;
		}
		return false;
	}

	public EStagePlayType GetPlayType() {
		return _playType;
	}

	public SoldierLauncher GetSoldierLauncher()
	{
		return _soldierLauncher;
	}
	
	public ScenarioSetup GetScenarioSetup() {
		return _scenarioSetup;
	}

	public bool IsLoadStage()
	{
		return _loadStage;
	}

	public List<Texture2D> _spriteAtlas = new List<Texture2D>();
	/// <summary>
	/// Adds each texture once; ClearSpriteAtlas later unloads every listed texture with
	/// Resources.UnloadAsset and empties the list.
	/// </summary>
	public void AddSpriteAtlas(Texture2D texture)
	{
		if (_spriteAtlas.Contains(texture) == false)
		{
			_spriteAtlas.Add(texture);
		}
	}
	
	public int GetBossAttackClearTimeInMillisecs(bool current = false)
	{
		// Example: a start of 1,000,000 ms and an end of 1,045,000 ms give 45000. With current
		// true and no end stamp yet, it measures up to now instead. A zero start gives 0, and
		// Math.Max keeps a negative difference at 0.
		if (_bossAttackStartTimeInMillisecs <= 0)
		{
			return 0;			
		}

		if (current == true && _bossAttackEndTimeInMillisecs == 0)
		{
            return Math.Max(0, (int)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond - _bossAttackStartTimeInMillisecs));
		}

        return Math.Max(0, (int)(_bossAttackEndTimeInMillisecs - _bossAttackStartTimeInMillisecs));
	}

	public void ClearSpriteAtlas()
	{
		for (int i = 0; i < _spriteAtlas.Count; ++i)
		{
			Resources.UnloadAsset(_spriteAtlas[i]);
		}
		_spriteAtlas.Clear();
	}


	public void SetLastActionDuration(float lastActionDuration)
	{
		_lastActionDuration = lastActionDuration;
	}

	public void Update() {
		// Per-frame entry point; the delta comes from TimeManager rather than straight from
		// Unity's Time.
		UpdateStage(TimeManager.GetDeltaTime());
	}
	
	//===========================================================================
	// Phase Control
	//===========================================================================
	
	public void SetPhase(StagePhase phase) {
		// Notifies OnPhaseChanged of the new phase; OnLeaveScene nulls the delegate before its own
		// SetPhase call, so listeners do not hear that reset.
		stagePhase = phase;
		if(OnPhaseChanged != null ) 
		{
			OnPhaseChanged(phase);
		}
	}
	
	public void Init() {
		// Removing before adding keeps OnLeaveScene subscribed once, however many times Init runs.
		SceneManager.Instance.OnLeaveSceneEventListener -= OnLeaveScene;
		SceneManager.Instance.OnLeaveSceneEventListener += OnLeaveScene;
	}


	/// <summary>
	/// 256 trigger flags, cleared by LoadStage. An index at or beyond the length reads false, and
	/// writes to it are ignored.
	/// </summary>
	bool [] _stageSwitchs = new bool[256];
	public bool IsOnStageSwitch(int i)
	{
		if (i >= _stageSwitchs.Length)
		{
			return false;
		}
		return _stageSwitchs[i];
	}

	public void SetStageSwitch(int i, bool set)
	{
		if (i < _stageSwitchs.Length)
		{
			_stageSwitchs[i] = set;
		}
	}
	
	public void ClearStageSwitch()
	{
		for (int i = 0; i < _stageSwitchs.Length; ++i)
		{
			_stageSwitchs[i] = false;
		}
	}

	/// <summary>
	/// Trail coroutines for non-pooled units, kept so that OnLeaveScene can stop them.
	/// </summary>
	List<Coroutine> _trailRemoverCoroutineList = new List<Coroutine>();	
	

	/// <summary>
	/// Material cache keyed by resource key; ClearStageMaterial unloads its non-null entries and
	/// empties it.
	/// </summary>
	Dictionary<string, Material> _dicStageMaterials = new Dictionary<string, Material>();

	public StageBuffSystem GetStageBuffSystem()
	{
		return _stageBuffSystem;
	}

	/// <summary>
	/// Returns a cached material, or null when the key is absent and load is false. With load true,
	/// whatever ResourceLoad returns is added under the key, so the next call finds it in the cache
	/// without loading again.
	/// </summary>
	public Material FindStageMaterial(string materialKey, bool load)
	{
		if (_dicStageMaterials.ContainsKey(materialKey) == true)
		{
			return _dicStageMaterials[materialKey];
		}

		if (load == false)
		{
			return null;
		}

		Material mat = ProjectA.Util.ResourceLoad<Material>(GameFramework.Instance.GetResourceType(), materialKey);
		
		_dicStageMaterials.Add(materialKey, mat);
		return mat;
	}

	/// <summary>
	/// The first material stored for a key is kept; a later one with the same key is ignored.
	/// </summary>
	public void AddStageMaterial(string materialKey, Material mat)
	{
		if (_dicStageMaterials.ContainsKey(materialKey) == false)
		{
			_dicStageMaterials.Add(materialKey, mat);
		}
	}


	// OnLastAction 연출 변수
	Vector3 _lastAttackPos;
	/// <summary>
	/// The _lastAttack fields are the zoom parameters that DelayedLastAttack reads.
	/// </summary>
	float _lastAttackWidth;
	float _lastAttackHeight;
	float _lastAttackStartTimeScale;
	float _lastAttackZoomInTimeScale;
	float _lastAttackZoomInDuration;
	float _lastAttackSlowDuration;
	float _lastAttackZoomOutDuration;
	float _lastAttackZoomInfov;
	float _lastAttackDuration;

	public void SuccessLastAttack(Vector3 pos, float width, float height, 
	                              float startTimeScale, float zoomInTimeScale, 
								  float zoomInDuration, float slowDuration, float zoomOutDuration, 
								  float zoomInfov, float duration)
    {
        // The x and y of the position are both clamped to [-width, width]; for example, width 3
        // turns (5, -4) into (3, -3). z is then fixed to the same depth as the zoom position.
        if (pos.x > width)
            pos.x = width;
        if (pos.x < -width)
            pos.x = -width;
        if (pos.y > width)
            pos.y = width;
        if (pos.y < -width)
            pos.y = -width;

		pos.z = -11.0853f;

		const int zoomType_Bomb = 2;
		const int asynchronous = 0;
		Vector3 zoomPos = new Vector3(0, 0, -11.0853f);
		float angle = 60.0f;
		// restoreTime adds the zoom-out and hold times, for example 0.5 + 1.5 = 2.0 seconds. It
		// serves as the zoom's restore time and is also stored as the last-action duration.
		float restoreTime = zoomOutDuration + duration;

        // Zoom = bomb
		CameraManager.Instance.PlayZoom(zoomType_Bomb, pos, zoomInDuration, zoomInfov, zoomPos, restoreTime, angle,
		                                slowDuration, zoomInTimeScale, true, false, asynchronous, true);

        SoundManager.Instance.PlaySound(_lastActionSound.GetID(), false, 1.7f, false);

        StageManager.Instance.SetLastActionDuration(restoreTime);
	}

	void DelayedLastAttack()
	{
		// While the time scale is frozen it returns before cancelling, so any pending Invoke of
		// this method stays scheduled; otherwise it cancels pending calls and replays the zoom
		// from the stored _lastAttack fields.
		if (PlayDataManager.Instance.FreezeTimeScale == true) {
			return;
		}

		CancelInvoke("DelayedLastAttack");

		const int zoomType_Bomb = 2;
		Vector3 zoomPos = new Vector3(0, 0, -11.0853f);
		float angle = 60.0f;

		CameraManager.Instance.PlayZoom(
			zoomType_Bomb,
			_lastAttackPos,
			_lastAttackZoomInDuration,
			_lastAttackZoomInfov,
			zoomPos,
			_lastAttackZoomOutDuration + _lastAttackDuration,
			angle,
			_lastAttackSlowDuration,
			_lastAttackZoomInTimeScale,
			true, false, 0, true
			);
	}
	
	public void ChangeHp(BuffTargetType buffTargetType, DynamicUnit onwer, int buffUserVal, int val1, int val2, int val3, EDeadStateType deadStateType)
	{
		UnitList unitList = (UnitList)_stageObjSystem.GetObjListOfType(EObjType.Unit);		
		List<HashSet<ObjBase>> unitHashSetList = new List<HashSet<ObjBase>>();		
		List<DynamicUnit> targets = new List<DynamicUnit>();

        // Targets are collected by type. The set-wide cases take enabled, living units from the
        // unit list, while EACH_UNIT and DEF_GATE add the owner or the wave gate directly, without
        // those checks.
        switch (buffTargetType)
        {
	        case BuffTargetType.ALL_UNIT :
		        unitHashSetList.Add(unitList.GetUnitHashSet(EUnitType.Player));
		        unitHashSetList.Add(unitList.GetUnitHashSet(EUnitType.Enemy));
			    break;
	        case BuffTargetType.ALL_PLAYER :
		        unitHashSetList.Add(unitList.GetUnitHashSet(EUnitType.Player));
			    break;
	        case BuffTargetType.ALL_ENEMY :
		        unitHashSetList.Add(unitList.GetUnitHashSet(EUnitType.Enemy));
			    break;
	        case BuffTargetType.EACH_UNIT :
		        if (onwer != null)
		        {
			        targets.Add(onwer);
		        }
			    break;
	        case BuffTargetType.DEF_GATE :
		        DynamicUnit target = StageManager.Instance.GetWaveGate();
		        if (target != null)
		        {
			        targets.Add(target);
		        }
			    break;
		}
		
		for (int i = 0; i < unitHashSetList.Count; ++i)
		{
			HashSet<ObjBase> unitHashSet = unitHashSetList[i];
			foreach (ObjBase objBase in unitHashSet)
			{
				if (null == objBase) continue;
				DynamicUnit dynamicUnit = (DynamicUnit) objBase;
				if (dynamicUnit.GetEnableObj() == false) continue;
				if (dynamicUnit.IsDead()) continue;
				
				targets.Add(dynamicUnit);
			}
		}
        
        // Example: buffUserVal 200 and val1 50 give a factor of 100. With GetHPByRate(val2) of 300
        // and val3 of 100, each part gets (100+300+100)*0.01 = 5, passed as damage -5. The
        // negation means a positive formula always yields negative damage.
        float factor = (float)buffUserVal * (float)val1 * 0.01f;
        float val3Float = (float)val3;
		
		for (int i = 0; i < targets.Count; ++i)
		{
			DynamicUnit dynamicUnit = targets[i];
			EUnitType unitType = dynamicUnit.GetUnitType();
			UnitStatusProperty unitStatusProperty = dynamicUnit.GetUnitStatusProperty();			
			if (unitStatusProperty == null) continue;
			
			// One DamageInfo is reused for every part of a unit, and its fields are rewritten
			// before each TakeDamage.
			DamageInfo newDamageInfo = new DamageInfo();
			if(unitStatusProperty) {
				int partsCount = unitStatusProperty.GetPartsCount();
				for(int j = 0; j < partsCount; ++j) {
					Parts parts = unitStatusProperty.GetParts(j);
					if(parts != null) {
		                newDamageInfo.damageType = DamageType.Normal;
		                newDamageInfo.deadStateType = deadStateType;
			            newDamageInfo.damage = ((-(int)((factor + parts.inGameStatus.GetHPByRate(val2) + val3Float) * 0.01f)));
	                    parts.TakeDamage(newDamageInfo, true, false);
	                }
                }
			}
		}
	}
	
	public IEnumerator DamageAll(float delay, int randomRate, float normalDamagRate, float bossDamageRate, EDeadStateType deadStateType)
	{
		// Coroutine: after the delay it hits every part of every player and enemy unit at once. It
		// raises the damage font limit to 100 for the burst and sets it to 10 afterwards.
		yield return new WaitForSeconds(delay);

		UnitList unitList = (UnitList)_stageObjSystem.GetObjListOfType(EObjType.Unit);		
		
		List<HashSet<ObjBase>> unitHashSetList = new List<HashSet<ObjBase>>();
		unitHashSetList.Add(unitList.GetUnitHashSet(EUnitType.Player));
		unitHashSetList.Add(unitList.GetUnitHashSet(EUnitType.Enemy));

		UIManager.Instance.damageFontLimit = SoldierPerHero;		
		
		for(int i = 0; i < unitHashSetList.Count; ++i)
		{
			HashSet<ObjBase> unitHashSet = unitHashSetList[i];
			foreach(ObjBase objBase in unitHashSet)
			{
				if (null == objBase) continue;
				
				DynamicUnit dynamicUnit = (DynamicUnit) objBase;
				EUnitType unitType = dynamicUnit.GetUnitType();
				UnitStatusProperty unitStatusProperty = dynamicUnit.GetUnitStatusProperty();			
				if (unitStatusProperty == null) continue;

		        // One roll per unit decides all of its parts. Random.Range(0, 100) returns 0 to
		        // 99, so randomRate 30 succeeds on rolls 0 to 29, a 30% chance. A failed roll
		        // still calls TakeDamage with 0.
		        bool success = false;
		        if (randomRate > UnityEngine.Random.Range(0, SoldierPerHero))
		        {
			        success = true;
		        }

				DamageInfo newDamageInfo = new DamageInfo();
	            newDamageInfo.deadStateType = deadStateType;
		        if(unitStatusProperty) {
					int partsCount = unitStatusProperty.GetPartsCount();
					for(int j = 0; j < partsCount; ++j) {
						Parts parts = unitStatusProperty.GetParts(j);
						if(parts != null) {
			                newDamageInfo.damageType = DamageType.Special;
			                if (unitType == EUnitType.Player)
			                {
				                if (success == true)
				                {
					                newDamageInfo.damage = parts.inGameStatus.GetHPByRate(normalDamagRate);
				                }
				                else
				                {
					                newDamageInfo.damage = 0;
				                }
			                }
			                else if (unitType == EUnitType.Enemy)
			                {
				                if (success == true)
				                {
					                UnitData unitData = parts.GetUnitData();

					                // Enemies without unit data count as Subordinate and take the
					                // normal rate; only Boss grade uses bossDamageRate.
					                EUnitGrade unitGrade = EUnitGrade.Subordinate;
					                if (unitData != null)
					                {
						                unitGrade = unitData.grade;
					                }

					                if (unitGrade == EUnitGrade.Boss)
					                {
						                newDamageInfo.damage = parts.inGameStatus.GetHPByRate(bossDamageRate);
					                }
					                else
					                {
						                newDamageInfo.damage = parts.inGameStatus.GetHPByRate(normalDamagRate);
					                }
				                }
				                else
				                {
					                newDamageInfo.damage = 0;
				                }
			                }
		                    parts.TakeDamage(newDamageInfo, true, true);
		                }
	                }
				}
			}
		}

		UIManager.Instance.damageFontLimit = 10;
	}

	public GameObjectExtend GetDynamicUnitInPoolManager(GameObjectExtend goExtend)
	{
		// These members forward straight to StageObjSystem, which owns the stage's object lists,
		// pools and object id generation.
		return _stageObjSystem.GetDynamicUnitInPoolManager(goExtend);
	}

	public void PrepareAvaliableGameObjects(GameObjectExtend gameObjectExtend, int count)
	{
		_stageObjSystem.PrepareAvaliableGameObjects(gameObjectExtend, count);
	}

	public bool IsContainObj(ObjBase obj)
	{
		return _stageObjSystem.IsContainObj(obj);
	}

	public void AddObj(ObjBase obj)
	{
		_stageObjSystem.AddObj(obj);
	}

	public void DelObj(ObjBase obj)
	{
		_stageObjSystem.DelObj(obj);
	}

	public ObjBaseList GetObjListOfType(EObjType objType)
	{
		return _stageObjSystem.GetObjListOfType(objType);
	}

	public int GetSoldierCount() {
		// Reports 0 whenever the play type is anything but Play, including ClearedPlay and
		// LastRewardSoldierShot.
		if( _playType != EStagePlayType.Play ) return 0;
		return _soldierLauncher.SoldierCount;
	}

	public void AddEnemyKillCount()
	{
		// The kill, escape and strong-soldier counters grow only while IsPlaying is true.
		// LoadStage zeroes them, and SendFinishPacket reports them.
		if (IsPlaying() == false)
		{
			return;
		}
		++_killEnemyCount;
	}

	public void AddEscapedCount()
	{
		if (IsPlaying() == false)
		{
			return;
		}
		++_escapedCount;
	}

	public void AddUsedStrongSoldierCount()
	{
		if (IsPlaying() == false)
		{
			return;
		}
		++_usedStrongSoldierCount;
	}

	public int GetGenerateObjId()
	{
		return _stageObjSystem.GetGenerateObjId();
	}

	public int GetEnemyKillCount()
	{
		return _killEnemyCount;
	}

	public int GetEscapedCount()
	{
		return _escapedCount;
	}

	public int GetUsedStrongSoldierCount()
	{
		return _usedStrongSoldierCount;
	}

	public bool IsWaveGateDead() {
		return _stageWaveSystem.IsWaveGateDead();
	}

	public int GetRemnantHeroCount() {
		// Example: 5 heroes with a current index of 2 leave 5-2-1 = 2. A negative index, before
		// any hero is set, leaves all 5.
		int totalCount = _stageWaveSystem.GetTotalDefHeroCount();
		int currentCount = _stageWaveSystem.GetCurrentDefHeroIndex();
		if(currentCount < 0 ) {
			return totalCount;
		}
		return Mathf.Clamp(totalCount - currentCount - 1, 0, totalCount);
	}

	public float GetTotalWaveTime() {
		return _stageWaveSystem.GetTotalWaveTime();
	}
	public float GetCurrentWaveTime() {
		return _stageWaveSystem.GetCurrentWaveTime();
	}
	public int GetCurrentWaveIndex() {
		return _stageWaveSystem.GetCurrentWaveIndex();
	}
	public WaveScoreRange GetCurrentWaveScoreRange() {
		return _stageWaveSystem.GetCurrentWaveScoreRange();
	}
	
	public WaveInfo GetCurrentWaveInfo() {
		return _stageWaveSystem.GetCurrentWaveInfo();
	}
	
	public WaveInfo GetWaveInfo(int waveOrder) {
		return _stageWaveSystem.GetWaveInfo(waveOrder);
	}
	
	public DynamicUnit GetWaveGate() {
		return _stageWaveSystem.GetWaveGate();
	}

	public DefUnitInfo GetCurrentDefHeroInfo()
	{
		// Defender hero queries go to the wave system in CastleDefense and to the boss system in
		// Boss; other modes get null or 0.
		if (stageMode == StageMode.CastleDefense)
		{
			return _stageWaveSystem.GetCurrentDefHeroInfo();
		}
		else if (stageMode == StageMode.Boss)
		{
			return _stageBossSystem.GetCurrentDefHeroInfo();
		}

		return null;
	}
	
	public int GetCurrentDefHeroIndex()
	{
		if (stageMode == StageMode.CastleDefense) {
			return _stageWaveSystem.GetCurrentDefHeroIndex();
		} else if (stageMode == StageMode.Boss) {
			return _stageBossSystem.GetCurrentDefHeroIndex();
		}
		
		return 0;
	}
	
	public int GetTotalDefHeroCount()
	{
		if (stageMode == StageMode.CastleDefense)
		{
			return _stageWaveSystem.GetTotalDefHeroCount();
		}
		else if (stageMode == StageMode.Boss)
		{
			return _stageBossSystem.GetTotalDefHeroCount();
		}
		
		return 0;
	}
	
	public void SetNextDefHeroInfo() {
		
		// Advances the hero in the system for the current mode, then fires OnNextDefHeroListener
		// in every mode.
		if(StageManager.Instance.stageMode == StageMode.CastleDefense) {
			_stageWaveSystem.SetNextDefHeroInfo();
		}
		else if(StageManager.Instance.stageMode == StageMode.Boss) {
			_stageBossSystem.SetNextDefHeroInfo();	
		}
		
		if(OnNextDefHeroListener != null)
            OnNextDefHeroListener();
	}
	
	public void AllCloseDefHero()
	{
		UI_SoldierLauncher launcher = UIManager.Instance.GetUI<UI_SoldierLauncher>();
		UI_CastleDefenseInGameDeck deck = UIManager.Instance.GetUI<UI_CastleDefenseInGameDeck>();
		
		// Either UI may be absent, and each one is closed only if it is found.
		if(launcher != null )
			launcher.CloseHero();
		
		if(deck != null )
			deck.CloseAllHeroSlot();
	}
	
	public void AddWaveWaveUpdateListener(Action<int, WaveScoreRange> function)
	{
		// Subscriptions go directly onto the wave system's WaveUpdateListener.
		_stageWaveSystem.WaveUpdateListener += function;
	}
	
	public void DelWaveWaveUpdateListener(Action<int, WaveScoreRange> function)
	{
		_stageWaveSystem.WaveUpdateListener -= function;
	}
	
	public bool IsClearScoreSuccess() {
		// Both checks return false while no stage data is loaded. The first compares the score
		// with clearScore, the second compares the clear count with scenarioClearCount.
		if(currentStageData != null) {
			int curGainScore =  StageManager.Instance.GetScore();
			if(currentStageData.clearScore <= curGainScore) {
				return true;  
			}
		}
		
		return false;
	}                       
	
	public bool IsClearCountSuccess() {
		if(currentStageData != null) {
			int curClearCount =  StageManager.Instance.GetClearCount();
			if(currentStageData.scenarioClearCount <= curClearCount) {
				return true;  
			}
		}
		
		return false;
	}
	
	public EStageClearResultType CheckStageClear() {
		// EStageClearResultType.None 게임 지속
		// EStageClearResultType.Success 성공
		// EStageClearResultType.Fail 실패		
		if(_playType != EStagePlayType.Play) return EStageClearResultType.None;
		if (currentStageData == null) return EStageClearResultType.None;

		if (StagePlayGiveUp == true)
		{
			return EStageClearResultType.Fail;
		}
		
		bool success = false;	
		
		if(StageManager.Instance.stageMode == StageMode.CastleDefense) {
			
			// 실패조건은 성문(WaveGate) 파괴
			if(IsWaveGateDead()) {
				return EStageClearResultType.Fail;
			}
		}
		else if (currentStageData.clearCondition == 0)
		{
			if (_soldierLauncher.SoldierCount == 0 && IsClearScoreSuccess())
			{
				success = true;
			}
		}
		else if( IsClearScoreSuccess() && IsClearCountSuccess()) {
			success = true;
		}

		if(success) {
			// 클리어 하기전에 필드에 돌아 다니는 개체들의 유무체크
			if(currentStageData.clearUseThreshold != 0) {
				
				UnitList unitList = (UnitList)_stageObjSystem.GetObjListOfType(EObjType.Unit);
				
				//==============================================================
				// 플레이어 체크
				//==============================================================
				HashSet<ObjBase> enemyUnitHashSet = unitList.GetUnitHashSet(EUnitType.Player);
				foreach(ObjBase objBase in enemyUnitHashSet) {
					if(objBase == null) continue;
					
					DynamicUnit dynamicUnit = (DynamicUnit)objBase;
					// 적 유닛은 체크하지 말자.

					if(dynamicUnit.GetCamp() == 0)
					{
						continue;
					}
					
					if(dynamicUnit.GetComponent<Rigidbody2D>() != null) {
						if(dynamicUnit.GetComponent<Rigidbody2D>().velocity.magnitude > stageSettingVariable.failVelThreshold) {
							// 아직 필드에 돌아다니는 플레이어 개체가 있으므로 클리어 하지 않는다.
							return EStageClearResultType.None;
						}
					}
				}
			}
			
			return EStageClearResultType.Success;
		}
		
		// The fail path needs an empty launcher and no lightning in progress. Units with
		// useLayer_DynamicUnit3 set are skipped, and one fast-moving player unit is enough to keep
		// the stage running.
		bool soldierZero = true;
		// 병사를 다 사용한 경우.
		if(_soldierLauncher.SoldierCount == 0 && UsingLightning() == false)
		{
			UnitList unitList = (UnitList)_stageObjSystem.GetObjListOfType(EObjType.Unit);		
			
			//==============================================================
			// 플레이어 체크
			//==============================================================
			HashSet<ObjBase> enemyUnitHashSet = unitList.GetUnitHashSet(EUnitType.Player);
			foreach (ObjBase objBase in enemyUnitHashSet)
			{
				if (null == objBase) continue;
				
				DynamicUnit dynamicUnit = (DynamicUnit) objBase;
				// 적 유닛은 체크하지 말자.

				if(dynamicUnit.GetCamp() == 0)
				{
					continue;
				}

				// 부가 유닛은 제외
				if(dynamicUnit.useLayer_DynamicUnit3) {
					continue;
				}
				
				if(dynamicUnit.GetComponent<Rigidbody2D>() != null) {
					if(dynamicUnit.GetComponent<Rigidbody2D>().velocity.magnitude > stageSettingVariable.failVelThreshold) {
						soldierZero = false;
						break;
					}
				}
			}
			
			if(soldierZero) {				
				// _failWaitTime counts down only on frames where nothing moves, and it is restored
				// whenever something does. Example: a failWaitTime of 2.0 needs about two seconds
				// of a still field before Fail, and UpdateStage then adds its own 0.5-second
				// check.
				if(_failWaitTime <= 0.0f)
					return EStageClearResultType.Fail;
				else
					_failWaitTime -= TimeManager.GetDeltaTime();
			}
			// 필드에 뛰어 다니는 개체가 하나라도 있다면 대기 시간 초기화
			else {
				_failWaitTime = stageSettingVariable.failWaitTime;
			}
		}
		
		return EStageClearResultType.None;
	}
	
	public void GotoTitleScene()
	{
		// The title hook on UIManager is skipped when the loaded level is named Initialize; the
		// title scene is loaded either way.
		if(!Application.loadedLevelName.Equals("Initialize")) {
			UIManager.Instance.OnGotoTitleScene();
		}
		SceneManager.Instance.LoadSceneByName(SceneManager.Instance.settingVariable.titleSceneName);
	}
	
	public void GotoLobbyScene()
	{
		SceneManager.Instance.LoadSceneByName(SceneManager.Instance.settingVariable.lobbySceneName);
	}
	
	//===========================================================================
	// Set Method
	//===========================================================================
	public void AddSoldierCount(int addCount)
	{
		// Ignored outside play; a negative addCount larger than the current count floors at 0.
		if (IsPlaying() == false) return ;
		
		int newCount = _soldierLauncher.SoldierCount + addCount;
		
		if(newCount < 0)  {
		    _soldierLauncher.SoldierCount = 0;
		} else {
		    _soldierLauncher.SoldierCount = newCount;
		}
	}
	
	public void AddSoldierCountByRate(float rate)
	{
		if (IsPlaying() == false) return ;
		
		// 최대치를 무시하고 현재 병사 개수를 기준으로 계산
		int newCount = _soldierLauncher.SoldierCount + (int) (_soldierLauncher.SoldierCount * rate / 100.0F);
		
		if(newCount < 0)  {
		    _soldierLauncher.SoldierCount = 0;
		} else {
		    _soldierLauncher.SoldierCount = newCount;
		}
	}
	
	//===========================================================================
	// Item Buff
	//===========================================================================
	
	public void UseItemBuffsToNewPlayer(UnitBase target)
	{
		// Item buff calls forward to StageItemBuffSystem; the ability-buff getters below return
		// lists held by StageBuffSystem.
		_stageItemBuffSystem.UseItemBuffsToNewPlayer(target);
	}
	
	public void UseItemBuff(ItemBuff itemBuff)
	{
		_stageItemBuffSystem.UseItemBuff(itemBuff);
	}

	public ItemBuff[] GetItemBuffs()
	{
		return _stageItemBuffSystem.GetItemBuffs();
	}
	
	//===========================================================================
	// Ability Buff
	//===========================================================================
	
	public BuffList GetAllUnitBuffList()
	{
		return _stageBuffSystem.allUnitBuffList;
	}
	
	public BuffList GetAllPlayerBuffList()
	{
		return _stageBuffSystem.allPlayerBuffList;
	}
	
	public BuffList GetAllStrongPlayerBuffList()
	{
		return _stageBuffSystem.allStrongPlayerBuffList;
	}
	
	public BuffList GetAllEnemyBuffList()
	{
		return _stageBuffSystem.allEnemyBuffList;
	}
	
	public BuffList GetHeroGroupPlayerBuffList(int targetGroupVal)
	{
		// Group lists are looked up by target type and a group value; the archer and gate lists
		// use group 0.
		return _stageBuffSystem.GetBuffList(BuffTargetType.HEROGROUP_PLAYER, targetGroupVal);
	}
	
	public BuffList GetHeroGroupStrongPlayerBuffList(int targetGroupVal)
	{
		return _stageBuffSystem.GetBuffList(BuffTargetType.HEROGROUP_STRONGPLAYER, targetGroupVal);
	}	
	
	public BuffList GetDefArcherGroupBuffList(int targetGroupVal)
	{
		return _stageBuffSystem.GetBuffList(BuffTargetType.DEF_ARCHERGROUP, targetGroupVal);
	}
	
	public BuffList GetDefArcherBuffList()
	{
		return _stageBuffSystem.GetBuffList(BuffTargetType.DEF_ARCHER, 0);
	}	
	
	public BuffList GetDefGateBuffList()
	{
		return _stageBuffSystem.GetBuffList(BuffTargetType.DEF_GATE, 0);
	}

	public bool IsSoldierAutoPlay() 
	{
		// Both launcher getters return a default (false or 0) until LoadStage has found a
		// launcher.
		if (null == _soldierLauncher)
		{
			return false;
		}
		return _soldierLauncher.autoPlay;
	}

	public int GetLaunchedSoldierCount()
	{
		if (null == _soldierLauncher)
		{
			return 0;
		}
		return _soldierLauncher.launchedSoldierCount;
	}

	//===========================================================================
    // Util
    //===========================================================================
	
	public static Collider2D[] GetColliderFromCollider2D(Collider2D checkCollider)
	{
		// Matches the collider's exact type, so only CircleCollider2D and BoxCollider2D are
		// handled; any other type, or null, yields an empty array.
		Collider2D[] tmpCollider = new Collider2D[0];

		if (null == checkCollider)
		{
			return tmpCollider;
		}

		Transform trans = checkCollider.gameObject.transform;
		
		// circle 인가요?		
		if (typeof(CircleCollider2D) == checkCollider.GetType())
		{
			CircleCollider2D circle = (CircleCollider2D)checkCollider;

			// The circle's offset is moved into world space to give the centre, while the radius
			// is passed as authored, so transform scale does not enlarge the query.
			Vector3 deltaPos = trans.TransformPoint(new Vector3(circle.offset.x, circle.offset.y));
			tmpCollider = Physics2D.OverlapCircleAll(new Vector2(deltaPos.x, deltaPos.y), circle.radius);
		}
		else if (typeof(BoxCollider2D) == checkCollider.GetType())
		{
			BoxCollider2D box = (BoxCollider2D)checkCollider;

			// The box is swept rather than overlapped: a slice 0.01 high starts at the box's lower
			// edge and travels box.size.y along the transform's up axis, at the transform's
			// rotation, covering the box area. For a box of height 4 with zero offset, the slice
			// starts at local y -2 and travels 4.
			Vector3 deltaPos = trans.TransformPoint(new Vector3(box.offset.x, box.offset.y - (box.size.y / 2.0f)));
			Vector2 size = box.size;
			size.y = 0.01f;
			RaycastHit2D[] raycastHit2DArray = Physics2D.BoxCastAll(deltaPos, size, trans.eulerAngles.z, trans.up * box.size.y, box.size.y);
			tmpCollider = new Collider2D[raycastHit2DArray.Length];
			for (int i = 0; i < raycastHit2DArray.Length; ++i)
			{
				tmpCollider[i] = raycastHit2DArray[i].collider;
			}
		}
		
		return tmpCollider;
	}
	
	public static UnitBase[] GetUnitFromCollider2D(Collider2D checkCollider)
	{
		Collider2D[] tmpCollider = GetColliderFromCollider2D(checkCollider);
		
		if (0 == tmpCollider.Length)
		{
			return new UnitBase[0];
		}
		
		// Each collider maps to the UnitBase on it or on a parent, and the HashSet drops
		// duplicates, so a unit hit through several colliders appears once; the order of the
		// result is not fixed.
		HashSet<UnitBase> tmpHash = new HashSet<UnitBase>();
		
		foreach (Collider2D tmpIndexCollider in tmpCollider)
		{
			UnitBase unitBase = tmpIndexCollider.GetComponentInParent<UnitBase>();
			
			if (null == unitBase)
			{
				continue;
			}
			
			if (false == tmpHash.Contains(unitBase))
			{
				tmpHash.Add(unitBase);
			}
		}

		return tmpHash.ToArray();
	}
	
	public static Parts[] GetPartsFromCollider2D(Collider2D checkCollider)
	{
		// Maps each collider to the Parts that owns it, through the parent DynamicUnit's status
		// property; colliders without a unit, a status property or a matching part are dropped.
		Collider2D[] tmpCollider = GetColliderFromCollider2D(checkCollider);
		
		if (0 == tmpCollider.Length)
		{
			return new Parts[0];
		}
		
		HashSet<Parts> tmpHash = new HashSet<Parts>();
		
		foreach (Collider2D tmpIndexCollider in tmpCollider)
		{
			DynamicUnit dynamicUnit = tmpIndexCollider.GetComponentInParent<DynamicUnit>();
			
			if (null == dynamicUnit)
			{
				continue;
			}
			
			if (null == dynamicUnit.unitStatusProperty)
			{
				continue;
			}
			
			Parts tmpParts = dynamicUnit.unitStatusProperty.GetParts(tmpIndexCollider);
			
			if (null == tmpParts)
			{
				continue;
			}

			if (false == tmpHash.Contains(tmpParts))
			{
				tmpHash.Add(tmpParts);
			}
		}

		return tmpHash.ToArray();
	}
	
	public void RevoverShotDelay() {
		if (null == _soldierLauncher)
		{
			return;
		}

		// Restores the launcher delays from the stage settings; during the final reward shot, the
		// fast delay is applied again afterwards, so the restore does not slow that phase.
		_soldierLauncher.shotDealy = stageSettingVariable.delayTime;
		_soldierLauncher.shotDealyRandom = stageSettingVariable.delayRandom;

		if(StageManager.Instance.GetPlayType () == EStagePlayType.LastRewardSoldierShot)
		{
			StageManager.Instance.SetLastGoldSoldierShotDelay();
		}
	}
	
	public void TrailRemover(DynamicUnit dynamicUnit, TrailRenderer trail)
	{
		if(dynamicUnit == null ) {
			return;
		}
		
		// Trail coroutines for pooled units are not tracked. A non-pooled unit's trail is moved
		// under the dynamic-units root, and its coroutine is recorded so that OnLeaveScene can
		// stop it.
		if(dynamicUnit.GetGameObjectPoolManager() != null ) {
			StartCoroutine(_TrailRemover(dynamicUnit, trail));
		}
		else
		{
			trail.transform.parent = StageManager.Instance.stage_UnitRoot_DynamicUnits.transform;
			_trailRemoverCoroutineList.Add(StartCoroutine(_TrailRemover(dynamicUnit, trail)));
		}
	}
	
	void SetLastGoldSoldierShotDelay()
	{
		// Fixed fast firing for the final reward shot: 0.1 s between shots, with no random spread.
		_soldierLauncher.shotDealy = 0.1f;
		_soldierLauncher.shotDealyRandom = 0.0f;
	}
	
	void LastBossMode()
	{
	}

	public void ClearStageMaterial()
	{
		foreach(KeyValuePair<string, Material> pair in _dicStageMaterials)
		{
			if(pair.Value != null)
			{
				Resources.UnloadAsset(pair.Value);
			}
		}
		_dicStageMaterials.Clear();
	}

	public IEnumerator _TrailRemover(DynamicUnit dynamicUnit, TrailRenderer trail)
	{
		// Over 0.5 seconds of TimeManager time, the trail's time eases from its starting value to
		// 0 with easeOutCirc and then stays at 0. The trail is checked after every frame because
		// it may be destroyed in the meantime.
		if(null != trail)
		{
			float elapsedTime = 0.0f;
			float totalTime = trail.time;

			while(elapsedTime < 0.5f)
			{
				if(null == trail)
				{
					yield break;
				}

				trail.time = LeanTween.easeOutCirc(totalTime, 0.0f, (elapsedTime / 0.5f));

				elapsedTime += TimeManager.GetDeltaTime();
				yield return null;
			}

			if(null == trail)
			{
				yield break;
			}

			trail.time = 0;
			
			// Only a trail from a non-pooled unit is set to destroy itself; a pooled one is kept
			// for reuse.
			if(dynamicUnit.GetGameObjectPoolManager() == null) {
				trail.autodestruct = true;
			}
			else {
				trail.autodestruct = false;
			}
		}

		yield break;
	}

    //--------------------------------------------------------------------------
    #region ### RandomBox Control ###

    #region ### Member variables ###

    ReinforcementType _reinforcementType;							// 보강유무
	/// <summary>
	/// Counts reinforcement popups per load. RequestReinforcement(true) increments it before
	/// looking up the matching AddSoldierData, and the finish packet reports it.
	/// </summary>
	int _bonusSoldierPopUpCount;									// 보강 팝업 count. - 보너스 병사 팝업 처리 
	
	#endregion


	#region ### Public Methods ###

	public void SpawnRandomBox(int buffGuidFromRandomBox, int itemGuidFromRandomBox)
	{
		int spawnCount = 1;
		int maxSpawnCount = 1;

		// Nothing spawns when both guids are 0. With spawnCount and maxSpawnCount both at 1, at
		// most one box is chosen from the random boxes in the unit list.
		if (0 == buffGuidFromRandomBox && 0 == itemGuidFromRandomBox)
		{
			return;
		}

		if (maxSpawnCount > spawnCount)
		{
			maxSpawnCount = spawnCount;
		}

		UnitList unitList = (UnitList) _stageObjSystem.GetObjListOfType(EObjType.Unit);		
		HashSet<ObjBase> randomBoxHashSet = unitList.GetUnitHashSet(EUnitType.RandomBox);
		List<RandomBox> randomBoxList = new List<RandomBox>();

		foreach (ObjBase objBase in randomBoxHashSet)
		{
			if (null == objBase) continue;

			randomBoxList.Add((RandomBox) objBase);
		}

		for (; 0 < maxSpawnCount; --maxSpawnCount)
		{
			int maxValue = 0;
			for(int i = 0; i < randomBoxList.Count; ++i)
			{
				maxValue += randomBoxList[i].Probability;
			}

			// Weighted pick: roll in [0, total) and walk the list, subtracting each weight.
			// Example: weights 10, 30 and 60 with a roll of 35 skip the first (35 becomes 25) and
			// pick the second, since 30 > 25. With no boxes, the loop finds nothing.
			int rndValue = UnityEngine.Random.Range(0, maxValue);

			for(int i = 0; i < randomBoxList.Count; ++i)
			{
				if (randomBoxList[i].Probability > rndValue)
				{
					randomBoxList[i].gameObject.SetActive(true);
					randomBoxList[i].SetEnableObj(true);
					randomBoxList[i].Init();

					// The item guid takes precedence; the buff guid is used only when no item guid
					// is given.
					if (0 != itemGuidFromRandomBox)
					{
						randomBoxList[i].SetRandomBoxInfo(RandomBoxType.Item, itemGuidFromRandomBox);
					}
					else if (0 != buffGuidFromRandomBox)
					{
						randomBoxList[i].SetRandomBoxInfo(RandomBoxType.Buff, buffGuidFromRandomBox);
					}
					randomBoxList[i].PlayAction("Appear");
					// Removing the chosen box keeps it from being picked again if more spawns were
					// allowed.
					randomBoxList.RemoveAt(i);
					break;
				}
				else
				{
					rndValue -= randomBoxList[i].Probability;
				}
			}
		}
	}

	public int GetBonusSoldierPopUpCount()
	{
		return _bonusSoldierPopUpCount;

	}
	#endregion
	#endregion


	#region ### Score Control ###

	public int GetGold()
	{
		return _gold;
	}

	public void AddGold(int gold)
	{
		_gold += gold;
	}

	public int GetScore()
	{
		return _score;
	}
	
	//_uiScore를 적용시킬지 여부를 결정하는 파라미터
	public void AddScore(int score, bool applyUiScore = true) {
		// _score decides the clear and is reported to the server; _uiScore is what the screen
		// shows. Passing applyUiScore false changes only _score and fires no listener.
		_score += score;
		if (applyUiScore)
		{
			_uiScore += score;
			if (ScoreUpdateListener != null)
			{
				ScoreUpdateListener();
			}
		}
	}
	
	public int GetUiScore()
	{
		return _uiScore;
	}
	
	public void SetUiScore(int score)
	{
		// SetUiScore and SetScore change the values without firing ScoreUpdateListener; AddUiScore
		// fires it.
		_uiScore = score;
	}
	
	public void AddUiScore(int score)
	{
		_uiScore += score;
		if (ScoreUpdateListener != null)
			ScoreUpdateListener(); 
	}
	
	public void SetScore(int score, bool applyUiScore = true) {
		_score = score;
		if (applyUiScore)
			_uiScore = score;
	}

	/// <summary>
	/// Score held back per object until ApplyAddScoreByObject moves it into the UI score.
	/// Dictionary.Add throws if the same object is registered twice, and OnLeaveScene clears the
	/// map.
	/// </summary>
	private Dictionary<GameObject, int> scoreMap = new Dictionary<GameObject, int>();

	//상황에 따라 ball type객체는 같은 모습을 속한 객체와 같이 일정 시간 경과 후 UI에 반영되도록하기 위한..
	//적 객체 Register - ball type이지만 일정 시간 경과 이후 모습을 드러냈을 때 UI상의 점수를 반영하기 위함
	public void RegisterScoreObject(GameObject obj, int ballScore)
	{
		scoreMap.Add(obj, ballScore);
	}

	//ball type객체들의 score를 scoreMap에서 가져와 UI에 적용한다.
	public void ApplyAddScoreByObject(GameObject obj)
	{
		// Unknown objects are ignored, and each registered score is applied once, because the
		// entry is removed before the score is added.
		if(!scoreMap.ContainsKey(obj))
			return;
		int score = scoreMap[obj];
		scoreMap.Remove(obj);
		AddUiScore(score);
	}

	public int GetScoreBallTotalScore()
	{
		// Sum of the scores still waiting to reach the UI.
		int totalScore = 0;
		foreach(int ballScore in scoreMap.Values)
		{
			totalScore += ballScore;
		}
		return totalScore;
	}
	
	#endregion

	#region ### Clear Control ###
	public int GetClearCount() {
		return _clearCount;
	}
	
	public void SetClearCount(int clearCount) {
		_clearCount = clearCount;
	}
	
	public void AddClearCount(int clearCount) {
		_clearCount += clearCount;
	}
	#endregion
	#region ### ETC ####
	
	public void SetGainedItemGuidFromRandomBox(int gainedItemGuid)
	{
		_gainedItemGuidFromRandomBox = gainedItemGuid;
	}
	
	public int GetGainedItemGuidFromRandomBox()
	{
		return _gainedItemGuidFromRandomBox;
	}
	
	public void AddBuff(BuffData buffData, DynamicUnit buffTarget, int buffUserVal, int targetGroupValue = 0)
	{
		// Buff calls are dropped, or return null, when no StageBuffSystem is present.
		if (null != _stageBuffSystem)
		{
			_stageBuffSystem.AddBuff(buffData, buffTarget, buffUserVal, targetGroupValue);
		}
	}
	
	public void ClearBuffAll()
	{
		if (null != _stageBuffSystem)
		{
			_stageBuffSystem.ClearBuffAll();
		}
	}

	public BuffList GetBuffList(BuffTargetType buffTargetType, int targetGroupValue = 0)
	{
		if (null != _stageBuffSystem)
		{
			return _stageBuffSystem.GetBuffList(buffTargetType, targetGroupValue);
		}		
		return null;
	}
	
	#endregion
	
	public void StartCinematic(NotifyEvent complete)
	{
		// The callback is stored before the start, so when cinematics are disabled EndCinematic
		// can run it at once; EndCinematic invokes whatever callback was stored last.
		OnCinematicComplete = complete;
		if(_stageCinematicSystem.EnableCinematic() == true)
		{
			_stageCinematicSystem.StartCinematic();
		}
		else
		{
			EndCinematic();
		}
	}

	public void EndCinematic()
	{
		if (OnCinematicComplete != null)
		{
			OnCinematicComplete();
		}
	}
	
	#region ### Test ###
	[SerializeField] public bool regTest = true;
	
	private void RegTest() 
	{
		// Registers BuffTest with TestManager only when regTest is set in the inspector.
		if (regTest)
        {
			TestManager.Instance.AddHandler(this, false, "Buff_Test", BuffTest);
		}
	}
	
	public void BuffTest() {
		TestManager testManager = TestManager.Instance;

		//ItemBuff
		ItemDataHandler itemDataHandler = GameDataManager.Instance.itemDataHandler;
		// Draws one test button per item and per stage buff from the data tables, each labelled
		// with its id.
		for(int i = 0; i < itemDataHandler.GetCount(); ++i) {
			ItemData itemData = itemDataHandler.GetItemDataByIndex(i);
			if(itemData != null ) {
				if(testManager.TestButton("Item_" +  itemData.GetId().ToString()) == true)
				{}
			}
		}
		
		//StageBuffData
		StageBuffDataHandler stageBuffDataHandler = GameDataManager.Instance.stageBuffDataHandler;
		for(int i = 0; i < stageBuffDataHandler.GetCount(); ++i) {
			StageBuffData stageBuffData = stageBuffDataHandler.GetStageBuffDataByIndex(i);
			if(stageBuffData != null ) {
				if(testManager.TestButton("Stage_" + stageBuffData.GetId().ToString()) == true)
				{}
			}
		}
	}
	#endregion

	//
	public void OnLeaveScene() {
		// Listeners are dropped first, so the Ready phase set below reaches no one. Tracked trail
		// coroutines are stopped before the list is cleared, and currentStageId -1 makes any later
		// SendFinishPacket send nothing.
		OnPhaseChanged = null;
		foreach(Coroutine coroutine in _trailRemoverCoroutineList) {
			StopCoroutine(coroutine);
		}
		
		FxManager.Instance._fxObjectPoolManager.RemoveAllGameObjectPool();
		currentStageId = -1;
		_loadStage = false;
		_trailRemoverCoroutineList.Clear();
		
		SetPhase(StagePhase.Ready);
		// The object, trigger, wave, boss and buff state is cleared here, while the item buff and
		// cinematic systems are left as they are; LoadStage initialises all of them again.
		_stageObjSystem.Clear();
		_stageTriggerSystem.Clear();
		_stageWaveSystem.Clear();
		_stageBossSystem.Clear();
		_stageBuffSystem.ClearBuffAll();
		
		scoreMap.Clear();
		
		SoundManager.Instance.UnloadSoundData();
	}
	
	
	//============================================================================
	// LOAD STAGE
	//============================================================================	
	public void LoadStage(int stageId, StageMode stageMode) {
		
		// PlayStop comes first, so IsPlaying is false while the state is reset and UpdateStage
		// does not tick the systems mid-load.
		PlayStop();		
		
		ClearStageSwitch();
		
		_lightningCoroutineIdx = 0;
		_isLightningCoroutine = false;

		_loadStage = true;
		_currentFailCheckTime = 0.0f;
		_stageTime = 0.0f;
		
		_reinforcementType = ReinforcementType.ReadyReinforcementUI;
		
		_gold = 0;
		_score = 0;
		_clearCount = 0;
		_uiScore = 0;
		_stageClearSurvivedSoldierCount = 0;
		_stageClearWaitingSoldierCount = 0;
		_killEnemyCount = 0;
		_escapedCount = 0;
		_usedStrongSoldierCount = 0;
		_bossAttackStartTimeInMillisecs = 0;
		_bossAttackEndTimeInMillisecs = 0;
		_gainedItemGuidFromRandomBox = 0;
		
		_isSpawnRandomBox = false;
		_spawnRandomBoxTime = 0.0f;		
		
		// Play type Ready lets UpdateStage tick only the cinematic system until PlayStart.
		_playType = EStagePlayType.Ready;
		SetPhase(StagePhase.Ready);
		
		this.stageMode = stageMode;
		
		_lastActionDuration = 0.0f;

		PlayDataManager.Instance.FreezeTimeScale = false;

		_bonusSoldierPopUpCount = 0;

		// This runs while the play type is Stop, so setting false here never triggers PlayStart.
		StagePlayGiveUp = false;
		currentStageId = stageId;
		currentStageData = GameDataManager.Instance.StageTable.GetStageData(stageId);
		currentStageChallengeCount = 1;
		
		// Must follow the currentStageId assignment, because it looks up that id in the user's
		// unlocked stage info.
		SetCurrentStageChallenageCount();

		Camera gameCamera = CameraManager.Instance.GetGameCamera();
		GameObject camObj = GameObject.Find("ProjectA/GameCamera");
		// When the camera manager's game camera is not the scene's own GameCamera object, the
		// scene copy is destroyed so that only one game camera remains.
		if ((null != gameCamera) && (gameCamera.gameObject != camObj))
		{
			Destroy(camObj);
		}

		GameObject go_projectA = GameObject.Find("ProjectA");
		
		stage = GameObject.Find("Stage");
		stage_UnitRoot_DynamicUnits = GameObject.Find("Stage/UnitRoot/DynamicUnits");
		stage_TriggerRoot = GameObject.Find("Stage/TriggerRoot");
		
		// Without a Stage object or stage data, the component disables itself, which stops Update,
		// and the rest of the loading is skipped.
		if (null == stage || null == currentStageData) {
			enabled = false;	
		}
		else {
			enabled = true;
		}

		if (false == enabled) return;

		StageSetup _setup = stage.GetComponent<StageSetup>();
		if(_setup != null ) {
			stageSettingVariable = _setup.stageSettingVariable.Clone();
			stageBattleVariable = _setup.stageBattleVariable.Clone();
			
			// The fail wait timer starts at the stage's configured value, and CheckStageClear
			// counts it down.
			_failWaitTime = stageSettingVariable.failWaitTime;
		}		
		
		if(null != stage) {
			_soldierLauncher = stage.GetComponentInChildren<SoldierLauncher> ();
			if(null != _soldierLauncher) {
				_soldierLauncher.shotPower = stageSettingVariable.startPower;
				_soldierLauncher.shotPowerRandom = stageSettingVariable.powerRandom;
				_soldierLauncher.shotDealy = stageSettingVariable.delayTime;
				_soldierLauncher.shotDealyRandom = stageSettingVariable.delayRandom;
			}
		}
		
		_soldierLauncher.SoldierCount = StageManager.Instance.currentStageData.playerSoldier;

		// The sub-systems are initialised after the settings and the launcher are in place, with
		// the wave and boss systems last.
		_stageObjSystem.Init();
		_stageTriggerSystem.Init();
		_stageItemBuffSystem.Init();
		_stageBuffSystem.Init();
		_stageCinematicSystem.Init();
		_stageWaveSystem.Init();
		_stageBossSystem.Init();
		
		
		List<BuffData> memberBuffData = new List<BuffData>();
		// Start items apply only in Normal mode outside mission battles. An item is skipped when
		// every bit of its disableKey is set in the stage's disableScenarioItem: key 0b0100
		// against 0b0110 masks to 0b0100 and is skipped, while against 0b0010 it masks to 0 and is
		// kept. Only OverHead items become buffs.
		if (stageMode == StageMode.Normal && (PlayDataManager.Instance.IsMissionModeBattle == false))
		{
			if (NetDataManager.Instance.Scenario.playStartItemList != null)
			{
				foreach(int itemGuid in NetDataManager.Instance.Scenario.playStartItemList)
				{
					ItemData itemData = GameDataManager.Instance.itemDataHandler.GetItemData(itemGuid);
					if (itemData == null) continue;

					if ((itemData.disableKey & StageManager.Instance.currentStageData.disableScenarioItem) == itemData.disableKey) continue;

					if(itemData.method == ItemMethodType.OverHead)
						memberBuffData.Add(itemData);
				}
			}
		}
		
		if (memberBuffData != null)
		{
			for(int i = 0; i < memberBuffData.Count; ++i) {
				_stageBuffSystem.AddBuff(memberBuffData[i], null, 0);
			}
		}

		// OnStageLoaded fires last, after every system is initialised and the start buffs are
		// added.
		if(OnStageLoaded != null) {
			OnStageLoaded();
		}
	}

	public void SetCurrentStageChallenageCount()
	{
		// Leaves the count unchanged when the user has no unlocked info or no entry for this
		// stage; LoadStage sets it to 1 beforehand.
		cUnlockedStageInfo[] unlockedStageInfoArray = PlayDataManager.Instance.UserData.unlockedStageInfoArray;
		if (unlockedStageInfoArray != null)
		{
			for (int i = 0; i < unlockedStageInfoArray.Length; ++i)
			{
				if (unlockedStageInfoArray[i].stageGuid == StageManager.Instance.currentStageId)
				{
					StageManager.Instance.currentStageChallengeCount = unlockedStageInfoArray[i].challengeCount;
					break;
				}
			}
		}
	}
	
	//============================================================================
	// Play Control
	//============================================================================
	public void PlayStart() {
		_playType = EStagePlayType.Play;
		// OnStartGameEvent fires as soon as the play type is Play.
		if(OnStartGameEvent != null) OnStartGameEvent();

		InitPlayerCamp();

		// Random.Range with floats includes both ends, so the box time falls anywhere from
		// startRandomBoxTime to endRandomBoxTime of stage time.
		_spawnRandomBoxTime = UnityEngine.Random.Range(currentStageData.startRandomBoxTime, currentStageData.endRandomBoxTime) ;
		
		// Dividing ticks by TicksPerMillisecond gives a millisecond timestamp, and the end time is
		// stamped with the same conversion.
		_bossAttackStartTimeInMillisecs = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
		
		if (StageManager.Instance.stageMode == StageMode.CastleDefense)
		{
			// Wave feedback is shown with a 1-based wave number.
			_stageWaveSystem.PlayWaveFeedBackFx(EWaveFeedBack.None, _stageWaveSystem.GetCurrentWaveIndex() + 1);
		}
	}

	void InitPlayerCamp()
	{
		// The player camp comes from the unit data of the launcher's normal player prefab; if that
		// data is missing, the camp is left unchanged.
		UnitStatusProperty baseUnitStatusProperty = _soldierLauncher.pfPlayer_N.GetComponent<UnitStatusProperty> ();
		UnitDataHandler unitDataHandler = GameDataManager.Instance.unitDataHandler;
		int unitIdx = baseUnitStatusProperty.masterParts.unitIdx;
		UnitData unitData = unitDataHandler.GetUnitData (unitIdx);
		if(unitData == null) {
			return;
		}
		
		PlayDataManager.Instance.PlayerCamp = unitData.camp;
	}
	
	public void PlayStop() {
		_playType = EStagePlayType.Stop;
	}

	public void PlayPause() {
		// PlayPause remembers the current type. PlayPauseRecovery restores it only while paused,
		// whereas PlayResume always forces Play.
		_prevPlayType = _playType;
		_playType = EStagePlayType.Pause;
	}

	public void PlayResume() {
		_playType = EStagePlayType.Play;
	}

	public void PlayPauseRecovery() {
		if( _playType != EStagePlayType.Pause ) return;
		_playType = _prevPlayType;
	}
	
	public void PlayForceClear(ScoreType scoreType = ScoreType.Legend, bool cheat = false) {
        // Acts only during Play. The score is set to the chosen threshold (Legend by default), and
        // a clear count below the stage's requirement is raised to it, so the Normal finish packet
        // reports the matching clearingType.
        if(_playType != EStagePlayType.Play) return;
		if (currentStageData == null) return;
		int gainScore = GetScore();
		
		switch(scoreType) {
		case ScoreType.Clear:
			gainScore = currentStageData.clearScore;
			break;
		case ScoreType.Hero:
			gainScore = currentStageData.heroScore;
			break;
		case ScoreType.Legend:
			gainScore = currentStageData.legendScore;
			break;
		}

		if (GetClearCount() < currentStageData.scenarioClearCount)
		{
			SetClearCount(currentStageData.scenarioClearCount);
		}
		
		SetScore(gainScore);
		
		_bossAttackEndTimeInMillisecs = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
		
		// Soldiers still in the launcher count as both survived and waiting, as on a normal clear.
		_stageClearSurvivedSoldierCount = _soldierLauncher.SoldierCount;
		_stageClearWaitingSoldierCount = _soldierLauncher.SoldierCount;

		_playType = EStagePlayType.ClearedPlay;
		
		UIManager.Instance.EnablePowerGauge(false);
		UIManager.Instance.ShowPowerGauge(false, 0.5f);
		
		// Without cheat, the usual ending runs through LastAction; with cheat, the finish packet
		// is sent at once.
		if (cheat == false)
		{
			LastAction();
		}
		else
		{
			StageClear();
		}
	}
	
	public void PlayForceFail() {
		if(currentStageData != null && 
			_playType == EStagePlayType.Play) {
			PlayStop();
			
			UIManager.Instance.EnablePowerGauge(false);
			UIManager.Instance.ShowPowerGauge(false, 0.5f);
			
			// Invoke looks methods up by their name string, so renaming StageFail, StageClear or
			// LastRewardSoldierShot silently breaks the calls made this way.
			Invoke("StageFail", 0.0f);
		}
	}
	
	//============================================================================
	// Move Scene
	//============================================================================
	
	void LastAction()
	{
		// Tutorial games and Boss mode go to StageClear after the popup delay; other modes start
		// the final reward shot after 0.1 seconds.
		if (false == PlayDataManager.Instance.startUnityTest)
		{
			if(GameFramework.Instance.GetGameModeType() == GameModeType.SCN_Tutorial)
			{
				Invoke("StageClear", settingVariable.stageClearPopupDelay);
			}
			else 
			{
				if (stageMode == StageMode.Boss)
				{
					Invoke("StageClear", settingVariable.stageClearPopupDelay);
				}
				else
				{
					Invoke("LastRewardSoldierShot", 0.1f);
				}
			}
		}
		else
		{
			if(GameFramework.Instance.GetGameModeType() == GameModeType.SCN_Tutorial)
			{
				Invoke("StageClear", settingVariable.stageClearPopupDelay);
			}
			else
			{
				if (stageMode == StageMode.Boss)
				{
					Invoke("StageClear", settingVariable.stageClearPopupDelay);
				}
				else
				{
					Invoke("LastRewardSoldierShot", 0.1f);
				}
			}
		}
	}
	
	//============================================================================
	// Reinforcement
	//============================================================================
	public ReinforcementType GetReinforcementType() {
		return _reinforcementType;
	}

	public void SetReinforcementType(ReinforcementType reinforcementType) {
		_reinforcementType = reinforcementType;
	}

	void RequestReinforcement(bool addCount = false) {
		// Marking the popup as shown stops UpdateStage from checking the clear state again. With
		// addCount true, the popup counter rises first, so the first request looks up the
		// AddSoldierData for count 1; a later call from the ruby shop reuses the same count.
		SetReinforcementType(ReinforcementType.ShowReinforcementUI);
		
		StoreData storeData = null;
		AddSoldierDataHandler addSoldierDataHandler = GameDataManager.Instance.addSoldierDataHandler;
		StoreDataHandler storeDataHandler = GameDataManager.Instance.storeDataHandler;
		if (addCount == true)
		{
			++_bonusSoldierPopUpCount;
		}
		AddSoldierData addSoldierData = addSoldierDataHandler.GetAddSoldierData(_bonusSoldierPopUpCount);
		
		if (addSoldierData != null)
		{
			storeData = storeDataHandler.GetStoreData(addSoldierData.storeID);
		}
		
		// Nothing more happens when no store entry matches the current count.
		if (storeData != null)
		{
			CameraManager.Instance.PlayColorCorrection(0.3f, 0.3f, 100000.0f, 1);
			
			//castleDefense인 경우 지원없음.
			if(StageManager.Instance.stageMode == StageMode.CastleDefense) {
				// CastleDefense gets no offer, and the stage fails 1.5 seconds later.
				Invoke ("StageFail", 1.5f);
				return;
			}
			//show Confirm
			string message = string.Format(GameDataManager.Instance.messageDataHandler.GetMessage(13), 
			                               storeData.price, StageManager.Instance.currentStageData.cashItemAddSoldier * addSoldierData.percent / SoldierPerHero);
			// The offered soldiers are a percentage of the stage's cashItemAddSoldier, using
			// integer division: 500 at 30 percent gives 500*30/100 = 150.
			UI_AugmentationForces augmentationForce = UIManager.Instance.CreateAugmentationForces(StageManager.Instance.currentStageData.cashItemAddSoldier * addSoldierData.percent / SoldierPerHero, storeData.price);
			if(null == augmentationForce) {
				return ;
			}
		}
	}
	private void ShowInstantMessageAndFail(string text)
	{
		// Fails the stage after the instant message's visible time minus its hide time.
		UIManager.Instance.AddInstantMessage(text);
		Invoke("StageFail", UIManager.Instance.GetUI<UI_InstantMessage>("InstantMessage").visibleTime - UIManager.Instance.GetUI<UI_InstantMessage>("InstantMessage").hideTime);
	}
	/// <summary>
	/// Takes the price from the first store entry of type AddSoldier. If the user has fewer rubies,
	/// the message box calls onRubyShop or OnReinforcementNo on this object by name, so those
	/// method names must stay as they are; otherwise the purchase request goes to the server and
	/// the popup hides.
	/// </summary>
	public void OnReinforcementYes(UI_AugmentationForces augmentationForce) {
        // 다이아 갯수 확인
		StoreData storeData = null;
		StoreDataHandler storeDataHandler = GameDataManager.Instance.storeDataHandler;
		int count = storeDataHandler.GetCount();
		StoreItemType storeItemType = StoreItemType.AddSoldier;
		
		for( int i = 0; i < count; ++i)
		{
			storeData = storeDataHandler.GetStoreDataByIndex(i);
			if(storeData.type == storeItemType)
				break;
		}
		
		if (storeData.price > PlayDataManager.Instance.UserData.ruby)
		{
			UIManager.Instance.MessageBox(GameDataManager.Instance.messageDataHandler.GetMessage(14), gameObject, "onRubyShop", "OnReinforcementNo", false);
			return;
		}

        // 서버에 구매 체크 후 상점 연동
        cCG_SCENARIO_CALL_BONUS_SOLDIER_REQ packet = new cCG_SCENARIO_CALL_BONUS_SOLDIER_REQ();
        NetManager.Instance.SendPacket(ePacketOpcode.CG_SCENARIO_CALL_BONUS_SOLDIER_REQ,
                                       ePacketOpcode.GC_SCENARIO_CALL_BONUS_SOLDIER_RES,
                                       packet, true);
		augmentationForce.Hide(true);
	}

    /// <summary>
    /// Declining records UseReinforcement, hides the popup if it is present and fails the stage.
    /// </summary>
    public void OnReinforcementNo() {
		SetReinforcementType(ReinforcementType.UseReinforcement);

		UI_AugmentationForces augmentationFrore = UIManager.Instance.GetUI<UI_AugmentationForces>("AugmentationForces");
		
		if( augmentationFrore != null ) {
			augmentationFrore.Hide(false);
		}
		StageFail();
    }

	public void onRubyShop()
	{
		// Remove-then-add keeps a single subscription. When the ruby shop closes, onUIEvent
		// unsubscribes and shows the reinforcement offer again without raising the popup count.
		UIManager.Instance.visibleUIEvent -= onUIEvent;
		UIManager.Instance.visibleUIEvent += onUIEvent;
		
		UIManager.Instance.CreateShop(EShopType.Ruby);
	}
	
	private void onUIEvent(UIType type, bool visible)
	{
		if (type == UIType.ShopRuby && visible == false)
		{
			UIManager.Instance.visibleUIEvent -= onUIEvent;
			
			RequestReinforcement();
		}
	}

	public void UpdateStage(float deltaTime) {

		// While playing, the sub-systems update in a fixed order: buffs, objects, waves, triggers,
		// then item buffs. In Ready only the cinematic system updates, and Stop and Pause update
		// nothing.
		if( IsPlaying() ) {
			_stageTime += deltaTime;
			
			_stageBuffSystem.UpdateBuffSystem(deltaTime);
			_stageObjSystem.UpdateObjSystem(deltaTime);
			_stageWaveSystem.UpdateWaveSystem(deltaTime);
			_stageTriggerSystem.UpdateTriggerSystem(deltaTime);
			_stageItemBuffSystem.UpdateItemBuffSystem(deltaTime);
			
			// Fires once, when the stage time first passes the time rolled in PlayStart.
			if (!_isSpawnRandomBox && _spawnRandomBoxTime < _stageTime )
			{
				SpawnRandomBox(PlayDataManager.Instance.ScenarioBeginBuffGuidFromRandomBox, PlayDataManager.Instance.ScenarioBeginItemGuidFromRandomBox);
				_isSpawnRandomBox = true;
			}

			if(_playType == EStagePlayType.Play && _reinforcementType != ReinforcementType.ShowReinforcementUI) { // 보강팝업이 출력중인 상황에서 보강을 사용하지 않겠다고 처리하면 StageClar 나 StageFail이 호출될 수 있다.
				switch(CheckStageClear()) {
				case EStageClearResultType.Success:
					// Switching to ClearedPlay first stops further clear checks. The listeners
					// then run, the boss end time is stamped and the remaining soldiers are
					// recorded before LastAction.
					_playType = EStagePlayType.ClearedPlay;
					
					if (OnStageClearSuccessEvent != null)
					{
						OnStageClearSuccessEvent();
					}
					
					UIManager.Instance.EnablePowerGauge(false);
					UIManager.Instance.ShowPowerGauge(false, 0.5f);
					
					if (OnStageFinished != null)
					{
						OnStageFinished();
					}
					
					_bossAttackEndTimeInMillisecs = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
					_stageClearWaitingSoldierCount = _soldierLauncher.SoldierCount;
					_stageClearSurvivedSoldierCount = _soldierLauncher.SoldierCount;
					
					LastAction();
					break;
				case EStageClearResultType.Fail:
					// A Fail must be reported on consecutive frames for more than 0.5 seconds
					// before it is acted on, and any None result resets the timer. At 60 fps that
					// is roughly 30 frames.
					if (_currentFailCheckTime > _failCheckTime)
					{
						PlayStop();

						bool bRequestReinforcement = false;
						// Outside the Unity test run, reinforcement is offered in Normal mode only
						// when the challenge count reaches minChallengeCountForBonusSoldier and
						// the stage has a cashItemAddSoldier amount; in the test run, Normal mode
						// alone is enough. Giving up cancels the offer.
						if (false == PlayDataManager.Instance.startUnityTest)
						{
							// 보강에 의한 클리어 수 보상은 전투의 동일한 challenge에서는 한번만 지급된다. 
							if ((int)stageMode == (int)StageMode.Normal &&
								StageManager.Instance.currentStageChallengeCount >= StageManager.Instance.minChallengeCountForBonusSoldier &&
								currentStageData.cashItemAddSoldier != 0)
							{
								bRequestReinforcement = true;
							}
						}
						else
						{
							if ((int)stageMode == (int)StageMode.Normal)
							{
								bRequestReinforcement = true;
							}
						}

						if (StagePlayGiveUp == true)
						{
							bRequestReinforcement = false;
						}
						
						if (bRequestReinforcement == true)
						{
							// Only the first fail after LoadStage offers reinforcement; once the
							// type has moved past ReadyReinforcementUI, the stage simply fails.
							if (_reinforcementType == ReinforcementType.ReadyReinforcementUI)
							{
								RequestReinforcement(true);
							}
							else
							{
								StageFail();							
							}
						}
						else
						{
							StageFail();
						}						
					}
					else {
						_currentFailCheckTime += TimeManager.GetDeltaTime();
					}
					break;
				case EStageClearResultType.None:
				default:
					_currentFailCheckTime = 0.0f;
					break;
				}
			}
			else if(_playType == EStagePlayType.LastRewardSoldierShot)
			{
				// The final phase ends once the launcher is empty and no player unit is still a
				// reward soldier; the flag below is true while any such soldier remains.
				if(_soldierLauncher.SoldierCount <= 0){
					UnitList unitList = (UnitList)_stageObjSystem.GetObjListOfType(EObjType.Unit);		
					bool bAllRewardSoldier = false;
					HashSet<ObjBase> unitHashSet = unitList.GetUnitHashSet(EUnitType.Player);
					foreach(ObjBase objBase in unitHashSet)
					{
						if (null == objBase) continue;
						
						Player shotPlayer = (Player) objBase;
						if (shotPlayer.IsRewardSoldier()) {
							bAllRewardSoldier = true;
							break;
						}
					}
					
					if(!bAllRewardSoldier) {
						if (UIManager.Instance.GetUI("MissionComplete") != null)
						{
							UIManager.Instance.GetUI<UI_MissionComplete>("MissionComplete").Hide();
						}
						StageClear();						
					}
				}
			}
		}
		else if (_playType == EStagePlayType.Ready)
		{
			_stageCinematicSystem.UpdateCinematicSystem(deltaTime);
		}
	}
	
	void LastRewardSoldierShot()
	{
		// Each launched player that is not yet a reward soldier becomes one worth 10 to 69 gold,
		// since the int Range upper bound is exclusive. The number of newly tagged soldiers is
		// added to the survived count.
		SetLastGoldSoldierShotDelay();
		_playType = EStagePlayType.LastRewardSoldierShot;
		
		// 치명타 유저에게 획득한 골드 통보 UI.
		UIManager.Instance.CreateUI ("MissionComplete", true);
		
		int launchedSoldierCount = 0;
		UnitList unitList = (UnitList)_stageObjSystem.GetObjListOfType(EObjType.Unit);
		HashSet<ObjBase> unitHashSet = unitList.GetUnitHashSet(EUnitType.Player);
		foreach(ObjBase objBase in unitHashSet)
		{
			if (null == objBase) continue;

			Player shotPlayer = (Player) objBase;
			if (shotPlayer.IsShotSoldier() && !shotPlayer.IsRewardSoldier()) {
				int gold = UnityEngine.Random.Range(10, 70);
				shotPlayer.SetRewardSoldier(RewardFontType.Gold, gold);
				shotPlayer.SetRewardSoldierAliveTime();
				++launchedSoldierCount;
			}
		}
		_stageClearSurvivedSoldierCount += launchedSoldierCount;
	}
	
	//=============================================================================
	// Stage Clear / Fail
	//=============================================================================
	void StageClear() {
		// Sets ClearedPlay before sending the success packet; it is reached both directly and by
		// name through Invoke.
		_playType = EStagePlayType.ClearedPlay;
		
		SendFinishPacket(true);
	}
	
	void StageFail() {
		// The counts are zeroed before the packet, so a failed Normal stage reports no survivors.
		// Tutorial arrow soldiers are removed through DelObj.
		PlayStop();
		
		_stageClearSurvivedSoldierCount = 0;
		_stageClearWaitingSoldierCount = 0;
		
		if (OnStageFinished != null)
		{
			OnStageFinished();
		}
		
		if (TutorialManager.IsExistInstance() == true)
		{
			List<Player> arrowSoldierList = TutorialManager.Instance.GetArrowSoldierList();
			foreach (Player shotPlayer in arrowSoldierList)
			{
				DelObj(shotPlayer);
			}
			TutorialManager.Instance.ClearArrowSoldierList();
		}

		UIManager.Instance.EnablePowerGauge(false);
		UIManager.Instance.ShowPowerGauge(false, 0.5f);
		
		SendFinishPacket(false);
	}

	private void SendFinishPacket(bool isSuccess)
	{
		if (currentStageId == -1) return;

		// Buffs are cleared even for BossTrial stages, which return below without sending a
		// packet.
		ClearBuffAll ();

		// 기록 스테이지 처리.
		if (currentStageData.stageType == (int)StageType.BossTrial)
		{
			return;
		}
		
		if (StageManager.Instance.stageMode == StageMode.CastleDefense)
		{
			// The 0-based wave index is stored, then sent as a 1-based wave number.
			NetDataManager.Instance.CastleDefense.sentClearWaveIndex = _stageWaveSystem.GetCurrentWaveIndex();

			cCG_CASTLE_DEFENSE_FINISH_REQ packet = new cCG_CASTLE_DEFENSE_FINISH_REQ();
			packet.score = StageManager.Instance.GetScore();
			packet.wave = (short)(NetDataManager.Instance.CastleDefense.sentClearWaveIndex + 1);
			packet.killedEnemyCount = StageManager.Instance.GetEnemyKillCount();
			NetManager.Instance.SendPacket(ePacketOpcode.CG_CASTLE_DEFENSE_FINISH_REQ,
			                               ePacketOpcode.GC_CASTLE_DEFENSE_FINISH_RES,
			                               packet, false);
		}
		else if (StageManager.Instance.stageMode == StageMode.Gamble)
		{
			cCG_GAMBLE_FINISH_REQ packet = new cCG_GAMBLE_FINISH_REQ();
			packet.score = StageManager.Instance.GetScore();
			NetManager.Instance.SendPacket(ePacketOpcode.CG_GAMBLE_FINISH_REQ,
			                               ePacketOpcode.GC_GAMBLE_FINISH_RES,
			                               packet, false);
		}
		else if (StageManager.Instance.stageMode == StageMode.Boss)
		{
			cCG_BOSS_FINISH_ATTACK_REQ packet = new cCG_BOSS_FINISH_ATTACK_REQ();
			// A failed boss attack reports a clear time of 0.
			if (isSuccess == true)
			{
				packet.clearTimeInMillisecs = GetBossAttackClearTimeInMillisecs();
			}
			else
			{
				packet.clearTimeInMillisecs = 0;
			}
			
			NetManager.Instance.SendPacket(ePacketOpcode.CG_BOSS_FINISH_ATTACK_REQ,
			                               ePacketOpcode.GC_BOSS_FINISH_ATTACK_RES,
			                               packet, false);
		}
		else
		{
			// 일반 스테이지에 대한 처리 방식 체크.
			PlayDataManager.Instance.wasVictory = isSuccess;
			cCG_SCENARIO_FINISH_STAGE_REQ packet = new cCG_SCENARIO_FINISH_STAGE_REQ();
			// Clearing type 3, 2 or 1 follows the highest threshold reached: with legendScore
			// 3000, heroScore 2000 and a score of 2500, the type is 2. A fail sends 0 and records
			// which of the score and count conditions were still met.
			if (true == isSuccess)
			{
				StageData stageData = GameDataManager.Instance.StageTable.GetStageData(currentStageId);
				if (stageData.legendScore <= StageManager.Instance.GetScore())
				{
					packet.clearingType = 3;
				}
				else if (stageData.heroScore <= StageManager.Instance.GetScore())
				{
					packet.clearingType = 2;
				}
				else
				{
					packet.clearingType = 1;
				}
			}
			else
			{
				packet.clearingType = 0;
				
				StageData stageData = GameDataManager.Instance.StageTable.GetStageData(currentStageId);
				NetDataManager.Instance.defeatScoreComplete = (stageData.clearScore <= StageManager.Instance.GetScore());
				NetDataManager.Instance.defeatConditionComplete = (stageData.scenarioClearCount <= StageManager.Instance.GetClearCount());
			}

			packet.clearConditionParameter = StageManager.Instance.GetClearCount();

			packet.score = StageManager.Instance.GetScore();
			packet.survivedSoldierCount = _stageClearSurvivedSoldierCount;
			packet.waitingSoldierCount = _stageClearWaitingSoldierCount;
			packet.gainedItemGuidFromRandomBoxSoFar = StageManager.Instance.GetGainedItemGuidFromRandomBox();
			packet.bonusSoldierPopUpCount = StageManager.Instance.GetBonusSoldierPopUpCount();
			packet.killedEnemyCount = StageManager.Instance.GetEnemyKillCount();
			packet.escapedCount = StageManager.Instance.GetEscapedCount();
			packet.usedStrongSoldierCount = StageManager.Instance.GetUsedStrongSoldierCount();

			// 보급소 관련 처리.
			int[] kioskItemIdList = new int[]
			{
				(int)IngameItemType.RageOfGod,
				(int)IngameItemType.Bomb,
				(int)IngameItemType.Lightning
			};

			// Counts for the three kiosk items come from the item UI when it exists, and otherwise
			// from the user's scenario inventory. An item that is not found stays at 0, and when
			// an item is found more than once the last match wins.
			packet.kioskItemCountList = new int[kioskItemIdList.Length];
			
			UI_ItemActive uiItemActive = UIManager.Instance.GetUI<UI_ItemActive>("ItemActive");
			if (null != uiItemActive)
			{
				UI_ItemActive.ItemActiveInfo[] itemActiveInfoList = uiItemActive.itemActiveInfos;
				for (int i = 0; i < kioskItemIdList.Length; ++i)
				{
					for (int j = 0; j < itemActiveInfoList.Length; ++j)
					{
						if (itemActiveInfoList[j].buffData.GetId() == kioskItemIdList[i])
						{
							packet.kioskItemCountList[i] = itemActiveInfoList[j].count;
						}
					}
				}
			}
			else
			{
				cItemInfo[] itemInfoList = PlayDataManager.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList;
				for (int i = 0; i < kioskItemIdList.Length; ++i)
				{
					for (int j = 0; j < itemInfoList.Length; ++j)
					{
						if (itemInfoList[j].itemGuid == kioskItemIdList[i])
						{
							packet.kioskItemCountList[i] = itemInfoList[j].itemCount;
						}
					}
				}
			}
			
			int tempTutorialCompleteStageOrderId = PlayDataManager.Instance.UserData.tutorialCompleteStageOrderId;
			if (PlayDataManager.Instance.startUnityTest == true)
			{
				tempTutorialCompleteStageOrderId = GameDataManager.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[2];
			}

			NetManager.Instance.SendPacket(ePacketOpcode.CG_SCENARIO_FINISH_STAGE_REQ,
			                               ePacketOpcode.GC_SCENARIO_FINISH_STAGE_RES,
			                               packet, false);
		}
	}

	/// <summary>
	/// Found under the Stage object in LoadStage; most soldier-count and shot-delay methods read
	/// it.
	/// </summary>
	SoldierLauncher _soldierLauncher;

	public List<DynamicUnit> GetTargetPlayerByBomb()
	{
		// Returns the enabled, active player units that have a status property and a part 0,
		// skipping layer 10 units; they become the bomb's blast centres and the targets of the
		// rage and bomb effects.
		UnitList unitList = (UnitList)_stageObjSystem.GetObjListOfType(EObjType.Unit);
		List<HashSet<ObjBase>> arrTargetUnitHashSet = new List<HashSet<ObjBase>>();
		arrTargetUnitHashSet.Add(unitList.GetUnitHashSet(EUnitType.Player));
		
		List<DynamicUnit> arrTarget = new List<DynamicUnit>();
		
		for(int i = 0; i < arrTargetUnitHashSet.Count; ++i)
		{
			HashSet<ObjBase> targetUnitHashSet = arrTargetUnitHashSet[i];
			foreach(ObjBase objBase in targetUnitHashSet)
			{
				if (null == objBase) continue;
				
				DynamicUnit unit = (DynamicUnit) objBase;
				if (unit.gameObject.layer == 10)
				{// 부가유닛
					continue;
				}
				if (unit.GetEnableObj() == false) continue;
				if(unit.gameObject.activeSelf == false) continue;
				
				UnitStatusProperty unitStatusProperty = unit.GetUnitStatusProperty();			
				if (unitStatusProperty == null) continue;
				
				Parts parts = unitStatusProperty.GetParts(0);
				if(parts == null){
					continue;
				}
				
				arrTarget.Add(unit);
			}
		}
		
		return arrTarget;
	}

	public IEnumerator _delayFx(bool realTime, float delay, FxInfo fxInfo, DynamicUnit unit, FxParamData fxParamData)
	{		
		// realTime selects a wait in unscaled time, which is used while the time scale is held at
		// 0. The effect plays only if the unit is still in the stage's object lists after the
		// wait.
		if(realTime == true)
		{
			yield return StartCoroutine(ProjectA.Util.WaitForSecondsByUnscaledTime(delay));
		}
		else
		{
			yield return new WaitForSeconds(delay);
		}
		
		if (IsContainObj(unit) == true)
		{
			unit.PlayFx(fxInfo, fxParamData,  Vector3.zero, Quaternion.identity);
		}
	}
	
	public bool UsingLightning()
	{
		// Item use or a running lightning sequence counts only in Normal mode; CheckStageClear
		// uses this to hold off the out-of-soldiers fail.
		if (StageManager.Instance.stageMode == StageMode.Normal)
		{
	        UI_ItemActive uiItemActive = UIManager.Instance.GetUI<UI_ItemActive>("ItemActive");
	        if (uiItemActive.GetUsingItem() == true)
	        {
		        return true;
	        }
			
			if (_isLightningCoroutine == true)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void ProcessUseItem(UI_ItemActive.ItemActiveInfo itemActiveInfo)
	{
		StartCoroutine(_processUseItem(itemActiveInfo));
	}
	
	IEnumerator _processUseItem(UI_ItemActive.ItemActiveInfo itemActiveInfo)
	{
		// Marks the item as in use and holds the time scale at 0 under a key for the whole
		// sequence. It plays the general effect plus the item's own whole-screen effect, and for
		// rage and bomb it also plays a per-player effect, each after a random delay of 0 to 0.8
		// seconds in unscaled time.
		if (itemActiveInfo == null) yield break;
		if (itemActiveInfo.buffData == null) yield break;
		
		UI_ItemActive uiItemActive = UIManager.Instance.GetUI<UI_ItemActive>("ItemActive");
		uiItemActive.SetUsingItem(true);
		
		int targetGroupVal = 0;
		
		int timekey = TimeManager.Instance.SetTimeScale(0.0f);
		
		FxInfo fxInfo = new FxInfo(uiItemActive.itemActiveFxName);
		Singleton<FxManager>.Instance.PlayFx(fxInfo, Vector3.zero, Quaternion.identity);
		
		if (itemActiveInfo.buffData.id == (int)IngameItemType.RageOfGod)
		{
			FxInfo wholeFxInfo = new FxInfo(uiItemActive.rageWholeFxName);
			Singleton<FxManager>.Instance.PlayFx(wholeFxInfo, Vector3.zero, Quaternion.identity);
			
			List<DynamicUnit> playerList = GetTargetPlayerByBomb();

			FxInfo playerFxInfo = new FxInfo(uiItemActive.ragePlayerFxName);

			FxParamData fxParamData = new FxParamData();
			fxParamData.isAttach = true;
			
			for(int i = 0; i < playerList.Count; ++i)
			{
				float randomRange = UnityEngine.Random.Range(0.0f, 0.8f);
				StartCoroutine(_delayFx(true, randomRange, playerFxInfo, playerList[i], fxParamData));
			}
		}
		else if (itemActiveInfo.buffData.id == (int)IngameItemType.Bomb)
		{
			FxInfo wholeFxInfo = new FxInfo(uiItemActive.bombWholeFxName);
			Singleton<FxManager>.Instance.PlayFx(wholeFxInfo, Vector3.zero, Quaternion.identity);
			
			List<DynamicUnit> playerList = GetTargetPlayerByBomb();
			
			FxInfo playerFxInfo = new FxInfo(uiItemActive.bombPlayerFxName);

			FxParamData fxParamData = new FxParamData();
			fxParamData.isAttach = true;

			for(int i = 0; i < playerList.Count; ++i)
			{
				float randomRange = UnityEngine.Random.Range(0.0f, 0.8f);				
				StartCoroutine(_delayFx(true, randomRange, playerFxInfo, playerList[i], fxParamData));
			}
		}
		else if (itemActiveInfo.buffData.id == (int)IngameItemType.Lightning)
		{
			FxInfo wholeFxInfo = new FxInfo(uiItemActive.lightningWholeFxName);
			Singleton<FxManager>.Instance.PlayFx(wholeFxInfo, Vector3.zero, Quaternion.identity);
		}
		
		// This wait also uses unscaled time, so it can end while the scale is 0. The buff is added
		// afterwards, and one frame later the time scale key is released and the item is marked as
		// no longer in use.
		yield return StartCoroutine(ProjectA.Util.WaitForSecondsByUnscaledTime(uiItemActive.itemActiveFxWaitTime));			
		
		// In CastleDefense the buff targets the current defender hero's group; otherwise the group
		// is 0.
		if(StageManager.Instance.stageMode == StageMode.CastleDefense) {
			DefUnitInfo defUnitInfo = StageManager.Instance.GetCurrentDefHeroInfo();
			if(defUnitInfo != null ) {
				targetGroupVal = defUnitInfo.defUnitLevelData.defUnitId;
			}
		}
		AddBuff(itemActiveInfo.buffData, null, 0, targetGroupVal);
		yield return null;
		
		TimeManager.Instance.ReleaseTimeScale(timekey);
		uiItemActive.SetUsingItem(false);
	}
	
	public IEnumerator Bomb(BuffData buffData, EDeadStateType deadStateType)
	{
		// Each targeted player becomes a blast centre. A temporary trigger circle of radius
		// buffVal1/100 (150 gives 1.5) is placed at the player, the blast effect plays, the
		// player's physics is disabled, and the parts inside are found before the temporary object
		// is destroyed.
		if (buffData == null) yield break;
		
		UnitStatusProperty baseUnitStatusProperty = _soldierLauncher.pfPlayer_N.GetComponent<UnitStatusProperty>();
        if (baseUnitStatusProperty == null)
        {
	        yield break;
        }
		
		List<Parts> partsList = new List<Parts>();

		int unitIdx = baseUnitStatusProperty.masterParts.unitIdx;
		UnitData unitData = GameDataManager.Instance.unitDataHandler.GetData(unitIdx);

		int unitPower = 0;
		if (null != unitData)
		{
			unitPower = unitData.baseStatus.power;
		}

		List<DynamicUnit> playerList = GetTargetPlayerByBomb();
		
		List<DynamicUnit> removeUnits = new List<DynamicUnit>();
		
		for(int i = 0; i < playerList.Count; ++i)
		{
			DynamicUnit player = playerList[i];
			
			GameObject bombObject = new GameObject();
			bombObject.transform.position = player.trans.position;
			
			CircleCollider2D circleCollider2d = bombObject.AddComponent<CircleCollider2D>();
			circleCollider2d.radius = buffData.buffVal1 / 100f;
			circleCollider2d.isTrigger = true;
			
			FxInfo onFxInfo = buffData.onFxInfo;
			if (null != onFxInfo)
			{
				if (-1 != onFxInfo.GetID())
				{
					Singleton<FxManager>.Instance.PlayFx(onFxInfo, bombObject.transform.position, Quaternion.identity);
				}
			}
			
			Physics2DProperty physics2DProperty = player.GetPhysics2DProperty();
			if(physics2DProperty != null) {
				physics2DProperty.SetEnablePhysics(false);
			}
			
			Parts[] targetPartsArray = GetPartsFromCollider2D(circleCollider2d);
			
			Destroy(bombObject);
			
			for(int j = 0; j < targetPartsArray.Length; ++j)
			{
				DynamicUnit targetUnit = targetPartsArray[j].GetUnitBase();
				if (null == targetUnit) continue;
				
				if (targetUnit.GetEnableObj() == false) continue;
				if (targetUnit.gameObject.activeSelf == false) continue;

				int camp = targetUnit.GetCamp();
				// Units in camps 0 and 1 take no bomb damage, and a part overlapped by several
				// blasts is damaged once per blast.
				if (0 == camp || 1 == camp)
				{
					continue;
				}

				UnitStatusProperty targetUnitStatusProperty = targetUnit.GetUnitStatusProperty();
				if(targetUnitStatusProperty) 
				{
					Parts targetParts = targetPartsArray[j];
					if(targetParts != null) 
					{
						// 마스터 파츠는 대미지 조건을 체크해 줍니다.
						if (0 == targetParts.GetPartsIdx() &&
							false == targetUnitStatusProperty.CheckMasterPartsDamageCondition())
						{
							continue;
						}

						DamageInfo damageInfo = new DamageInfo();
						damageInfo.damageType = DamageType.Special;
						damageInfo.deadStateType = EDeadStateType.Fire;
		                // Example: power 50 and buffVal2 200 give 100; adding a
		                // GetHPByRate(buffVal3) of 40 makes 140; an absorptionBomb of 50 then
		                // scales it to 70.
		                damageInfo.damage = (int) ((float)unitPower * (float)buffData.buffVal2 / 100f + targetParts.inGameStatus.GetHPByRate(buffData.buffVal3));
						damageInfo.attackUnit = null;
						damageInfo.damageDirection = Vector3.zero;
		                
		                UnitData targetUnitData = targetParts.GetUnitData();
		                if (null != targetUnitData)
		                {
			                damageInfo.damage = (int)(damageInfo.damage * (targetUnitData.absorptionBomb / 100f));
		                }
		                
		                targetParts.TakeDamage(damageInfo, true, false);						
	                }
                }
			}
			removeUnits.Add(player);
		}

		// Players leave through Dead_Exit only after every blast has been computed.
		for(int i = 0; i < removeUnits.Count; ++i)
		{
			removeUnits[i].Dead_Exit();
		}

		UI_ItemActive uiItemActive = UIManager.Instance.GetUI<UI_ItemActive>("ItemActive");
		if (uiItemActive)
		{
			CameraManager.Instance.PlayShake(uiItemActive.bombShakeParam);
		}
	}
	

	public List<Parts> GetTargetPartsByLighting()
	{
		// Collects the enemy parts that can be struck. The unit must be enabled, active, alive,
		// outside camps 0 and 1 and inside a 7.2 by 12.8 rectangle centred on the Stage object.
		// The part must be killable, alive, not named Shield, pass the master-part condition, have
		// at least one enabled collider and have a block rate under 100.
		UnitList unitList = (UnitList)_stageObjSystem.GetObjListOfType(EObjType.Unit);
		HashSet<ObjBase> enemyUnitHashSet = unitList.GetUnitHashSet(EUnitType.Enemy);
		
		List<Parts> arrTarget = new List<Parts>();
		
		foreach(ObjBase objBase in enemyUnitHashSet)
		{
			if (null == objBase) continue;
			
			DynamicUnit unit = (DynamicUnit) objBase;
			EUnitType unitType = unit.GetUnitType();
			
			if (unit.GetEnableObj() == false) continue;
			if(unit.gameObject.activeSelf == false) continue;

			int camp = unit.GetCamp();
			if (0 == camp || 1 == camp)
			{
				continue;
			}
			
			if (unit.IsDead()) continue;
			
			UnitStatusProperty unitStatusProperty = unit.GetUnitStatusProperty();			
			if (unitStatusProperty == null) continue;
			
			Vector3 projectApos = stage.gameObject.transform.position;
			Rect lightningTargetRect = new Rect(projectApos.x - 3.6f, projectApos.y - 6.4f, 7.2f, 12.8f);
			
			if(unitStatusProperty) 
			{
				int partsCount = unitStatusProperty.GetPartsCount();


				for(int j = 0; j < partsCount; ++j) 
				{
					Parts parts = unitStatusProperty.GetParts(j);
					if(parts != null) 
					{
						if (false == parts.isEnableDead)
						{
							continue;
						}

		                if (parts.IsDead())
		                {
			                continue;
		                }

						// The unit's position is tested here, not the part's.
						if (lightningTargetRect.Contains(unit.transform.position) == false)
						{
							continue;
						}
						
						if (string.Compare(parts.partsName, "Shield") == 0)
						{
							// 쉴드는 타겟에서 제외한다.
							continue;
						}
						
						// 마스터 파츠는 대미지 조건을 체크해 줍니다.
						if (0 == parts.GetPartsIdx() &&
						    false == unitStatusProperty.CheckMasterPartsDamageCondition())
						{
							continue;
						}


						bool bHit = false;
						List<Physics2DParts> physics2DPartsList = parts.GetPhysics2DPartsList();
						for (int k = 0; k < physics2DPartsList.Count; ++k)
						{
							for (int m = 0; m < physics2DPartsList[k].collider2DExtends.Length; ++m)
							{
								Collider2D indexPartsCollider = physics2DPartsList[k].collider2DExtends[m].collider2D;
								if (indexPartsCollider != null)
								{
									if (indexPartsCollider.enabled == true)
									{
										bHit = true;
										break;
									}
								}
							}
							if (bHit == true)
							{
								break;
							}
						}
						if (bHit == false)
						{
							continue;
						}

						int blockRate = unit.GetFinalStatusExceptBuffOccurResult(StatusType.Block, parts.GetOrignStatus());
		                if (blockRate >= 100)
		                {
			                continue;
		                }

		                arrTarget.Add(parts);
		            }
		        }
		    }
		}
		
		return arrTarget;
	}

	public IEnumerator Lightning(BuffData buffData, EDeadStateType deadStateType)
	{
		// Fires buffVal1 strikes, each choosing uniformly among the current targets. Each strike
		// plays the effect at the first collider's bounds centre (or the unit position), shakes
		// the camera and starts a delayed LightningDamage. A strike with no targets is skipped
		// without waiting.
		if (buffData == null) yield break;
		
		UnitStatusProperty baseUnitStatusProperty = _soldierLauncher.pfPlayer_N.GetComponent<UnitStatusProperty>();
        if (baseUnitStatusProperty == null)
        {
	        yield break;
        }
		
		// The run number lets overlapping runs share one flag: if run 1 is still going when run 2
		// starts, run 1 ends seeing 2 and leaves the flag set for run 2.
		int lightningIdx = ++_lightningCoroutineIdx;
		_isLightningCoroutine = true;

		int unitIdx = baseUnitStatusProperty.masterParts.unitIdx;
		UnitData unitData = GameDataManager.Instance.unitDataHandler.GetData(unitIdx);

		int unitPower = 0;
		if (null != unitData)
		{
			unitPower = unitData.baseStatus.power;
		}
		
		UI_ItemActive uiItemActive = UIManager.Instance.GetUI<UI_ItemActive>("ItemActive");
		for (int i = 0; i < buffData.buffVal1; ++i)
		{
			UnitList unitList = (UnitList)_stageObjSystem.GetObjListOfType(EObjType.Unit);
			HashSet<ObjBase> unitHashSet = unitList.GetUnitHashSet(EUnitType.Enemy);

			List<Parts> partsList = GetTargetPartsByLighting();
			if (partsList.Count == 0)
			{
				continue;
			}
			int rnd = UnityEngine.Random.Range(0, partsList.Count);
			
			Parts selectParts = partsList[rnd];

			DynamicUnit selectUnit = selectParts.GetUnitBase();
			
			List<Physics2DParts> physics2DParts = selectParts.GetPhysics2DPartsList();
			if (physics2DParts.Count > 0)
			{
				Vector3 center = selectUnit.transform.position;
				if ((physics2DParts[0].collider2DExtends.Length > 0) &&
				    (null != physics2DParts[0].collider2DExtends[0].collider2D))
				{
					center = physics2DParts[0].collider2DExtends[0].collider2D.bounds.center;
				}
				
				
				FxInfo onFxInfo = buffData.onFxInfo;
				if (null != onFxInfo)
				{
					if (-1 != onFxInfo.GetID())
					{
						Singleton<FxManager>.Instance.PlayFx(onFxInfo, center, Quaternion.identity);
					}
				}			
			}
			
			StartCoroutine(LightningDamage(uiItemActive.lightningDamgeWaitTime, selectUnit, selectParts, unitPower, buffData));
			
			CameraManager.Instance.PlayShake(uiItemActive.lightningShakeParam);
			
			yield return new WaitForSeconds(uiItemActive.lightningFxWaitTime);
		}
		
		// Waits out the last strike's damage delay before the flag may be cleared.
		yield return new WaitForSeconds(uiItemActive.lightningDamgeWaitTime);
		
		if (lightningIdx == _lightningCoroutineIdx)
		{
			_isLightningCoroutine = false;
		}
	}
	
	public IEnumerator LightningDamage(float waitTime, DynamicUnit dynamicUnit, Parts selectParts, int unitPower, BuffData buffData)
	{
		// After the delay, the strike lands only if the unit is still in the stage lists and
		// neither the unit nor the chosen part is dead. Damage uses the bomb formula, scaled by
		// absorptionLightning instead.
		yield return new WaitForSeconds(waitTime);
		
		if (StageManager.Instance.IsContainObj(dynamicUnit))
		{
			if ((dynamicUnit.IsDead() == false) && (selectParts.IsDead() == false))
			{
				DamageInfo damageInfo = new DamageInfo();
				damageInfo.damageType = DamageType.Special;
				damageInfo.deadStateType = EDeadStateType.Normal;
		        damageInfo.damage = (int) ((float)unitPower * (float)buffData.buffVal2 / 100f + selectParts.inGameStatus.GetHPByRate(buffData.buffVal3));
						
		        UnitData targetUnitData = selectParts.GetUnitData();
		        if (null != targetUnitData)
		        {
			        damageInfo.damage = (int)(damageInfo.damage * (targetUnitData.absorptionLightning / 100f));
		        }
		                
                selectParts.TakeDamage(damageInfo, true, true);
            }
        }
	}
}
