using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 트리거 오브젝트
/// </summary>
[System.Serializable]
public class TriggerObj : GroupBase
{
    // <--- ConditionInfo

    // 조건리스트 0일 경우는 트리거 이벤트에서 실행한다.
    // BossStatus_IsEnterInside -> 확인
    // BossStatus_EnterOutside -> 확인
    // BossStatus_IsArrivedResidenceOutside -> 확인
    // BossStatus_EnterInside -> 확인
    // BossStatus_IsArrivedResidenceInside -> 확인
    // EnchroachedZone_Enter -> 확인
    // EnchroachedZone_Complete -> 확인
    // EnchroachedZone_Deprived -> 확인
    // MemberCount
    // Stage_Start -> 확인
    // Stage_End -> 확인

    // 트리거 이벤트에서 실행할 경우는 Trigger Event에서 TriggerCondition에 설정된 함수를 설정한다.
    // OnMouseDown -> CollisionEnter2D
    // OnMouseUp -> CollisionExit2D
    // CollisionEnter2D
    // CollisionExit2D
    // OnSoldierEnter2D
    // OnSoldierStay2D
    // OnSoldierExit2D

    // 트리거 진행을 만족할 경우(true) 함수를 실행한다.
    // 다음 Trigger를 실행할 경우는 다음 트리거 호출
    // 자기자신을 destroy 할 경우는 자기자신을 destroy 한다.
    // and (&&), or (||)

    public bool isEventTrigger;  // true이면 액티베이트 키는 false이어야한다.
    public bool isFunctionComplete;   // Trigger 콜백함수 완료여부
    public bool isTriggerComplete;    // 모든 동작 완료
    public bool isOnce;          // Trigger가 1회 수행하고 끝나는지 설정
    /// <summary>
    /// A condition check runs only when the countdown reaches exactly 0, because the currentDelay
    /// setter clamps negative values to 0.
    /// </summary>
    public float checkDelay;        // (트리거 조건) 직전 체크 시간과 이번 체크시간의 인터벌(Aggro Update는 60프레임이다.)
    public float checkDelayRandom;   // 쿨타임 랜덤 추가치 - 명칭이 쿨타임으로 변경, 이름는 그대로 유지

    // 트리거 조건 리스트
    public List<TriggerCondition> triggerConditions = new List<TriggerCondition>();
    public int selectedConditionClassNameIdx;

    // ---> ConditionInfo

    // <--- FunctionInfo

    // 트리거 함수 리스트
    public List<TriggerFunction> triggerFunctions = new List<TriggerFunction>();
    public int selectedFunctionClassNameIdx;

    // 여러 조건을 처리하는 방식
    // And, Or
    public EConditionOperator conditionOperator;

    // 여러 트리거 함수 중 하나를 랜덤하게 선택해서 사용한다.
    public bool randomSelectTriggerFunction;

    // 랜덤 체크를 위해 rate의 전체값을 저장해둔다.
    private int randomSelectTotalRate;
    // ---> FunctionInfo

    public Collider2D triggerCollider2D;

    /// <summary>
    /// Never below 0, because the property setter clamps it.
    /// </summary>
    private float _currentDelay;                // 현재 딜레이 시간
    /// <summary>
    /// Holds the units that are inside the collider right now, so a repeated enter for the same
    /// unit is ignored and an exit is reported only after a recorded enter.
    /// </summary>
    private Dictionary<UnitBase, Collider2D> _trigger2Ds = new Dictionary<UnitBase, Collider2D>();

    /// <summary>
    /// 트리거 체크의 남은 시간
    /// </summary>
    public float currentDelay
    {
        get { return _currentDelay; }

        set
        {
            _currentDelay = value;
            if (_currentDelay < 0f)
            {
                _currentDelay = 0f;
            }
        }
    }


    /// <summary>
    /// 생성자
    /// </summary>
    public TriggerObj()
    {
    }

