/*
 * Launches soldiers from this object along its up axis, on a randomized timer when autoPlay is
 * set, or else aimed with the arrow keys and charged with the space bar. PrepareSoldiers must run
 * first: it fixes the start position and registers normal and strong templates with the
 * StageManager pool that GenerateSoldier draws from, resets, places and pushes. Each regular shot
 * spends one from SoldierCount, and in CastleDefense and Boss modes running out moves to the next
 * defending hero or closes them. A repeating invoke can also fire custom soldiers built fresh from
 * a given object.
 */
using UnityEngine;

public class SoldierLauncher : MonoBehaviourExtend {
	public delegate void DelegateShotSoldier(GameObject shotSoldierObj);
	public delegate void CustomSoldierLauched(GameObject soldier);
	public delegate bool CheckSuperShot();
	public delegate void SoldierCountChanged();
	
	public event SoldierCountChanged soldierCountChangedEvent;	
	public event CustomSoldierLauched customSoldierLaunchedEvent;
	/// <summary>
	/// Polled once per launch; when it returns true the soldier comes from the strong template.
	/// </summary>
	public event CheckSuperShot checkSuperShot;
	
	/// <summary>
	/// The setter raises soldierCountChangedEvent on every assignment, even when the value does not
	/// change.
	/// </summary>
	public int SoldierCount
	{
		set
		{
			_soldierCount = value;
			if(soldierCountChangedEvent != null)
				 soldierCountChangedEvent();
		}
		get
		{
			return _soldierCount;
		}
	}
	

	/// <summary>
	/// Aim turn rate in degrees per second, scaled by deltaTime in the rotate methods; holding for
	/// 0.5 s turns 10 degrees.
	/// </summary>
	const float AngularSpeed = 20;
	const string LaunchEffectFileName = "FX_Prefab_Unit_PowerGauge"; 
	
	public bool autoPlay 			= false;
	/// <summary>
	/// Counts only successful regular shots from Shot, not custom shots.
	/// </summary>
	public int launchedSoldierCount			= 0;
	public float shotPower			= 1000;
	public float shotDealy			= 1;	
	/// <summary>
	/// Half-widths of the uniform random ranges around shotPower and shotDealy; zero or below turns
	/// randomness off.
	/// </summary>
	public float shotPowerRandom;
	public float shotDealyRandom;
	public bool arrowSoldier			= false;
	
	public GameObject pfPlayer_N;
	public GameObject pfPlayer_S;
	Vector3 startSoldierPos  = Vector3.zero;
	
	
	int 	_soldierCount				= 0;
	/// <summary>
	/// Charge built up while space is held, used and reset on release.
	/// </summary>
	float 	_currentShotPower			= 0;
	float 	_currentShotDelay			= 0;
	/// <summary>
	/// Time since the last timed shot, compared against _currentShotDelay in TryShot.
	/// </summary>
	float	_elapsedShotDelay			= 0f;
	LineRenderer _lineRenderer;
	
	float _customShotPower				= 0;
	GameObject _customSoldier			= null;
	
	FxBehaviour _launchEffect;
	/// <summary>
	/// Holds only the latest launched soldier when it was a super shot; a normal launch clears it.
	/// </summary>
	private 	Player _launchedSuperShotSoldier = null;
	
	SoundInfo			_shotSound;
	SoundInfo 			_shotBeepSound;
	public FxInfo		_goldFx;
	/// <summary>
	/// Raised once per soldier launched during LastRewardSoldierShot play, numbering reward
	/// soldiers in launch order.
	/// </summary>
	public int			_rewardSoldierCount;
	GameObjectExtend normalSoldier;
	GameObjectExtend strongSoldier;
	
	public DelegateShotSoldier OnShotSoldierListener = null;
	
	public Player GetLaunchedSuperShotSoldier()
	{
		return _launchedSuperShotSoldier;
	}
	
	void Awake()
	{
		base.Awake();
		
		_lineRenderer = GetComponent<LineRenderer>();
		_shotSound = new SoundInfo("218949_PlayerShot");
		_shotBeepSound = new SoundInfo("2_Electronic_Beep");
		_goldFx = new FxInfo ("FX_Prefab_Unit_GlodBuff");
		
		FxBehaviour prefab = ProjectA.Util.ResourceLoad<FxBehaviour>(
			Singleton<GameFramework>.Instance.GetResourceType(), string.Format("{0}/2.Unit/{1}",
			                                                                   "11.FX/1.Prefabs", LaunchEffectFileName)
		                                                             ) as FxBehaviour;
		if (null == prefab) return;
		
		_launchEffect = null;
	}	
		
