using UnityEngine;

/// <summary>
/// Bit flags; several actions can fire from one count.
/// </summary>
public enum SoldierCounterFuncType
{
    StageSwitch = 1 << 0,
    ClearCount = 1 << 1,
    Score = 1 << 2,
    None = 0,
}

[System.Serializable]
public class SoldierCounterStageSwitchFunc
{
    public int stageSwitch;
    public bool onOff;
    public int checkRepeat = -1;
}

[System.Serializable]
public class SoldierCounterClearCountFunc
{
    public int addClearCount;
    public int checkRepeat = -1;
}

[System.Serializable]
public class SoldierCounterAddScoreFunc
{
    public int addScore;
    public int checkRepeat = -1;
}

[System.Serializable]
public class SoldierCounterProperty : GimmickProperty 
{
    //count 계산 시 enterCheck 대응 방식
	public UnitCheckResult unitCheckResult;


    //추가 조건 : Buff가 있는지 확인 후 Count 계산
	public TriggerConditionBuffType conditionBuffType;
	public int haveBuffId = 0;

    //counter가 count 실행을 하려면 checkValue와 oper로 count를 비교해야 함.
    public int checkValue;
    public EOperatorType oper;

    //count 실행은 숫자 초기화를 반복합니다. repeat는 count 실행 반복 총 횟수, -1이면 무한 반복
    public int repeat;

    //counter가 count를 실행했을 때 어떤 일을 할 것인가. 여러 종류를 시행하는 것이 가능함.
    [EnumFlag]
    public SoldierCounterFuncType funcType;
    public SoldierCounterStageSwitchFunc stageSwitchFunc;
    public SoldierCounterClearCountFunc stageCountFunc;
    public SoldierCounterAddScoreFunc stageScoreFunc;

	public EDeadStateType deadStateType = EDeadStateType.DeadCount;
	public bool enableShowScoreEffect = true;

    private int _currentValue = 0;
    private bool _complete = false;

    public override void EnterGimmick (DynamicUnit unit)
	{
		bool checkBuff = false;

		if(!EnterUnitCheck(unit))
		{
			return;
		}
		
		// Only a DeadOnCheckSuccess setting kills a unit that passed the check.
		if(unitCheckResult == UnitCheckResult.DeadOnCheckSuccess)
		{
			unit.ForceDead(deadStateType);
		}

        // Once complete, entering units can still be killed above but are no longer counted.
        if (_complete)
            return;

		//체크에 통과적으로 들어왔을 때 Buff에 대한 기능 추가.
		if(haveBuffId > 0)
		{
			bool haveBuff = false;
			
			if(conditionBuffType == TriggerConditionBuffType.HaveBuff)
			{
				haveBuff = unit.HaveBuffByContainerId(BuffContainerType.StageBuffContainer, haveBuffId);
			}
			else if(conditionBuffType == TriggerConditionBuffType.BuffMixGroup)
			{
				haveBuff = unit.HaveBuffByMixGroup(BuffContainerType.StageBuffContainer, haveBuffId);
			}
			
			if(!haveBuff)
			{
				return;
			}
		}

        _currentValue++;

		// Compares the running count to checkValue with the chosen operator; on success the
		// actions run and the count resets.
		checkBuff = ProjectA.Util.CheckOperater<int>(oper, checkValue, _currentValue);

		if (checkBuff)
		{
            ProcessFuncs();
		}
	}

    public void ProcessFuncs()
    {
        //종류가 여러가지이므로 조건문을 복수로 사용하여 검출하도록 합니다.
        if ((funcType & SoldierCounterFuncType.StageSwitch) != 0)
            ProcessStageSwitch();

        if ((funcType & SoldierCounterFuncType.ClearCount) != 0)
            ProcessClearCount();

        if ((funcType & SoldierCounterFuncType.Score) != 0)
            ProcessAddScore();

        //repeat이 -1일 때 무한 반복
        if (repeat == -1)
        {
            _currentValue = 0;
            return;
        }

        //반복횟수 차감
        repeat -= 1;
        _currentValue = 0;

        //반복 횟수가 0 이하면 더 이상 counter가 실행되지 않도록 함.
        if (repeat <= 0)
            _complete = true;
    }
    
    /// <summary>
    /// Decides if an action runs on the current repeat: -1 runs every time, a match with remaining
    /// repeats runs once, and 0 or 1 both mean the last round.
    /// </summary>
    public bool CheckRepeat(int checkRepeat)
    {
        bool checkResult = false;

        //체크 반복 값이 0이거나 1일 때 => 남은 반복 값이 1이거나 0일 경우.
        if (checkRepeat == 0 || checkRepeat == 1)
        {
            if (repeat == 1 || repeat == 0)
            {
                checkResult = true;
                return checkResult;
            }
        }

        //체크 반복 값과 남은 반복 값이 일치할 경우 혹은 체크 반복 값이 -1의 경우.
        if (checkRepeat == repeat)
        {
            checkResult = true;
            return checkResult;
        }
        else if (checkRepeat == -1)
        {
            checkResult = true;
            return checkResult;
        }

        return checkResult;
    }

    public void ProcessStageSwitch()
    {
        if (CheckRepeat(stageSwitchFunc.checkRepeat) == true)
        {
            Singleton<StageManager>.Instance.SetStageSwitch(stageSwitchFunc.stageSwitch, stageSwitchFunc.onOff);
        }
    }

    public void ProcessClearCount()
    {
       if(CheckRepeat(stageCountFunc.checkRepeat) == true)
       {
            Singleton<StageManager>.Instance.AddClearCount(stageCountFunc.addClearCount);
       }
    }

    public void ProcessAddScore()
    {
        if (CheckRepeat(stageScoreFunc.checkRepeat) == true)
        {
			// With no effect shown or a zero score, the score is added without the floating
			// number.
			if(enableShowScoreEffect && stageScoreFunc.addScore != 0)
			{
            	Singleton<StageManager>.Instance.AddScore(stageScoreFunc.addScore, true);
            	Singleton<UIManager>.Instance.CreatePoint(stageScoreFunc.addScore, gameObject);
			}
			else
			{
				Singleton<StageManager>.Instance.AddScore(stageScoreFunc.addScore, true);
			}
		}
    }
}