    /// <summary>
    /// 트리거 충돌박스에서 유닛을 얻는다.
    /// </summary>
    public UnitBase[] GetUnitFromTriggetCollider2D()
    {
        return StageManager.GetUnitFromCollider2D(triggerCollider2D);
    }

    /// <summary>
    /// 1회용으로 실행하는지 확인
    /// </summary>
    public bool IsOnce()
    {
        return isOnce;
    }

    /// <summary>
    /// 타입을 구한다.
    /// </summary>
    public override EObjType GetType()
    {
        return global::EObjType.Trigger;
    }

    /// <summary>
    /// 초기화한다.
    /// </summary>
    public override void Init()
    {
        currentDelay = 0f;

        _objectElaspedTime = 0f;
        isTriggerComplete = false;
        isFunctionComplete = false;
    }

    /// <summary>
    /// Awake() 함수 호출 후 한번 호출됨.(Monobehaviour 호출)
    /// </summary>
    public void Awake()
    {
        base.Awake();

        // 프리팹으로 생성시 오브젝트에 동적으로 붙인다.
        triggerCollider2D = GetComponent<CircleCollider2D>();
        if (triggerCollider2D == null)
        {
            triggerCollider2D = GetComponent<BoxCollider2D>();
        }

        // 컬라이더는 사용자가 설정할 수 있도록 한다.
        if (triggerCollider2D != null)
        {
            triggerCollider2D.isTrigger = true;
            triggerCollider2D.enabled = false;
        }
        // 트리거 조건
        for (int i = triggerConditions.Count - 1; i >= 0; --i)
        {
            if (triggerConditions[i] == null)
            {
                triggerConditions.RemoveAt(i);
            }
        }

        // 트리거 함수
        for (int i = triggerFunctions.Count - 1; i >= 0; --i)
        {
            if (triggerFunctions[i] == null)
            {
                triggerFunctions.RemoveAt(i);
            }
        }

        // This total is computed once, after the nulls are removed; functions added to the list
        // later are not counted in random picks.
        randomSelectTotalRate = 0;
        for (int i = 0; i < triggerFunctions.Count; ++i)
        {
            randomSelectTotalRate += triggerFunctions[i].randomSelectRate;
        }
    }