	// Update is called once per frame
	void Update () {
		UpdateSoldierLauncher();
	}
	
	void UpdateSoldierLauncher()
	{		
		float deltaTime = TimeManager.GetDeltaTime();
		
		// Nothing happens outside play; in CastleDefense mode launching also waits for the first 2
		// seconds of stage time.
		if(Singleton<StageManager>.Instance.IsPlaying())
		{
			if(Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense)
			{
				// wait until StageBuffEvent.BeginStage is activated
				if(Singleton<StageManager>.Instance.GetStageTime() < 2f)
					return;
			}
			
			if(true == autoPlay)
			{
				TryShot(deltaTime);
			}
			else
			{
				InputHandler(deltaTime);
			}
		}
	}
	
	float GetShotPower()
	{
		// With shotPower 1000 and shotPowerRandom 100 the result is uniform between 900 and 1100.
		if(0 >= shotPowerRandom)
			return shotPower;
		
		return UnityEngine.Random.Range(shotPower - shotPowerRandom, shotPower + shotPowerRandom);
	}
	
	float GetShotDelay()
	{
		if(0 >= shotDealyRandom)
			return shotDealy;
		
		return UnityEngine.Random.Range(shotDealy - shotDealyRandom, shotDealy + shotDealyRandom);
	}
	
	/// <summary>
	/// Fires at once and restarts the autoPlay timer just like a timed shot.
	/// </summary>
	public void ShotImmediately()
	{
		Shot(GetShotPower());
		_elapsedShotDelay = 0f;
		_currentShotDelay = GetShotDelay();
	}
			
	/// <summary>
	/// Fires once elapsed time reaches the current delay, then restarts the timer with a new delay
	/// even if Shot failed. The delay starts at 0, so the first call fires; with a delay of 1 and
	/// 0.3 s frames, the next fires on the fourth frame at 1.2 s.
	/// </summary>
	bool TryShot(float deltaTime)
	{	
		_elapsedShotDelay += deltaTime;
		
		if(Mathf.Approximately(_currentShotDelay, _elapsedShotDelay) || _currentShotDelay < _elapsedShotDelay)
		{
			bool r = Shot(GetShotPower());
			_elapsedShotDelay = 0f;
			_currentShotDelay = GetShotDelay();
			return r;
		}
		
		return false;
	}
	
	/// <summary>
	/// repeatTime is both the first delay and the interval, and firing goes on until
	/// EndCustomSoldierShot cancels it.
	/// </summary>
	public void BeginCustomSoldierShot(float power, GameObject customObject, float repeatTime)
	{
		_customShotPower = power;
		_customSoldier = customObject;
		
		// InvokeRepeating finds CustomSoldierShot by name, so renaming that method breaks custom
		// shots.
		InvokeRepeating("CustomSoldierShot", repeatTime, repeatTime);
	}
	
	public void EndCustomSoldierShot()
	{
		CancelInvoke("CustomSoldierShot");
	}
	
	/// <summary>
	/// Custom shots need a nonzero SoldierCount but never spend one; they skip the shot listener
	/// and launch effect and raise customSoldierLaunchedEvent when a soldier was made.
	/// </summary>
	void CustomSoldierShot()
	{
		if(0 == SoldierCount)
			return;
		
		GameObject preRef = pfPlayer_N;
		pfPlayer_N = _customSoldier;
		
		GameObject customSoldier = CustomShot(_customShotPower);
		
		pfPlayer_N = preRef;
		
		if(customSoldierLaunchedEvent != null && null != customSoldier)
			customSoldierLaunchedEvent(customSoldier);
	}

	
	GameObject CustomShot(float power)
	{
		// A time scale of zero or below means no custom soldier is made.
		if(0 >= UnityEngine.Time.timeScale)
			return null;

		return ShotSoldier(power, true);
	}
	
