/*
 * Defines the shared behaviour of game units that have stats, actions, buffs, AI and 2D physics
 * contact. Init wires up whichever property components are assigned, loads action data by name,
 * resets status and creates the state machine. After that, UpdateObj drives each frame: action,
 * status, timed contact damage, the dead check, buffs and AI. Collision and trigger callbacks
 * record contacts per opponent in dictionaries, which UpdateRefreshAttack reads for repeated
 * damage and ResetStatus clears. Death runs as the Dead_State coroutine, which handles rewards,
 * chained deaths, special death effects and, for removable units, Dead_Exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Abstract base for units that use property components; subclasses can override the empty
/// collision, trigger and event hooks and the Idle, Hit and Dead state coroutines.
/// </summary>
[System.Serializable]
public abstract class DynamicUnit : UnitBase
{
    /// <summary>
    /// Raised only from Dead_Exit, after physics is turned off and before buffs are cleared and the
    /// unit is taken off the stage.
    /// </summary>
    public event DestoryEvent destroyEventListener;

    /// <summary>
    /// Optional property components; Init calls Init(this) only on the ones that are assigned, and
    /// most other members check for null before using them.
    /// </summary>
    public BuffProperty buffProperty;
    public RewardProperty rewardProperty;
    public ActionProperty actionProperty;
    public TargetProperty targetProperty;
    public AIProperty aiProperty;
    public UIProperty uiProperty;
    /// <summary>
    /// Holds the unit's parts; part index 0 is the one read for HP, camp, death and forced death
    /// throughout this class.
    /// </summary>
    public UnitStatusProperty unitStatusProperty;
    public UnitStatusParamProperty unitStatusParamProperty;
    
    /// <summary>
    /// Created at the end of Init; until then TransitionState and IsCompareState return false and
    /// UpdateState does nothing.
    /// </summary>
    StateMachine _stateMachine = null;
    
    public bool planarShadow = false;
    public bool useWalkAnimator = false;
    /// <summary>
    /// When false, UpdateObj takes the unit off the stage as soon as its y position drops below
    /// -20.
    /// </summary>
    public bool NoDelObjByDistance = false;
    /// <summary>
    /// Layer selection in Init: useLayer_DynamicUnit3 takes priority over this flag, and with
    /// neither set the default layer is used.
    /// </summary>
    public bool useLayer_DynamicUnit2 = false;
    public bool useLayer_DynamicUnit3 = false;
    /// <summary>
    /// Lets a non-player unit play "Attack" after it deals contact damage; player units play it
    /// regardless of this flag.
    /// </summary>
    public bool isHaveAttackAction = false;
    public bool isNextWaveDie = false;
    /// <summary>
    /// When true, Hit_State skips the hit action but still plays the hit effect and returns to
    /// Idle.
    /// </summary>
    public bool ignoreHitAction = false;
    /// <summary>
    /// When true, Dead_State keeps the current rotation instead of turning the unit against the
    /// last damage direction.
    /// </summary>
    public bool noChangeHitDirection = false;

    /// <summary>
    /// Assigned only by SetDefUnitData, and only in CastleDefense or Boss stage mode.
    /// </summary>
    protected DefUnitLevelData _defUnitLevelData;

    /// <summary>
    /// When true, Dead_State moves the unit up one level in the hierarchy by reparenting it to its
    /// parent's parent.
    /// </summary>
    protected bool _isLeaveParent = false;
    /// <summary>
    /// Active contacts per opponent; CollisionEnter2DEvent adds them only when the opponent is an
    /// enemy or this unit is a Structure. Exits remove them, UpdateRefreshAttack prunes stale ones,
    /// and a key is dropped once its list is empty.
    /// </summary>
    protected Dictionary<UnitBase, List<Collision2DInfo>> _collision2DInfoLists = new Dictionary<UnitBase, List<Collision2DInfo>>();
    /// <summary>
    /// Active trigger colliders per opponent unit; unlike collisions, these entries are kept
    /// without any camp check.
    /// </summary>
    protected Dictionary<UnitBase, List<Collider2D>> _trigger2Ds = new Dictionary<UnitBase, List<Collider2D>>();
    /// <summary>
    /// Initialized in Init with the EACH_UNIT target type before ResetStatus, which adds start
    /// buffs to it.
    /// </summary>
    protected UnitBuffList _unitBuffList = new UnitBuffList();

    /// <summary>
    /// Two separate modifier layers, one for buffs and one for status changes; GetFinalStatus
    /// multiplies their rates together and adds their flat values.
    /// </summary>
    protected UnitStatusVariation _buffStatusVariation = new UnitStatusVariation();
    protected UnitStatusVariation _changeStatusVariation = new UnitStatusVariation();

    /// <summary>
    /// When this unit dies, each of these that is still on the stage is forced dead with the same
    /// dead state type.
    /// </summary>
    public DynamicUnit[] connectedDieObjs;
    /// <summary>
    /// Filled by Init with every action name that contains "IdleEve"; Idle_State plays a random one
    /// of them at intervals.
    /// </summary>
    protected List<string> _idleEvents = new List<string>();

    public UnitStatusProperty GetUnitStatusProperty()
    {
        return this.unitStatusProperty;
    }
    public UnitStatusParamProperty GetUnitStatusParamProperty()
    {
        return this.unitStatusParamProperty;
    }
    public BuffProperty GetBuffProperty()
    {
        return this.buffProperty;
    }
    public RewardProperty GetRewardProperty()
    {
        return this.rewardProperty;
    }
    public ActionProperty GetActionProperty()
    {
        return this.actionProperty;
    }
    public TargetProperty GetTargetProperty()
    {
        return this.targetProperty;
    }
    public AIProperty GetAIProperty()
    {
        return this.aiProperty;
    }
    public UIProperty GetUIProperty()
    {
        return this.uiProperty;
    }

    public UnitBuffList GetUnitBuffList()
    {
        return this._unitBuffList;
    }
    public void SetLeaveParent(bool isLeaveParent)
    {
        this._isLeaveParent = isLeaveParent;
    }

    /// <summary>
    /// Returns null for any variation type other than Buff and StatusChange.
    /// </summary>
    public UnitStatusVariation GetUnitStatusVariation(EUnitStatusVariationType unitStatusVariationType)
    {
        switch (unitStatusVariationType)
        {
            case EUnitStatusVariationType.Buff:
                return _buffStatusVariation;
            case EUnitStatusVariationType.StatusChange:
                return _changeStatusVariation;
        }
        return null;
    }
    /// <summary>
    /// Replaces the whole layer rather than merging it, then recomputes in-game status so the new
    /// modifiers apply at once; for an unhandled type only the recompute runs.
    /// </summary>
    public void SetUnitStatusVariation(EUnitStatusVariationType unitStatusVariationType, UnitStatusVariation unitStatusVariation)
    {
        switch (unitStatusVariationType)
        {
            case EUnitStatusVariationType.Buff:
                _buffStatusVariation = unitStatusVariation; break;
            case EUnitStatusVariationType.StatusChange:
                _changeStatusVariation = unitStatusVariation; break;
        }

        if (unitStatusProperty != null)
        {
            unitStatusProperty.SetInGameStatusFromUnitStatusVariation();
        }
    }
    /// <summary>
    /// Accumulates into the existing layer through UnitStatusVariation's + operator, then
    /// recomputes in-game status the same way SetUnitStatusVariation does.
    /// </summary>
    public void AddUnitStatusVariation(EUnitStatusVariationType unitStatusVariationType, UnitStatusVariation unitStatusVariation)
    {
        switch (unitStatusVariationType)
        {
            case EUnitStatusVariationType.Buff:
                _buffStatusVariation += unitStatusVariation; break;
            case EUnitStatusVariationType.StatusChange:
                _changeStatusVariation += unitStatusVariation; break;
        }

        if (unitStatusProperty != null)
        {
            unitStatusProperty.SetInGameStatusFromUnitStatusVariation();
        }
    }

    /// <summary>
    /// Computes origin × (1 + buff rate%) × (1 + change rate%) + buff value + change value,
    /// truncated to int. For example, power 100 with a buff rate of 20, a change rate of 10 and a
    /// buff value of 5 gives 100 × 1.2 × 1.1 + 5 = 137. Rates compound instead of adding, so 20%
    /// and 10% give 32%. Any unhandled status type returns 0.
    /// </summary>
    public int GetFinalStatusExceptBuffOccurResult(StatusType statusType, UnitStatus originStatus)
    {
        int value = 0;
        switch (statusType)
        {
            case StatusType.MaxHP:
                value = (int)(originStatus.maxHp
                    * (1f + _buffStatusVariation.maxHp.rate * 0.01f)
                    * (1f + _changeStatusVariation.maxHp.rate * 0.01f)
                    + _buffStatusVariation.maxHp.value
                    + _changeStatusVariation.maxHp.value);
                break;
            case StatusType.Atk:
                value = (int)(originStatus.power
                    * (1f + _buffStatusVariation.power.rate * 0.01f)
                    * (1f + _changeStatusVariation.power.rate * 0.01f)
                    + _buffStatusVariation.power.value
                    + _changeStatusVariation.power.value);
                break;
            case StatusType.Def:
                value = (int)(originStatus.defence
                        * (1f + _buffStatusVariation.defence.rate * 0.01f)
                        * (1f + _changeStatusVariation.defence.rate * 0.01f)
                        + _buffStatusVariation.defence.value
                        + _changeStatusVariation.defence.value);
                break;
            case StatusType.Block:
                value = (int)(originStatus.block
                    * (1f + _buffStatusVariation.block.rate * 0.01f)
                    * (1f + _changeStatusVariation.block.rate * 0.01f)
                    + _buffStatusVariation.block.value
                    + _changeStatusVariation.block.value);
                break;
            case StatusType.CriticalRate:
                value = (int)((float)originStatus.criticalRate
                    * (1f + _buffStatusVariation.criticalRate.rate * 0.01f)
                    * (1f + _changeStatusVariation.criticalRate.rate * 0.01f)
                    + _buffStatusVariation.criticalRate.value
                    + _changeStatusVariation.criticalRate.value);
                break;
            case StatusType.CriticalDamageRate:
                value = (int)((float)originStatus.criticalDamageRate
                    * (1f + _buffStatusVariation.criticalDamageRate.rate * 0.01f)
                    * (1f + _changeStatusVariation.criticalDamageRate.rate * 0.01f)
                    + _buffStatusVariation.criticalDamageRate.value
                    + _changeStatusVariation.criticalDamageRate.value);
                break;
            case StatusType.NormalDamageRate:
                value = (int)((float)originStatus.normalDamageRate
                    * (1f + _buffStatusVariation.normalDamageRate.rate * 0.01f)
                    * (1f + _changeStatusVariation.normalDamageRate.rate * 0.01f)
                    + _buffStatusVariation.normalDamageRate.value
                    + _changeStatusVariation.normalDamageRate.value);
                break;
        }
        return value;
    }
    /// <summary>
    /// Same formula as GetFinalStatusExceptBuffOccurResult, with one more multiplier taken from the
    /// occurred buffs' rate; their flat value is not added. Power 100, buff rate 20, occurred rate
    /// 50 and change rate 0 give 100 × 1.2 × 1.5 = 180. Dead_State uses this to get the bomb
    /// damage.
    /// </summary>
    public int GetFinalStatus(StatusType statusType, UnitStatus originStatus, BuffOccurResult result)
    {
        int value = 0;
        switch (statusType)
        {
            case StatusType.MaxHP:
                value = (int)(originStatus.maxHp
                    * (1f + _buffStatusVariation.maxHp.rate * 0.01f)
                    * (1f + result.occurBuffsStatusVariation.maxHp.rate * 0.01f)
                    * (1f + _changeStatusVariation.maxHp.rate * 0.01f) 
                    + _buffStatusVariation.maxHp.value
                    + _changeStatusVariation.maxHp.value);
                break;
            case StatusType.Atk:
                value = (int)(originStatus.power
                    * (1f + _buffStatusVariation.power.rate * 0.01f)
                    * (1f + result.occurBuffsStatusVariation.power.rate * 0.01f)
                    * (1f + _changeStatusVariation.power.rate * 0.01f) 
                    + _buffStatusVariation.power.value
                    + _changeStatusVariation.power.value);
                break;
            case StatusType.Def:
                value = (int)(originStatus.defence
                    * (1f + _buffStatusVariation.defence.rate * 0.01f)
                    * (1f + result.occurBuffsStatusVariation.defence.rate * 0.01f)
                    * (1f + _changeStatusVariation.defence.rate * 0.01f)
                    + _buffStatusVariation.defence.value
                    + _changeStatusVariation.defence.value);
                break;
            case StatusType.Block:
                value = (int)(originStatus.block
                    * (1f + _buffStatusVariation.block.rate * 0.01f)
                    * (1f + result.occurBuffsStatusVariation.block.rate * 0.01f)
                    * (1f + _changeStatusVariation.block.rate * 0.01f)
                    + _buffStatusVariation.block.value
                    + _changeStatusVariation.block.value);
                break;
            case StatusType.CriticalRate:
                value = (int)((float)originStatus.criticalRate
                    * (1f + _buffStatusVariation.criticalRate.rate * 0.01f)
                    * (1f + result.occurBuffsStatusVariation.criticalRate.rate * 0.01f)
                    * (1f + _changeStatusVariation.criticalRate.rate * 0.01f)
                    + _buffStatusVariation.criticalRate.value
                    + _changeStatusVariation.criticalRate.value);
                break;
            case StatusType.CriticalDamageRate:
                value = (int)((float)originStatus.criticalDamageRate
                    * (1f + _buffStatusVariation.criticalDamageRate.rate * 0.01f)
                    * (1f + result.occurBuffsStatusVariation.criticalDamageRate.rate * 0.01f)
                    * (1f + _changeStatusVariation.criticalDamageRate.rate * 0.01f)
                    + _buffStatusVariation.criticalDamageRate.value
                    + _changeStatusVariation.criticalDamageRate.value);
                break;
            case StatusType.NormalDamageRate:
                value = (int)((float)originStatus.normalDamageRate
                    * (1f + _buffStatusVariation.normalDamageRate.rate * 0.01f)
                    * (1f + result.occurBuffsStatusVariation.normalDamageRate.rate * 0.01f)
                    * (1f + _changeStatusVariation.normalDamageRate.rate * 0.01f)
                    + _buffStatusVariation.normalDamageRate.value
                    + _changeStatusVariation.normalDamageRate.value);
                break;
        }
        return value;
    }

    /// <summary>
    /// Order matters here. Action data is loaded before actionProperty.Init, and the idle-event
    /// scan runs after it. The buff list is initialized before ResetStatus adds start buffs and
    /// marks it dirty. The state machine comes last, so no state runs before the properties are
    /// ready.
    /// </summary>
    public override void Init()
    {
        base.Init();

        // If both flags are set, layer 20 wins; if neither is set, 14 is used.
        if (useLayer_DynamicUnit3)
        {
            SetLayer(20);
        }
        else if (useLayer_DynamicUnit2)
        {
            SetLayer(15);
        }
        else
        {
            SetLayer(14);
        }

        UnitPrefabDataHandler unitPrefabDataHandler = GameDataManager.Instance.unitPrefabDataHandler;

        if (actionProperty)
        {
            string unitName = actionProperty.gameObject.name;
            // Action data is looked up by the name of the ActionProperty's GameObject; when no
            // entry exists, the action list is emptied instead of keeping its old contents.
            UnitPrefabData unitPrefabData = unitPrefabDataHandler.GetUnitPrefabData(unitName);
            if (unitPrefabData != null)
            {
                actionProperty._actionInfoList = unitPrefabData._actionInfoList;
            }
            else
            {
                actionProperty._actionInfoList.Clear();
            }
            actionProperty.Init(this);

            // Reads _actionInfoDic after actionProperty.Init. The match is a case-sensitive
            // substring test, so names such as "IdleEvent1" qualify.
            foreach (var elem in actionProperty._actionInfoDic)
            {
                if (elem.Key.Contains("IdleEve"))
                {
                    _idleEvents.Add(elem.Key);
                }
            }
        }
        if (rewardProperty)
        {
            rewardProperty.Init(this);
        }
        if (buffProperty)
        {
            buffProperty.Init(this);
        }
        if (targetProperty)
        {
            targetProperty.Init(this);
        }
        _unitBuffList.Init(BuffTargetType.EACH_UNIT, this);
        if (unitStatusProperty)
        {
            unitStatusProperty.Init(this);
            // Runs only when a status property exists; it sets up stage-based stats and start
            // buffs.
            ResetStatus();
        }
        if (aiProperty)
        {
            aiProperty.Init(this);
        }
        if (uiProperty)
        {
            uiProperty.Init(this);
        }
        _stateMachine = new StateMachine(this);
    }     
    /// <summary>
    /// Passes visibility on to the UI and the status property; becoming visible also marks the buff
    /// list dirty so it refreshes.
    /// </summary>
    public override void SetVisibleUnit(bool visible, bool activation = true)
    {
        base.SetVisibleUnit(visible, activation);

        if (uiProperty)
        {
            uiProperty.SetVisible(visible);
        }

        UnitStatusProperty usp = GetUnitStatusProperty();
        if (usp != null)
        {
            usp.SetVisible(visible);
        }

        if (visible)
        {
            _unitBuffList.SetDirty(true);
        }
    }
    /// <summary>
    /// Resets the model's shader, then sets the emission colour to black on every part whose
    /// general renderers are initialized; parts without them are skipped.
    /// </summary>
    public void ResetShader()
    {
        if (modelProperty)
        {
            modelProperty.ResetShader();
        }
        if (unitStatusProperty != null)
        {
            int partsCount = unitStatusProperty.GetPartsCount();
            for (int i = 0; i < partsCount; i++)
            {
                Parts parts = unitStatusProperty.GetParts(i);
                if (parts != null && parts.IsInitPartsGeneralRenderers())
                {
                    parts.SetMaterialColorProperty("_EmissionColor", Color.black);
                }
            }
        }
    }
    /// <summary>
    /// With activeSelf true, the unit is shown first and then faded; with false, it is faded and
    /// then hidden. Unity cannot start a coroutine on an inactive object, so when the unit is
    /// inactive in the hierarchy nothing runs, including the hide.
    /// </summary>
    public virtual void AlphaProcess(float duration, AnimationCurve alphaCurve, bool activeSelf)
    {
        if (activeSelf)
        {
            SetVisibleUnit(true);
        }

        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(_AlphaProcess(duration, alphaCurve, !activeSelf));
        }
    }
    /// <summary>
    /// The curve is sampled before time advances, so the first frame uses curve(0), and one last
    /// sample is applied after elapsed reaches duration. With duration 1 and a delta of 0.25, it
    /// samples 0, 0.25, 0.5 and 0.75, then a final sample at 1.0. Time comes from TimeManager, not
    /// Unity's Time. With no model, zero duration or no curve, it goes straight to the hide step.
    /// </summary>
    protected IEnumerator _AlphaProcess(float duration, AnimationCurve alphaCurve, bool deactive)
    {
        ModelProperty modelProperty = GetModelProperty();

        if (modelProperty && duration > 0f && alphaCurve != null)
        {
            float elapsedTime = 0f;
            float alpha = 0f;

            while (elapsedTime < duration)
            {
                alpha = alphaCurve.Evaluate(elapsedTime);
                elapsedTime += TimeManager.GetDeltaTime();

                modelProperty.SetMaterialAlphaProperty(alpha);
                yield return null;
            }

            alpha = alphaCurve.Evaluate(elapsedTime);
            modelProperty.SetMaterialAlphaProperty(alpha);
        }

        if (deactive)
        {
            SetVisibleUnit(false);
        }
    }
    /// <summary>
    /// Forwards to the state machine; returns false before Init has created it.
    /// </summary>
    public bool TransitionState(System.Enum state, bool forceEnter = false)
    {
        if (_stateMachine == null)
        {
            return false;
        }
        return _stateMachine.TransitionState(state, forceEnter);
    }
    public bool IsCompareState(System.Enum state)
    {
        if (_stateMachine == null)
        {
            return false;
        }
        return _stateMachine.IsCompareState(state);
    }

    /// <summary>
    /// Death is judged only by part 0; with no status property or no part 0, the unit never counts
    /// as dead.
    /// </summary>
    public override bool IsDead()
    {
        if (unitStatusProperty == null)
            return false;

        var parts = unitStatusProperty.GetParts(0);
        if (parts == null)
        {
            return false;
        }

        return parts.IsDead();
    }
    /// <summary>
    /// Does nothing when there is no status property or the object is disabled. Otherwise it allows
    /// death and forces part 0 dead; the move to the Dead state then happens through UpdateState
    /// once IsDead reports true.
    /// </summary>
    public virtual void ForceDead(EDeadStateType deadStateType = EDeadStateType.Normal, float scoreAmp = 1.0f)
    {
        if (unitStatusProperty == null)
            return;

        if (GetEnableObj() == false)
        {
            return;
        }

        unitStatusProperty.isEnableDead = true;

        var parts = unitStatusProperty.GetParts(0);
        if (parts != null)
        {
            parts.ForceDead(deadStateType, scoreAmp);
        }
    }

    /// <summary>
    /// Returns 0 when there is no status property or no part 0, and IsEnemy treats camp 0 as never
    /// hostile.
    /// </summary>
    public int GetCamp()
    {
        if (unitStatusProperty != null)
        {
            UnitStatusProperty unitStatusProperty = GetUnitStatusProperty();
            Parts myParts = unitStatusProperty.GetParts(0);
            if (myParts != null)
            {
                return myParts.GetCamp();
            }
        }

        return 0;
    }

    /// <summary>
    /// Camps are passed in rather than read from this unit. For example, 1 and 2 are enemies, 1 and
    /// 1 are not, and 0 with anything is not.
    /// </summary>
    public bool IsEnemy(int camp, int targetCamp)
    {
        if (camp == 0 || targetCamp == 0) return false;

        if (camp != targetCamp) return true;

        return false;
    }

    /// <summary>
    /// Returns false when the target or this unit's part is missing; otherwise the part decides
    /// whether damage was dealt.
    /// </summary>
    public bool DamageToTarget(DynamicUnit target, Collision2D collision2D, Parts myParts, Parts targetParts)
    {
        if (target == null)
            return false;

        if (myParts == null)
            return false;

        return myParts.DamageToTarget(target, collision2D, targetParts);
    }

    /// <summary>
    /// Applies damage to the part at partsIdx when it exists; the return value is false on every
    /// path.
    /// </summary>
    public bool TakeDamage(int partsIdx, DamageInfo damageInfo, bool transition = true, bool ignoreDefence = false)
    {
        UnitStatusProperty usp = GetUnitStatusProperty();
        if (usp)
        {
            Parts parts = usp.GetParts(partsIdx);
            if (parts != null)
            {
                parts.TakeDamage(damageInfo, transition, ignoreDefence);
            }
        }
        return false;
    }

    /// <summary>
    /// Reads the current HP of part 0 and clamps negative values to 0; GetMaxHP below does not
    /// clamp.
    /// </summary>
    public int GetHP()
    {
        int result = 0;
        if (unitStatusProperty)
        {
            var parts = unitStatusProperty.GetParts(0);
            if (parts != null)
            {
                result = parts.inGameStatus.hp;
            }
        }

        if (result < 0)
        {
            result = 0;
        }

        return result;
    }

    public int GetMaxHP()
    {
        int result = 0;
        if (unitStatusProperty)
        {
            var parts = unitStatusProperty.GetParts(0);
            if (parts != null)
            {
                result = parts.inGameStatus.maxHp;
            }
        }
        return result;
    }

    /// <summary>
    /// Dead units ignore new contacts. The opponent is the UnitBase on a parent of the other
    /// collider, or else the object named by a CollisionDelegate on that collider. A None-type
    /// opponent only gets a unit-less bump and is not recorded.
    /// </summary>
    public override void CollisionEnter2DEvent(Collision2D coll)
    {
        if (IsDead())
            return;

        UnitBase opponentUnit = coll.collider.GetComponentInParent<UnitBase>();
        if (opponentUnit == null)
        {
            var collisionDelegate = coll.collider.GetComponent<CollisionDelegate>();
            if (collisionDelegate != null)
            {
                var obj = collisionDelegate.GetObj();
                if (obj != null)
                {
                    opponentUnit = obj.GetComponent<UnitBase>();
                }
            }
        }

        if (opponentUnit != null)
        {
            if (opponentUnit.GetUnitType() == EUnitType.None)
            {
                BumpReaction(null, coll, null, null);
                return;
            }

            // Any opponent whose type is not None is treated as a DynamicUnit.
            DynamicUnit unit = (DynamicUnit)opponentUnit;

            UnitStatusProperty myUnitStatusProperty = this.unitStatusProperty;
            UnitStatusProperty targetUnitStatusProperty = unit.unitStatusProperty;
            Parts myParts = null;
            Parts targetParts = null;
            if (myUnitStatusProperty)
            {
                // Collision2D contacts name this unit's own collider as otherCollider and the
                // opponent's as collider, which is how the two parts are told apart.
                myParts = myUnitStatusProperty.GetParts(coll.contacts[0].otherCollider);
            }
            if (targetUnitStatusProperty)
            {
                targetParts = targetUnitStatusProperty.GetParts(coll.collider);
            }

            // The bump reaction runs for allies as well as enemies; only the contact recording
            // below is filtered by camp.
            BumpReaction(unit, coll, myParts, targetParts);

            // Structures record contacts with units of any camp; other unit types record only
            // enemies.
            if (GetUnitType() != EUnitType.Structure
                && IsEnemy(GetCamp(), unit.GetCamp()) == false)
            {
                return;
            }

            // Stores the opponent's id so UpdateRefreshAttack can spot a pooled object that was
            // reused under a different id.
            Collision2DInfo collision2DInfo = new Collision2DInfo(unit.id);
            collision2DInfo.collision2D = coll;
            collision2DInfo.myParts = myParts;
            collision2DInfo.targetParts = targetParts;

            List<Collision2DInfo> collision2DInfoList;
            // In both branches the new contact is recorded first and the damage hook runs
            // afterwards; the key is the same object as unit.
            if (_collision2DInfoLists.TryGetValue(unit, out collision2DInfoList))
            {
                collision2DInfoList.Add(collision2DInfo);
                CollsionEnter2D(unit, collision2DInfo);
            }
            else
            {
                collision2DInfoList = new List<Collision2DInfo>();
                collision2DInfoList.Add(collision2DInfo);
                _collision2DInfoLists.Add(opponentUnit, collision2DInfoList);
                CollsionEnter2D(unit, collision2DInfo);
            }
        }
    }
    /// <summary>
    /// The "Bounding" action plays only outside CastleDefense, while fewer than 6 pooled effects
    /// are busy, and only when there is no unit or its camp differs. The part reaction always runs
    /// when a part is given. An active buff property with a nonzero id adds its stage buff and
    /// shows a notice on every bump.
    /// </summary>
    public void BumpReaction(DynamicUnit collisionUnit, Collision2D collision2D, Parts myParts, Parts targetParts)
    {
        if (Singleton<StageManager>.Instance.stageMode != StageMode.CastleDefense)
        {
            int busyFxCount = FxManager.Instance._fxObjectPoolManager.GetBusyGameObjectCount();
            if (busyFxCount < 6)
            {
                if (collisionUnit == null)
                {
                    PlayAction("Bounding");
                }
                else if (collisionUnit.GetCamp() != GetCamp())
                {
                    PlayAction("Bounding");
                }
            }
        }
        
        if (myParts != null)
        {
            myParts.BumpReaction(collisionUnit, collision2D, targetParts);
        }

        if (buffProperty != null
            && buffProperty.isActiveBuff
            && buffProperty.buffId != 0)
        {
            StageBuffData stageBuffData = Singleton<GameDataManager>.Instance.stageBuffDataHandler.GetStageBuffData(buffProperty.buffId);
            Singleton<StageManager>.Instance.AddBuff(stageBuffData, collisionUnit, 0);
            Singleton<UIManager>.Instance.ShowBuffNotify(stageBuffData);
        }
    }
    /// <summary>
    /// Has no dead check, so contacts are still cleared after death. The first stored entry with
    /// the same collider is removed, and the key is dropped when its list empties. CollsionLeave2D
    /// is called with null info when no entry matched.
    /// </summary>
    public override void CollisionExit2DEvent(Collision2D coll)
    {
        UnitBase opponentUnit = coll.collider.GetComponentInParent<UnitBase>();
        if (opponentUnit == null)
        {
            var collisionDelegate = coll.collider.GetComponent<CollisionDelegate>();
            if (collisionDelegate != null)
            {
                var obj = collisionDelegate.GetObj();
                if (obj != null)
                {
                    opponentUnit = obj.GetComponent<UnitBase>();
                }
            }
        }

        if (opponentUnit != null)
        {
            List<Collision2DInfo> collision2DInfoList;
            if (_collision2DInfoLists.TryGetValue(opponentUnit, out collision2DInfoList))
            {
                Collision2DInfo collision2DInfo = null;

                for (int i = 0; i < collision2DInfoList.Count; i++)
                {
                    if (collision2DInfoList[i].collision2D.collider == coll.collider)
                    {
                        collision2DInfo = collision2DInfoList[i];
                        collision2DInfoList.RemoveAt(i);
                        break;
                    }
                }

                if (collision2DInfoList.Count == 0)
                {
                    _collision2DInfoLists.Remove(opponentUnit);
                }

                CollsionLeave2D((DynamicUnit)opponentUnit, collision2DInfo);
            }
        }
    }

    /// <summary>
    /// Records trigger overlaps without a dead or camp check and without the CollisionDelegate
    /// fallback used for collisions; None-type units are ignored.
    /// </summary>
    public override void TriggerEnter2DEvent(Collider2D collider)
    {
        UnitBase opponentUnit = collider.GetComponentInParent<UnitBase>();
        if (opponentUnit != null)
        {
            if (opponentUnit.GetUnitType() == EUnitType.None)
            {
                return;
            }

            List<Collider2D> collider2DList;
            if (_trigger2Ds.TryGetValue(opponentUnit, out collider2DList))
            {
                collider2DList.Add(collider);
                TriggerEnter2D((DynamicUnit)opponentUnit, collider);
            }
            else
            {
                collider2DList = new List<Collider2D>();
                collider2DList.Add(collider);
                _trigger2Ds.Add(opponentUnit, collider2DList);
                TriggerEnter2D((DynamicUnit)opponentUnit, collider);
            }
        }
    }
    /// <summary>
    /// Removes one occurrence of the exiting collider, drops the opponent once none remain, and
    /// calls TriggerLeave2D only for opponents that were recorded.
    /// </summary>
    public override void TriggerExit2DEvent(Collider2D collider)
    {
        UnitBase opponentUnit = collider.GetComponentInParent<UnitBase>();
        if (opponentUnit != null)
        {
            List<Collider2D> collider2DList;
            if (_trigger2Ds.TryGetValue(opponentUnit, out collider2DList))
            {
                for (int i = 0; i < collider2DList.Count; i++)
                {
                    if (collider2DList[i].GetComponent<Collider>() == collider)
                    {
                        collider2DList.RemoveAt(i);
                        break;
                    }
                }
                collider2DList.Remove(collider);

                if (collider2DList.Count == 0)
                {
                    _trigger2Ds.Remove(opponentUnit);
                }
                TriggerLeave2D((DynamicUnit)opponentUnit, collider);
            }
        }
    }

    /// <summary>
    /// Skips None-type units and non-enemies. It then tries to deal damage and gives the hit unit
    /// the contact point and a direction from that point toward the unit's centre. When damage
    /// landed, player units or units with isHaveAttackAction play an attack action.
    /// </summary>
    public virtual void CollsionEnter2D(DynamicUnit collisionUnit, Collision2DInfo collision2DInfo)
    {
        Collision2D collision2D = collision2DInfo.collision2D;

        if (GetUnitType() == EUnitType.None)
            return;

        if (IsEnemy(GetCamp(), collisionUnit.GetCamp()) == false)
            return;

        bool attacked = DamageToTarget(collisionUnit, collision2D, collision2DInfo.myParts, collision2DInfo.targetParts);

        // 몹의 충돌 방향을 유닛에게 설정
        if (collisionUnit != null && collisionUnit.actionProperty != null)
        {
            Vector3 collisionPoint = new Vector3(collision2D.contacts[0].point.x, collision2D.contacts[0].point.y, 0);
            Vector3 collisionUnitPos = collisionUnit.transform.position;
            Vector3 axisVec = collisionUnitPos - collisionPoint;
            Vector3 targetPos = Vector3.zero;
            {
                axisVec.z = 0;
                Quaternion rot = Quaternion.identity;
                if (axisVec != Vector3.zero)
                {
                    // LookRotation aims along the contact-to-centre vector with -Z as up; zeroing
                    // x and y keeps only the z and w parts, so the stored rotation is about the Z
                    // axis.
                    rot = Quaternion.LookRotation(axisVec, -Vector3.forward);
                    rot.x = 0;
                    rot.y = 0;
                }
                collisionUnit.actionProperty.SetExtraTrans(collisionPoint, rot);
            }
        }

        if (attacked)
        {
            // 맞는 액션
            if (GetUnitType() == EUnitType.Player || isHaveAttackAction)
            {
                if (IsDead() == false)
                {
                    // myParts is not null here, because DamageToTarget returns false when myParts
                    // is missing. "Attack" plays only while this part still has HP; otherwise
                    // "Attack_Base" plays.
                    if (collision2DInfo.myParts.inGameStatus.hp > 0)
                    {
                        PlayAction("Attack");
                    }
                    else
                    {
                        PlayAction("Attack_Base");
                    }
                }
                else
                {
                    PlayAction("Attack_Base");
                }
            }
        }
    }
    /// <summary>
    /// Empty hooks for subclasses, called from the exit and trigger event handlers after the
    /// records are updated.
    /// </summary>
    public virtual void CollsionLeave2D(DynamicUnit collisionUnit, Collision2DInfo collision2DInfo)
    {

    }
    public virtual void TriggerEnter2D(DynamicUnit collisionUnit, Collider2D collider)
    {

    }
    public virtual void TriggerLeave2D(DynamicUnit collisionUnit, Collider2D collider)
    {

    }

    public virtual void ExecuteEvent(EUnitEventType eventType)
    {
    }

    public virtual void PlayAnimation(string trigger)
    {
        ModelProperty modelProperty = GetModelProperty();
        if (modelProperty != null)
        {
            modelProperty.PlayAnimation(trigger);
        }
    }

    /// <summary>
    /// Unlike the overload below, this checks for a missing ActionProperty and calls UpdateAction
    /// with zero delta right after starting the action.
    /// </summary>
    public void PlayAction(string acName)
    {
        ActionProperty ap = this.GetActionProperty ();
        if ( ap != null ) 
        {
            ap.PlayAction(this, acName);
            ap.UpdateAction(0);
        }
    }
    /// <summary>
    /// Sets the "Moving" animator integer before starting the action; CheckMovingAction maps "Walk"
    /// to 1, "Run" to 2 and anything else to 0. It uses actionProperty without a null check.
    /// </summary>
    public void PlayAction(string acName, int moving)
    {
        SetAnimInt("Moving", moving);
        actionProperty.PlayAction(this, acName);
    }

    public bool IsPlayAction()
    {
        ActionProperty ap = this.GetActionProperty ();
        if ( ap != null ) 
        {
            return ap.IsPlayAction();
        }

        return false;
    }

    public void PlayActionNoInterrupt(string acName)
    {
        ActionProperty ap = this.GetActionProperty ();
        if ( ap != null ) 
        {
            ap.PlayActionNoInterrupt(this, acName);
        }
    }

    public void SetAnimSpeed(float speed = 1.0f)
    {
        ModelProperty modelProperty = GetModelProperty();
        if (modelProperty != null)
        {
            modelProperty.SetAnimSpeed(speed);
        }
    }
    public void SetAnimInt(string name, int value)
    {
        ModelProperty modelProperty = GetModelProperty();
        if (modelProperty != null)
        {
            modelProperty.SetAnimInt(name, value);
        }
    }

    public virtual void AddBuff(BuffData buffData, int buffUserVal)
    {
        _unitBuffList.AddBuff(buffData, buffUserVal);
    }

    public virtual bool HaveBuffByContainerId(BuffContainerType buffContainer, int id)
    {
        return _unitBuffList.HaveBuffByContainerId(buffContainer, id);
    }
    public virtual bool HaveBuffByMixGroup(BuffContainerType buffContainer, int mix)
    {
        return _unitBuffList.HaveBuffByMixGroup(buffContainer, mix);
    }
    /// <summary>
    /// Parameterless delegate type for destroyEventListener.
    /// </summary>
    public delegate void DestoryEvent();

    /// <summary>
    /// Returns null when there is no ActionProperty; otherwise the property's lookup decides.
    /// </summary>
    public virtual ActionInfo GetAction(string acName)
    {
        ActionProperty ap = this.GetActionProperty ();
        if ( ap != null ) 
        {
            return ap.GetAction(acName);
        }

        return null;
    }
	
	/// <summary>
	/// Per-frame order: base update, fall-out removal, action, status, contact re-attack, dead
	/// check, buffs, then AI. Removal below y -20 does not return early, so the remaining steps
	/// still run this frame.
	/// </summary>
	public override void UpdateObj(float deltaTime)
	{
        base.UpdateObj(deltaTime);

        if (NoDelObjByDistance == false && this.trans != null)
        {
            if (this.trans.position.y < -20.0f)
            {
                Singleton<StageManager>.Instance.DelObj(this);
            }
        }

        if (actionProperty)
        {
            actionProperty.UpdateAction(deltaTime);
        }

        if (unitStatusProperty)
        {
            unitStatusProperty.UpdateUnitStatus(deltaTime);
        }

        UpdateRefreshAttack(deltaTime);
        UpdateState(deltaTime);
        _unitBuffList.UpdateBuffs(deltaTime);

        if (aiProperty)
        {
            aiProperty.UpdateAI(deltaTime);
        }
	}
    /// <summary>
    /// Moves to Dead once, when part 0 reports death and the current state is not already Dead; the
    /// current state's enum is read as EUnitState.
    /// </summary>
    public void UpdateState(float deltaTime)
    {
        if (_stateMachine == null)
        {
            return;
        }
        else
        {
            if ((EUnitState)_stateMachine.GetCurrentState().state != EUnitState.Dead
                && IsDead())
            {
                TransitionState(EUnitState.Dead);
            }
        }
    }

    /// <summary>
    /// Deals repeated damage while contacts persist. The timer counts down only while contacts
    /// exist and this unit is alive with a refresh-capable part 0. Once it drops below zero it is
    /// reset and every stored contact attacks again. For example, 0.05 minus a delta of 0.1 gives
    /// -0.05, which fires.
    /// </summary>
    public void UpdateRefreshAttack(float deltaTime)
    {
        if (unitStatusProperty == null)
            return;

        if (IsDead())
            return;

        var parts = unitStatusProperty.GetParts(0);
        if (parts == null)
            return;

        if (parts.EnableRefreshAttack() == false)
            return;

        if (_collision2DInfoLists.Count == 0)
            return;

        parts.inGameStatus.refreshAttackTime -= deltaTime;
        if (parts.inGameStatus.refreshAttackTime < 0)
        {
            bool attacked = false;
            // Stale opponents are collected here and removed after the loop, because a Dictionary
            // cannot be modified while it is being enumerated.
            List<UnitBase> discardKeys = new List<UnitBase>();
            parts.RefreshAttackTime();

            using (var enumerator = _collision2DInfoLists.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<UnitBase, List<Collision2DInfo>> keyValue = enumerator.Current;

                    // 풀에 되돌아감. 게임에서 제외됨.
                    if (Singleton<StageManager>.Instance.IsContainObj(keyValue.Key) == false)
                    {
                        discardKeys.Add(keyValue.Key);
                        continue;
                    }
                    // 쓰지 않는 객체
                    else if (keyValue.Value.Count > 0 && keyValue.Key.id != keyValue.Value[0].objId)
                    {
                        discardKeys.Add(keyValue.Key);
                        continue;
                    }
                    // 죽었으면 충돌판정 하지 않음.
                    else if (keyValue.Key.IsDead())
                    {
                        discardKeys.Add(keyValue.Key);
                        continue;
                    }

                    int collision2DCount = keyValue.Value.Count;
                    // Walks each list from the end so RemoveAt does not shift entries that have
                    // not been checked yet.
                    for (int i = collision2DCount - 1; i >= 0; i--)
                    {
                        Collision2DInfo collision2DInfo = keyValue.Value[i];
                        Collision2D collision2D = keyValue.Value[i].collision2D;
                        // Drops contacts whose collision is disabled or whose first contact's
                        // collider is disabled; they never become eligible again.
                        if (!collision2D.enabled || !collision2D.contacts[0].collider.enabled)
                        {
                            keyValue.Value.RemoveAt(i);
                            continue;
                        }

                        Parts myParts = collision2DInfo.myParts;
                        if (myParts != null)
                        {
                            if (myParts.DamageToTarget((DynamicUnit)keyValue.Key, collision2D, collision2DInfo.targetParts))
                            {
                                attacked = true;
                            }
                        }
                    }
                }
            }

            // At most one "Attack" action per tick, however many contacts dealt damage.
            if (attacked)
            {
                if (isHaveAttackAction || GetUnitType() == EUnitType.Player)
                {
                    PlayAction("Attack");
                }
            }

            for (int i = 0; i < discardKeys.Count; i++)
            {
                _collision2DInfoLists.Remove(discardKeys[i]);
            }
        }
    }

    public LTweenMotionController GetLTweenMotionController()
    {
        if (aiProperty)
        {
            return aiProperty.GetLTweenMotionController();
        }
        return null;
    }
    public AITargetPrefabData GetAITargetData(int idx)
    {
        if (aiProperty)
        {
            return aiProperty.GetAITargetData(idx);
        }
        return null;
    }

    public Target GetTarget(int idx)
    {
        if (targetProperty)
        {
            return targetProperty.GetTarget(idx);
        }
        return null;
    }
    /// <summary>
    /// Returns the zero vector when there is no target property, which is also a valid position.
    /// </summary>
    public Vector3 GetTargetPosByRange(int idx)
    {
        if (targetProperty)
        {
            return targetProperty.GetTargetPosByRange(idx);
        }
        return Vector3.zero; ;
    }
	
	/// <summary>
	/// Unhooks the buff list's dirty event and puts the UI into its dead state when the GameObject
	/// is destroyed.
	/// </summary>
	public void OnDestroy()
	{
        base.OnDestroy();

        if (_unitBuffList != null)
        {
            _unitBuffList.RemoveDirtyEvent();
        }

        if (null != uiProperty)
        {
            uiProperty.EnterStateDead();
        }
	}

    //상태 패턴(Idel, Hit, Dead)==========
    public virtual IEnumerator Idle_State()
    {
        // Tells the AI the unit is idle, passing part 0's dead state type as text, or "Normal"
        // when there is no part.
        EDeadStateType deadStateType = EDeadStateType.Normal;
        Parts masterParts = null;
        if (unitStatusProperty != null)
        {
            masterParts = unitStatusProperty.GetParts(0);
        }
        if (masterParts != null)
        {
            deadStateType = masterParts.GetDeadStateType();
        }

        AIProperty aiProperty = GetAIProperty();
        if (aiProperty)
        {
            aiProperty.ReactionAI(ReactionType.UnitStatus, "Idle", deadStateType.ToString());
        }
        while (aiProperty != null)
        {
            yield return null;
        }

        // Idle events start only once the stage reports it is playing.
        while (Singleton<StageManager>.Instance.IsPlaying() == false)
        {
            yield return null;
        }

        // Random idle events: the first fires after 0.5 to 4 seconds, and each later one after 4
        // to 12 seconds. For example, a first delay of 2.3 plays a random entry about 2.3 s in and
        // then picks the next gap. The loop runs until the state machine stops the coroutine, for
        // example in OnDisable.
        if(_idleEvents.Count > 0)
        {
            float eventDelay = 8.0f;
            float randomDelay = 4.0f;

            float delay = UnityEngine.Random.Range(0.5f, randomDelay);
            while(true)
            {
                if(aiProperty == null && delay < 0)
                {
                    delay = UnityEngine.Random.Range(eventDelay - randomDelay, eventDelay + randomDelay);
                    PlayAction(_idleEvents[UnityEngine.Random.Range(0, _idleEvents.Count)]);
                }
                delay -= TimeManager.GetDeltaTime();
                yield return null;
            }
        }
        yield break;
    }

    /// <summary>
    /// Tells the AI the unit was hit, plays a hit action and the master part's hit effect, waits
    /// 0.3 seconds of scaled time and returns to Idle. It uses unitStatusProperty without a null
    /// check.
    /// </summary>
    public virtual IEnumerator Hit_State()
    {
        Color hitColor = new Color(0.55f, 0.55f, 0.55f);

        EDeadStateType deadStateType = EDeadStateType.Normal;
        Parts masterParts = null;
        if(unitStatusProperty != null)
        {
            masterParts = unitStatusProperty.GetParts(0);
        }
        if (masterParts != null)
        {
            deadStateType = masterParts.GetDeadStateType();
        }

        AIProperty aiProperty = GetAIProperty();
        if (aiProperty)
        {
            aiProperty.ReactionAI(ReactionType.UnitStatus, "Hit", deadStateType.ToString());
        }
        if (ignoreHitAction == false)
        {
            string hitAction = null;
            ActionInfo actionInfo = null;
            // A non-Normal dead state type first tries "Hit_<type>", for example "Hit_Fire" for
            // Fire; if that action is not defined, or the type is Normal, plain "Hit" plays.
            if (deadStateType != EDeadStateType.Normal)
            {
                // The string builder is a shared buffer, so setting Length to 0 clears any earlier
                // content before reuse.
                _stringBuilder.Length = 0;
                _stringBuilder.Append("Hit");
                _stringBuilder.Append("_");
                _stringBuilder.Append(deadStateType.ToString());
                hitAction = _stringBuilder.ToString();
                actionInfo = GetAction(hitAction);
            }

            if (actionInfo != null)
            {
                PlayAction(hitAction);
            }
            else
            {
                PlayAction("Hit");
            }
        }

        FxInfo hitFx = this.unitStatusProperty.GetMasterPartsUnitData().hitFx;
        Singleton<FxManager>.Instance.PlayFx(hitFx, this);

        yield return new WaitForSeconds(0.3f);

        TransitionState(EUnitState.Idle);
    }

    public virtual void Hit_Exit()
    {

    }

    /// <summary>
    /// Death sequence. The steps are: read the killer and score multiplier, grant rewards and
    /// detect a stage-finishing kill, clear buffs and fade effects, kill linked units, notify the
    /// AI, apply type-specific outcomes (gold soldier, bomb soldier, random box), play a die action
    /// with optional last-action camera, run a bomb blast, and finally call Dead_Exit for units
    /// whose remain type is Remove.
    /// </summary>
    public virtual IEnumerator Dead_State()
    {
        bool isLastAction = false;
        DynamicUnit lastAttackUnit = null;

        Parts masterParts = null;
        DamageInfo lastDamageInfo = null;
        float scoreAmp = 1.0f;
        if (_isLeaveParent && transform.parent != null)
        {
            transform.parent = transform.parent.parent;
        }
        if (unitStatusProperty != null)
        {
            masterParts = unitStatusProperty.GetParts(0);

            unitStatusProperty.AllHitFlash();

            if (masterParts != null)
            {
                // The last damage record gives the attacking unit, which receives the reward and
                // random-box buffs, and the score multiplier passed to GainReward; both stay at
                // their defaults when there is no record.
                lastDamageInfo = masterParts.GetLastDamageInfo();
                if (lastDamageInfo != null)
                {
                    lastAttackUnit = (DynamicUnit)lastDamageInfo.attackUnit;
                    scoreAmp = (float)lastDamageInfo.scoreAmp;
                }
            }
        }

        if (rewardProperty != null)
        {
            bool isClearCheck = false;

            EStageClearResultType stageClearResultTypeBeforeReward = EStageClearResultType.None;
            // In Play mode, stage clear is checked before and after the reward; only a change from
            // None to Success marks this death as the finishing blow that gets the last-action
            // treatment.
            if (Singleton<StageManager>.Instance.GetPlayType() == EStagePlayType.Play)
            {
                isClearCheck = true;
                stageClearResultTypeBeforeReward = Singleton<StageManager>.Instance.CheckStageClear();
            }

            rewardProperty.GainReward(lastAttackUnit, (float)scoreAmp);

            if (isClearCheck)
            {
                EStageClearResultType stageClearResultTypeAfterReward = Singleton<StageManager>.Instance.CheckStageClear();
                if (stageClearResultTypeBeforeReward == EStageClearResultType.None
                    && stageClearResultTypeAfterReward == EStageClearResultType.Success)
                {
                    isLastAction = true;
                }
            }
        }

        bool waveBuff = false;
        // In CastleDefense, the wave gate's death always counts as a last action, and holding the
        // stage buff with container id 999 triggers the "OFF_Force" action below.
        if (Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense)
        {
            if (Singleton<StageManager>.Instance.GetWaveGate() == this)
            {
                isLastAction = true;
            }

            if(_unitBuffList.HaveBuffByContainerId(BuffContainerType.StageBuffContainer, 999))
            {
                waveBuff = true;
            }
        }

        // The buff check above must run before this, because removing every buff would clear the
        // one it reads.
        _unitBuffList.RemoveBuffAll(false);

        // Fades each effect in use on this unit over 0.1 seconds.
        for (int i = 0; i < _useFxList.Count; i++)
        {
            _useFxList[i].AlphaProcess(0.1f, 1f, 0f);
        }
        if (waveBuff)
        {
            PlayActionNoInterrupt("OFF_Force");
        }

        EDeadStateType deadStateType = EDeadStateType.Normal;

        if (masterParts != null)
        {
            deadStateType = masterParts.GetDeadStateType();
        }

        // Linked units die with this unit's dead state type, read before any gold or bomb
        // override.
        if (connectedDieObjs != null)
        {
            for (int i = 0; i < connectedDieObjs.Length; ++i)
            {
                if (Singleton<StageManager>.Instance.IsContainObj(connectedDieObjs[i]))
                {
                    connectedDieObjs[i].ForceDead(deadStateType);
                }
            }
        }

        AIProperty aiProperty = GetAIProperty();
        if (aiProperty)
        {
            aiProperty.StopAI();
            aiProperty.ReactionAI(ReactionType.UnitStatus, "Die", deadStateType.ToString());
        }

        // Defaults to Remove when there is no status property, so such a unit is always taken off
        // the stage at the end.
        EDeadRemainType deadRemainType = EDeadRemainType.Remove;
        if (unitStatusProperty)
        {
            deadRemainType = unitStatusProperty.deadRemainType;
        }

        if(lastAttackUnit != null)
        {
            UnitBuffList lastAttackUnitBuffList = lastAttackUnit.GetUnitBuffList();
            BuffOccurResult result = lastAttackUnitBuffList.GetBuffOccurResult(BuffOccurType.LastAttack);
        }

        // Uses masterParts without a null check.
        FxInfo deadFx = masterParts.GetUnitData().DeadFx;

        bool bombExplosion = false;
        BuffOccurResult deadAttackBuffOccurResult = new BuffOccurResult();
        
        Singleton<FxManager>.Instance.PlayFx(deadFx, this);

        // 스킬 자폭
        if (GetUnitType() == EUnitType.Player)
        {
            TrailRenderer trailRenderer = GetComponentInChildren<TrailRenderer>();
            if (trailRenderer != null)
            {
                Singleton<StageManager>.Instance.TrailRemover(this, trailRenderer);
            }

            Player player = (Player)this;
            if (player.IsRewardSoldier())
            {
                deadStateType = EDeadStateType.Gold;
                if (Singleton<StageManager>.Instance.currentStageData != null)
                {
                    Singleton<UIManager>.Instance.CreateRewardFont(player.gameObject, RewardFontType.Gold, 1);
                }
            }
            else if (masterParts.IsForceDead() == false)
            {
                // 자폭병
                deadAttackBuffOccurResult = _unitBuffList.GetBuffOccurResult(BuffOccurType.DeadAttack);
                if (deadAttackBuffOccurResult.occurBuffs.Contains(BuffType.BOMBSOLDIER))
                {
                    deadStateType = EDeadStateType.Bomb;
                    bombExplosion = true;
                }
            }
        }
        else if (GetUnitType() == EUnitType.RandomBox)
        {
            RandomBox randomBox = (RandomBox)this;
            RandomBoxInfo randomBoxInfo = randomBox.GetRandomBoxInfo();
            // Item boxes record the item, show a notice, send the gained-item request and add one
            // to the active-item UI count; buff boxes add their stage buff for the last attacker.
            if (randomBoxInfo.randomBoxType == RandomBoxType.Item)
            {
                Singleton<StageManager>.Instance.SetGainedItemGuidFromRandomBox(randomBoxInfo.randomBoxTypeId);
                ItemDataHandler itemDataHandler = GameDataManager.Instance.itemDataHandler;
                if (itemDataHandler != null)
                {
                    ItemData itemData = itemDataHandler.GetItemData(randomBoxInfo.randomBoxTypeId);
                    if (itemData != null)
                    {
                        UIManager.Instance.ShowItemNotify(itemData);
                        Singleton<NetManager>.Instance.SendPacket(
                            ePacketOpcode.CG_SCENARIO_GAINED_ITEM_FROM_RANDOM_BOX_REQ,
                            ePacketOpcode.GC_SCENARIO_GAINED_ITEM_FROM_RANDOM_BOX_RES,
                            new cCG_SCENARIO_GAINED_ITEM_FROM_RANDOM_BOX_REQ(), false);
                        UI_ItemActive uiItemActive = Singleton<UIManager>.Instance.GetUI<UI_ItemActive>("ItemActive");
                        if (uiItemActive != null)
                        {
                            uiItemActive.AddActiveItemCount(itemData.id, 1);
                        }
                    }
                }
            }
            else if (randomBoxInfo.randomBoxType == RandomBoxType.Buff)
            {
                StageBuffData stageBuffData = Singleton<GameDataManager>.Instance.stageBuffDataHandler.GetStageBuffData(randomBoxInfo.randomBoxTypeId);
                Singleton<StageManager>.Instance.AddBuff(stageBuffData, lastAttackUnit, 0);
                Singleton<UIManager>.Instance.ShowBuffNotify(stageBuffData);
            }
        }
        

        if (null != uiProperty)
        {
            uiProperty.EnterStateDead();
        }

        string dieAction = null;
        ActionInfo actionInfo = null;

        _stringBuilder.Length = 0;
        // The die action name is "Die_LastAction" for a finishing kill, otherwise "Die_<type>" for
        // non-Normal types such as "Die_Bomb". Plain "Die" is used when the chosen name has no
        // action defined.
        if (isLastAction)
        {
            _stringBuilder.Append("Die");
            _stringBuilder.Append("_");
            _stringBuilder.Append(EDeadStateType.LastAction);
            dieAction = _stringBuilder.ToString();
            actionInfo = GetAction(dieAction);
        }
        else
        {
            if (deadStateType != EDeadStateType.Normal)
            {
                _stringBuilder.Append("Die");
                _stringBuilder.Append("_");
                _stringBuilder.Append(deadStateType);
                dieAction = _stringBuilder.ToString();
                actionInfo = GetAction(dieAction);
            }
        }

        if (actionInfo == null)
        {
            dieAction = "Die";
            actionInfo = GetAction(dieAction);
        }

        // 죽는 방향을 공격 방향으로 돌림
        if (noChangeHitDirection == false && lastDamageInfo != null && VectorExtentions.IsZero(lastDamageInfo.damageDirection) == false)
        {
            Quaternion rot = Quaternion.LookRotation(-lastDamageInfo.damageDirection, -Vector3.forward);
            rot.x = 0;
            rot.y = 0;
            this.transform.rotation = rot;
        }

        if (actionInfo != null)
        {
            PlayAction(dieAction);

            // Physics is turned off now unless the unit bombs, since the blast turns it off itself
            // after acting; units that remain with their collider keep physics.
            if ((deadRemainType == EDeadRemainType.RemainWithoutCollider
                || deadRemainType == EDeadRemainType.Remove)
                && bombExplosion == false)
            {
                Physics2DProperty physics2DProperty = GetPhysics2DProperty();
                if (physics2DProperty != null)
                {
                    physics2DProperty.SetEnablePhysics(false);
                }
            }
            if (isLastAction)
            {
                LastActionSetting setting = CameraManager.Instance.lastActionSetting;
                // The last-action camera effect runs for the die action's duration; the branch
                // without an action passes 0 instead.
                Singleton<StageManager>.Instance.SuccessLastAttack(
                  trans.position
                  , 2.0f, 4.0f, setting.startTimeScale, setting.zoomInTimeScale, setting.zoomInDuration, setting.slowDuration, setting.zoomOutDuration
                  , setting.zoomInFov
                  , actionInfo.duration);
            }

            // Waits the action's scaled duration, then keeps waiting while any action is still
            // playing.
            yield return new WaitForSeconds(actionInfo.duration);

            while (IsPlayAction())
            {
                yield return null;
            }

        }
        else
        {
            if (isLastAction)
            {
                LastActionSetting setting = CameraManager.Instance.lastActionSetting;
                Singleton<StageManager>.Instance.SuccessLastAttack(
                    trans.position
                    , 2.0f, 4.0f, setting.startTimeScale, setting.zoomInTimeScale, setting.zoomInDuration, setting.slowDuration, setting.zoomOutDuration
                    , setting.zoomInFov
                    , 0);
            }
            // Even with no die action, the coroutine still yields once before the blast and
            // removal steps.
            yield return new WaitForSeconds(0);
        }

        // The blast uses final attack with the DeadAttack buff rates. Its radius is
        // boomSoldierRadius divided by 100, so 150 gives a 1.5-unit trigger circle. Units inside
        // are collected and the circle is destroyed before damage is applied.
        if (bombExplosion)
        {
            // 애니메이션이 비활성화되었으므로 원하는대로 UpdateAction
            if (actionProperty)
            {
                actionProperty.UpdateAction(Time.deltaTime);
            }

            // 폭파 전 변수 값 획득
            int damage = GetFinalStatus(StatusType.Atk, masterParts.GetOrignStatus(), deadAttackBuffOccurResult);
            GameObject bombObject = new GameObject();
            bombObject.transform.position = trans.position;
            CircleCollider2D circleCollider2d = bombObject.AddComponent<CircleCollider2D>();
            circleCollider2d.radius = deadAttackBuffOccurResult.boomSoldierRadius / 100.0f;
            circleCollider2d.isTrigger = true;

            Physics2DProperty physics2DProperty = GetPhysics2DProperty();
            if (physics2DProperty != null)
            {
                physics2DProperty.SetEnablePhysics(false);
            }

            UnitBase[] unitBases = StageManager.GetUnitFromCollider2D(circleCollider2d);
            Destroy(bombObject);

            for (int i = 0; i < unitBases.Length; ++i)
            {
                DynamicUnit collisionTarget = unitBases[i] as DynamicUnit;

                if (collisionTarget == null)
                    continue;

                // Players are never damaged by the blast; every other player except this one is
                // pushed away with a force of 1000 along the normalized direction, with z ignored.
                if (collisionTarget.GetUnitType() == EUnitType.Player)
                {
                    if (collisionTarget != this)
                    {
                        Rigidbody2D rb = collisionTarget.GetComponent<Rigidbody2D>();
                        if (rb)
                        {
                            Vector3 direction = collisionTarget.trans.position - trans.position;
                            direction.z = 0;
                            direction = direction.normalized;
                            rb.AddForce(new Vector2(direction.x * 1000.0f, direction.y * 1000.0f));
                        }
                    }
                    continue;
                }

                // Every other DynamicUnit in range, regardless of camp, has each of its parts take
                // Special damage with the Fire dead type.
                UnitStatusProperty targetUnitStatusProperty = collisionTarget.GetUnitStatusProperty();
                if (targetUnitStatusProperty)
                {
                    int partsCount = targetUnitStatusProperty.GetPartsCount();
                    for (int j = 0; j < partsCount; j++)
                    {
                        var parts = targetUnitStatusProperty.GetParts(j);
                        if (parts != null)
                        {
                            parts.TakeDamage(new DamageInfo(damage, DamageType.Special, EDeadStateType.Fire, null, Vector3.zero));
                        }
                    }
                }
            }
        }

        // For other remain types the unit stays on the stage after the coroutine ends.
        if (deadRemainType == EDeadRemainType.Remove)
        {
            Dead_Exit();
        }
    }

    /// <summary>
    /// Turns off physics, raises the destroy event, clears buffs, then walks the effect list from
    /// the end. It detaches each effect still parented directly to this unit and marks it complete
    /// before the unit is taken off the stage.
    /// </summary>
    public virtual void Dead_Exit()
    {
        Physics2DProperty physics2DProperty = GetPhysics2DProperty();
        if (physics2DProperty != null)
        {
            physics2DProperty.SetEnablePhysics(false);
        }
        if (destroyEventListener != null)
        {
            destroyEventListener();
        }

        _unitBuffList.RemoveBuffAll(false);

        for (int i = _useFxList.Count - 1; i >= 0; i--)
        {
            if (_useFxList[i] != null && _useFxList[i].transform.parent == trans)
            {
                _useFxList[i].transform.parent = null;
                _useFxList[i].FxComplete();
            }
        }

        Singleton<StageManager>.Instance.DelObj(this);
    }

    /// <summary>
    /// Marks the object enabled and, once Init has created the state machine, restarts the Idle
    /// state; before Init only the enable flag and UI are updated.
    /// </summary>
    public void OnEnable()
    {
        SetEnableObj(true);
        if (_stateMachine != null)
        {
            _stateMachine.TransitionState(EUnitState.Idle);
        }
        if (uiProperty != null)
        {
            uiProperty.SetEnable(true);
        }
    }
    /// <summary>
    /// Stops the running state coroutine, which is how endless loops such as Idle_State's idle
    /// events end.
    /// </summary>
    public void OnDisable()
    {
        SetEnableObj(false);
        if (_stateMachine != null)
        {
            _stateMachine.StopStateCoroutine();
        }
        if (uiProperty != null)
        {
            uiProperty.SetEnable(false);
        }
    }
    //===================

    public void ResetStatus()
    {
        // Rebuilds stats from stage data. Players get player HP and attack plus achievement
        // multipliers; enemies and structures get enemy values plus scenario ratios. An enemy in
        // CastleDefense also uses the current wave's data and amplifies its reward on every reset.
        // Start buffs are re-added, and contact records are cleared so reuse does not keep stale
        // contacts.
        if (unitStatusProperty)
        {
            StageStatusParam stageStatusParam = new StageStatusParam();
            StageData stageData = Singleton<StageManager>.Instance.currentStageData;
            AchievementStatusMult achievementStatusMult = null;
            if (stageData != null)
            {
                if (GetUnitType() == EUnitType.Player)
                {
                    stageStatusParam.maxHp = stageData.playerMaxHp;
                    stageStatusParam.power = stageData.playerAtk;

                    achievementStatusMult = Singleton<PlayDataManager>.Instance.achivementSystem.GetAchievementStatusMult();
                }
                else if (GetUnitType() == EUnitType.Enemy
                    || GetUnitType() == EUnitType.Structure)
                {
                    stageStatusParam.maxHp = stageData.enemyMaxHp;
                    stageStatusParam.power = stageData.enemyAtk;

                    stageStatusParam.scenarioMaxHp = stageData.scenarioEnemyMaxHpRatio;
                    stageStatusParam.scenarioPower = stageData.scenarioEnemyAtkRatio;
                }
            }

            DefWaveData defWaveData = null;
            if (GetUnitType() == EUnitType.Enemy
                && Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense)
            {
                WaveInfo waveInfo = Singleton<StageManager>.Instance.GetCurrentWaveInfo();
                if (waveInfo != null)
                {
                    defWaveData = waveInfo.GetDefWaveData();
                }

                RewardProperty rewardProperty = GetRewardProperty();
                if (rewardProperty != null)
                {
                    rewardProperty.AmpWaveReward();
                }
            }

            unitStatusProperty.InitInGameStatus(stageStatusParam, achievementStatusMult, defWaveData);
            _unitBuffList.SetDirty(true); // 강제로 갱신 함.

            if (buffProperty != null
                && buffProperty.startBuffIds != null)
            {
                for (int i = 0; i < buffProperty.startBuffIds.Length; i++)
                {
                    StageBuffData stageBuffData = Singleton<GameDataManager>.Instance.stageBuffDataHandler.GetStageBuffData(buffProperty.startBuffIds[i]);
                    AddBuff(stageBuffData, 0);
                }
            }

            _objectElaspedTime = 0;
            _collision2DInfoLists.Clear();
            _trigger2Ds.Clear();
        }
    }

    public DefUnitLevelData GetDefUnitLevelData()
    {
        return _defUnitLevelData;
    }
    public void SetDefUnitData(DefUnitLevelData defUnitLevelData, int archerOrder)
    {
        // Ignored outside CastleDefense and Boss modes, leaving _defUnitLevelData unchanged.
        // Heroes and archers first unlink their group buff list and then link fresh ones; gates
        // add their list without removing anything. archerOrder is used only for archers.
        if (Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense
            || Singleton<StageManager>.Instance.stageMode == StageMode.Boss)
        {
            _defUnitLevelData = defUnitLevelData;

            if (_defUnitLevelData != null)
            {
                DefUnitData defUnitData = GameDataManager.Instance.DefUnitDataHandler.GetData(defUnitLevelData.defUnitId);
                if (defUnitData.unitType == DefUnitType.Hero)
                {
                    _unitBuffList.RemoveLinkedBuffListOfTargetType(BuffTargetType.HEROGROUP_PLAYER);
                    _unitBuffList.AddLinkedBuffList(Singleton<StageManager>.Instance.GetHeroGroupPlayerBuffList(_defUnitLevelData.defUnitId));
                }
                else if (defUnitData.unitType == DefUnitType.Archer)
                {
                    _unitBuffList.RemoveLinkedBuffListOfTargetType(BuffTargetType.DEF_ARCHERGROUP);
                    _unitBuffList.AddLinkedBuffList(Singleton<StageManager>.Instance.GetDefArcherBuffList());
                    _unitBuffList.AddLinkedBuffList(Singleton<StageManager>.Instance.GetDefArcherGroupBuffList(archerOrder));
                }
                else if (defUnitData.unitType == DefUnitType.Gate)
                {
                    _unitBuffList.AddLinkedBuffList(Singleton<StageManager>.Instance.GetDefGateBuffList());
                }
            }
        }
    }

    // 움직이거나 멈추는 걸로 체크하는 몹의 경우 
    public static int CheckMovingAction(string action)
    {
        // Exact, case-sensitive match: "Walk" gives 1, "Run" gives 2, and anything else, including
        // "walk" or null, gives 0.
        if (string.Compare(action, "Walk") == 0)
        {
            return 1;
        }
        else if (string.Compare(action, "Run") == 0)
        {
            return 2;
        }
        return 0;
    }
}