    /// <summary>
    /// 트리거 완료되었는 지 확인
    /// </summary>
    public bool IsFinishTrigger()
    {
        if (isTriggerComplete && isFunctionComplete)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 트리거 완료 설정
    /// </summary>
    public void SetFinishTrigger()
    {
        isTriggerComplete = true;
        isFunctionComplete = true;
    }


    /// <summary>
    /// 트리거를 갱신한다.
    /// </summary>
    /// <param name="deltaTime"></param>
    public override void UpdateObj(float deltaTime)
    {
        // A one-time trigger sets this flag before its functions run, so it stops updating after
        // the first success.
        if (isTriggerComplete)
        {
            return;
        }

        // 트리거 이벤트 조건에 해당된다면 조건체크 안함.
        if (isEventTrigger)
        {
            return;
        }

        _objectElaspedTime += deltaTime;
        currentDelay -= deltaTime;
        if (currentDelay == 0f && CheckTriggerConditions())
        {
            float randomDelay = 0f;
            if (checkDelayRandom != 0f)
            {
                // Example: checkDelay 2 with a random value of 0.5 gives an interval somewhere
                // between 1.5 and 2.5 seconds.
                randomDelay = UnityEngine.Random.Range(-checkDelayRandom, checkDelayRandom);
            }

            currentDelay = checkDelay + randomDelay;

            // 1회용일 경우 설정 갱신
            if (IsOnce())
            {
                isTriggerComplete = true;
            }

            UseTriggerFuctions();
        }
    }

    /// <summary>
    /// 트리거 조건 확인
    /// </summary>
    public bool CheckTriggerConditions()
    {
        for (int i = 0; i < triggerConditions.Count; ++i)
        {
            TriggerCondition triggerCondition = triggerConditions[i];

            bool bResult = triggerCondition.CheckCondition();

            // 체크 실패
            if (bResult == false && conditionOperator == EConditionOperator.And)
            {
                return false;
            }

            // 체크 성공
            if (bResult == true && conditionOperator == EConditionOperator.Or)
            {
                return true;
            }
        }

        // 모든 And 조건이 True 라서 성공
        // 상기 함수에서 And 인데 false일 경우 return false라서 모든 값이 true일 경우에만 도달한다.
        if (triggerConditions.Count > 0 && conditionOperator == EConditionOperator.And)
        {
            return true;
        }

        // 이벤트 트리거
        if (triggerConditions.Count == 0)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// 트리거 함수를 수행한다
    /// </summary>
    public void UseTriggerFuctions()
    {
        // 랜덤하게 실행할 경우 실행할 함수를 랜덤하게 Pick
        // 보스몹등이 나올 경우 두가지 중 랜덤하게 나타나도록 할 경우 필요하며
        // UnitSpawn Gen3등을 호출시에 콜라이더 발생시킬 때 포탈 역할을 하기 때문에 등장을 랜덤하게 사용한다.

        if (randomSelectTriggerFunction)
        {
            // If every rate is 0, no function runs, but the functions are still marked complete
            // below.
            if (0 < randomSelectTotalRate)
            {
                // This is a weighted pick. Example: rates 30 and 70 give a total of 100; index
                // 0–29 selects the first function, and 30–99 (after subtracting 30) selects the
                // second.
                int index = UnityEngine.Random.Range(0, randomSelectTotalRate);

                for (int i = 0; i < triggerFunctions.Count; ++i)
                {
                    if (triggerFunctions[i].randomSelectRate > index)
                    {
                        triggerFunctions[i].UseTriggerFunction();
                        break;
                    }

                    index -= triggerFunctions[i].randomSelectRate;
                }
            }
        }
        else
        {
            foreach (TriggerFunction triggerFunction in triggerFunctions)
            {
                triggerFunction.UseTriggerFunction();
            }
        }

        isFunctionComplete = true;
    }


    /// <summary>
    /// OnTrigger Enter2D 콜백함수. GroupObjGameObject에 컴포넌트가 붙는다.
    /// </summary>
    /// <param name="collider"></param>
    public override void TriggerEnter2DEvent(Collider2D collider)
    {
        UnitBase unit = collider.GetComponentInParent<UnitBase>();

        if (unit != null)
        {
            // Static units are filtered out, so the casts to DynamicUnit below expect every other
            // unit type to be a DynamicUnit.
            if (unit.GetUnitType() == EUnitType.StaticUnit)
            {
                return;
            }

            if (!_trigger2Ds.ContainsKey(unit))
            {
                _trigger2Ds.Add(unit, collider);
                TriggerEnter2D((DynamicUnit)unit, collider);
            }
        }
    }

    /// <summary>
    /// OnTrigger Exit2D 콜백함수. GroupObjGameObject에 컴포넌트가 붙는다.
    /// </summary>
    /// <param name="collider"></param>
    public override void TriggerExit2DEvent(Collider2D collider)
    {
        UnitBase unit = collider.GetComponentInParent<UnitBase>();

        // Only units that were recorded on enter get a leave callback, so static units never
        // receive one.
        if (unit != null && _trigger2Ds.ContainsKey(unit))
        {
            _trigger2Ds.Remove(unit);
            TriggerLeave2D((DynamicUnit)unit, collider);
        }
    }

    /// <summary>
    /// Trigger 충돌
    /// </summary>
    public virtual void TriggerEnter2D(DynamicUnit collisionUnit, Collider2D collider)
    {
    }

    /// <summary>
    /// Trigger 충돌 종료
    /// </summary>
    public virtual void TriggerLeave2D(DynamicUnit collisionUnit, Collider2D collider)
    {
    }
}