	/// <summary>
	/// Fires one regular soldier only when soldiers remain and time is running; otherwise returns
	/// false with no side effects. On success the listener gets the new object, the count drops and
	/// launchedSoldierCount rises.
	/// </summary>
	bool Shot(float power)
	{
		if(0 >= SoldierCount)
			return false;
		
		if(0 >= UnityEngine.Time.timeScale)
			return false;
		
		GameObject shotSoldierObj = ShotSoldier(power, false);
		
		if(OnShotSoldierListener != null)
		    OnShotSoldierListener(shotSoldierObj);
		
		if(null != _launchEffect)
		{
			_launchEffect.transform.parent = shotSoldierObj.transform;
			_launchEffect.transform.localPosition = Vector3.zero;
			_launchEffect.StartFx();
		}
		
		--SoldierCount;	
		if(SoldierCount < 0) SoldierCount = 0;
		
		launchedSoldierCount++;
		
		if(Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense
		   || Singleton<StageManager>.Instance.stageMode == StageMode.Boss)
		{
			// With hero index 0 of 3, 0 + 1 < 3, so reaching zero soldiers moves on to the next
			// hero; at index 2 the same case closes all defending heroes.
			if(SoldierCount == 0 && Singleton<StageManager>.Instance.GetCurrentDefHeroIndex() + 1 < Singleton<StageManager>.Instance.GetTotalDefHeroCount())
			{
				// next target
				Singleton<StageManager>.Instance.SetNextDefHeroInfo();
			}
			else if(SoldierCount <=0)
			{
				Singleton<StageManager>.Instance.AllCloseDefHero();
			}
		}
		
		// The beep plays on top of the normal shot sound once fewer than 10 soldiers remain.
		if(SoldierCount < 10) 
			Singleton<SoundManager>.Instance.PlaySE(_shotBeepSound.GetID( ));

		Singleton<SoundManager>.Instance.PlayUISound(UI_Sound.IG_SE_ShootSoldier);
		
		return true;
	}
	
	/// <summary>
	/// Custom shots build a new object from _customSoldier each time; other shots take a pooled
	/// copy of the strong or normal template that PrepareSoldiers must have set. The soldier is
	/// then reset, parented under the stage's dynamic unit root, registered with the stage and
	/// pushed.
	/// </summary>
	public GameObject GenerateSoldier(bool superShot, float power, bool customShot)
	{
		Player soldier = null;
		
		if(customShot)
		{
			soldier = CreatePlayer(_customSoldier, startSoldierPos).GetComponent<Player>();
		}
		else
		{
			// A super shot falls back to the normal template when no strong prefab is assigned.
			if(superShot && pfPlayer_S != null)
				soldier = (Player)Singleton<StageManager>.Instance.GetDynamicUnitInPoolManager(strongSoldier);
			else
				soldier = (Player)Singleton<StageManager>.Instance.GetDynamicUnitInPoolManager(normalSoldier);
		}
		
		// A pooled soldier that was already initialized only needs a fresh object id from the
		// stage.
		if(false == soldier.IsInit())
		{
			soldier.Init();
		}
		else
		{
			soldier.id = Singleton<StageManager>.Instance.GetGenerateObjId();
		}
		
		soldier.trans.position = startSoldierPos;		
		
		if(Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense 
		   || Singleton<StageManager>.Instance.stageMode == StageMode.Boss)
		{
			soldier.SetDefUnitData(Singleton<StageManager>.Instance.GetCurrentDefHeroInfo().defUnitLevelData, 0);
		}
		
		soldier.SetShotSoldier(true, superShot);
		
		soldier.ResetShader();
		soldier.ResetStatus();
		soldier.ResetTrailRenderer();
		soldier.SetLayer(10);
		
		soldier.trans.parent = Singleton<StageManager>.Instance.stage_UnitRoot_DynamicUnits.transform;
		
		if(superShot)
		{
			Singleton<StageManager>.Instance.AddUsedStrongSoldierCount();
		}
		
		Singleton<StageManager>.Instance.stageBattleVariable.SettingPlayer(soldier);
		
		StageBuffSystem stageBuffSystem = Singleton<StageManager>.Instance.GetStageBuffSystem();		
		if(stageBuffSystem)
			stageBuffSystem.ExecuteOnBuffFxEvent(soldier);
		
		if(Singleton<StageManager>.Instance.GetPlayType() == EStagePlayType.LastRewardSoldierShot)
		{
			_rewardSoldierCount++;
			soldier.SetRewardSoldier(RewardFontType.Gold, _rewardSoldierCount);
		}
		
		Singleton<StageManager>.Instance.AddObj(soldier);
		
		ModelProperty modelProperty = soldier.GetModelProperty();
		if(modelProperty != null) modelProperty.SetVisible(true);
		
		Physics2DProperty physics2DProperty = soldier.GetPhysics2DProperty();
		if(physics2DProperty != null) physics2DProperty.SetEnablePhysics(true);
		
		ActionProperty actionProperty = soldier.GetActionProperty();
		if(actionProperty != null) actionProperty.ResetAction();
		
		soldier.TransitionState(EUnitState.Idle);
		
		Rigidbody2D comp = soldier.GetComponent<Rigidbody2D>();
		
		// Force is divided by timeScale, so power 1000 at timeScale 0.5 pushes with 2000; Shot and
		// CustomShot return before reaching here when timeScale is zero or below.
		Vector2 force = (Vector2)trans.up * power;		
		comp.isKinematic = false;
		comp.AddForce(force/UnityEngine.Time.timeScale);
		
		if(superShot)
			_launchedSuperShotSoldier = soldier;
		else
			_launchedSuperShotSoldier = null;
		
		return soldier.gameObject;
	}
	
	public void PrepareSoldiers(GameObject pfPlayer_N, GameObject pfPlayer_S)
	{
		Vector3 pos = trans.position;
		// The start z is capped at -0.2: z 0 becomes -0.2, while z -1 stays -1.
		if(pos.z > -0.2f)
			pos.z = -0.2f;
		
		startSoldierPos = pos;
		
		// These parameters hide the pfPlayer_N and pfPlayer_S fields, so the fields keep their
		// values; each template is built at the start position, deactivated and handed to the pool
		// with a count of 10.
		if(null != pfPlayer_N)
		{
			normalSoldier = CreatePlayer(pfPlayer_N, pos).GetComponent<GameObjectExtend>();
			normalSoldier.gameObject.SetActive(false);					
	        Singleton<StageManager>.Instance.PrepareAvaliableGameObjects(normalSoldier, 10);
		}
		
		if(null != pfPlayer_S)
		{
			strongSoldier = CreatePlayer(pfPlayer_S, pos).GetComponent<GameObjectExtend>();
			strongSoldier.gameObject.SetActive(false);		
			Singleton<StageManager>.Instance.PrepareAvaliableGameObjects(strongSoldier, 10);
		}
	}
	
	public void PrepareSoldiers(GameObjectExtend player_N, GameObjectExtend player_S)
	{
		Vector3 pos = trans.position;
		if(pos.z > -0.2f)
			pos.z = -0.2f;
		
		startSoldierPos = pos;
		
		// These checks test the parameters passed in.
		if(null != player_N)
		{
			// Existing objects become the templates directly, with a pool count of 20.
			normalSoldier = player_N;
			normalSoldier.gameObject.SetActive(false);					
	        Singleton<StageManager>.Instance.PrepareAvaliableGameObjects(normalSoldier, 20);
		}
		
		if(null != player_S)
		{
			strongSoldier = player_S;
			strongSoldier.gameObject.SetActive(false);		
			Singleton<StageManager>.Instance.PrepareAvaliableGameObjects(strongSoldier, 20);
		}
	}
	
	GameObject ShotSoldier(float power, bool customShot)
	{
		bool superShot = false;
		
		if(checkSuperShot != null && checkSuperShot())
			superShot = true;
		
		return GenerateSoldier( superShot, power, customShot );
	}

    public GameObject CreatePlayer(GameObject pfPC, Vector3 pos)
	{
		// Wraps an instance of the prefab in a new empty parent that gets the Player component,
		// links the model's property components to it, and adds a Rigidbody2D.
		GameObject player = new GameObject();
		if(null == player)
			return null;
		
		player.transform.position = pos;		

		GameObject model = (GameObject)Object.Instantiate(pfPC, pos, Quaternion.identity);
		if(null == model)
			return null;
		
		// Unity appends "(Clone)" to instance names; after it is stripped, the parent drops the
		// first three characters, so a model "XX_Soldier" gives the player "Soldier".
		model.name = model.name.Substring(0, model.name.Length - "(Clone)".Length);
		player.name = model.name.Substring(3);
		
		model.transform.parent = player.transform;
		
		
		Player p = player.AddComponent<Player>();

        p.modelProperty = model.GetComponentInChildren<ModelProperty>();
        p.physics2DProperty = model.GetComponentInChildren<Physics2DProperty>();
        p.actionProperty = model.GetComponentInChildren<ActionProperty>();
		p.unitStatusProperty = model.GetComponentInChildren<UnitStatusProperty>();
		
		p.buffProperty = ProjectA.Util.GetOrAddComponent<BuffProperty>( player );
		p.rewardProperty = ProjectA.Util.GetOrAddComponent<RewardProperty>( player );

        if (p.rewardProperty != null)
		{
			int rewardScore = 100;
			// The reward score of 100 is set only in Gamble mode.
			if (Singleton<StageManager>.Instance.stageMode == StageMode.Gamble)
			{
				p.rewardProperty.score = rewardScore;
			}
		}

		// Matching against _customSoldier limits useLayer_DynamicUnit3 to custom soldiers when
		// arrowSoldier is set.
		if(arrowSoldier && pfPC == _customSoldier)
		{
			p.useLayer_DynamicUnit3 = true;
		}


		// Continuous collision detection keeps fast launched soldiers from passing through thin
		// colliders between physics steps.
		Rigidbody2D rb2d = ProjectA.Util.GetOrAddComponent<Rigidbody2D>(p);
		rb2d.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

		return player;
	}
	
	void DrawParabolic(float time, Vector2 vel)
	{
		const float resolution	= 0.1f;
		// Points are sampled every 0.1 s up to time, so time 1 gives 10 points at t = 0 through
		// 0.9.
		int vertexSize 			= (int)(time/resolution);
		_lineRenderer.SetVertexCount(vertexSize);
		
		for(int i=0; i<vertexSize; i++)
		{
			Vector2 pos = ParabolicSimulate((Vector2)trans.position, vel, resolution*i);
			_lineRenderer.SetPosition(i, new Vector3(pos.x, pos.y, 0));
		}
	}
	
	Vector2 ParabolicSimulate(Vector2 startPos, Vector2 velocity, float deltaTime)
	{
		Vector2 vel = velocity;
		Vector2 gravity = Physics2D.gravity;		
		
		float newX = startPos.x + vel.x * deltaTime;
		// Projectile motion using only gravity's y part: velocity (3, 5), g.y -9.81 and t 1 land
		// at start + (3, 0.095).
		float newY = startPos.y + vel.y * deltaTime + gravity.y * deltaTime * deltaTime * 0.5f;
		
		return new Vector2(newX, newY);		
	}
	
	public void LeftRotateSoldierLaunher(float deltaTime)
	{
		Vector3 r = trans.localEulerAngles;
		r.z += deltaTime * AngularSpeed;
		trans.localEulerAngles = r;
	}
	
	public void RightRotateSoldierLaunher(float deltaTime)
	{
		Vector3 r = trans.localEulerAngles;
		r.z -= deltaTime * AngularSpeed;
		trans.localEulerAngles = r;
	}
	
	void InputHandler(float deltaTime)
	{
		// locate the direction of shooting
		if(Input.GetKey(KeyCode.LeftArrow)==true)
		{
			LeftRotateSoldierLaunher(deltaTime);
		}
		
		if(Input.GetKey(KeyCode.RightArrow)==true)
		{
			RightRotateSoldierLaunher(deltaTime);
		}
		
		// Trigger(Space Key)
		if(Input.GetKey(KeyCode.Space)==true)
		{
			// Charge grows by 3000 per second of holding and is capped at shotPower on release:
			// 0.5 s gives 1500, cut to 1000 with the default shotPower; the charge returns to 0
			// after firing.
			float power = 3000 * TimeManager.GetDeltaTime();
			_currentShotPower += power;
		}
		else if(Input.GetKeyUp(KeyCode.Space)==true)
		{
			if(shotPower < _currentShotPower)
				_currentShotPower = shotPower;
			
			Shot(_currentShotPower);
			
			_currentShotPower = 0;
		}
	}
	
	void OnDestroy()
	{
		// Unloads the sprite textures found under both prefabs when this launcher is destroyed.
		if(null != pfPlayer_N)
		{
			SpriteRenderer spriteRenderer = pfPlayer_N.GetComponentInChildren<SpriteRenderer>();
			if(null != spriteRenderer && null != spriteRenderer.sprite)
				Resources.UnloadAsset(spriteRenderer.sprite.texture);			
		}
		
		if(null != pfPlayer_S)
		{
			SpriteRenderer spriteRenderer = pfPlayer_S.GetComponentInChildren<SpriteRenderer>();
			if(null != spriteRenderer && null != spriteRenderer.sprite)
				Resources.UnloadAsset(spriteRenderer.sprite.texture);	
		}
	}
}
