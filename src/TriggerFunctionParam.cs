/*
 * Defines serializable action parameters for triggers; each holds a list of TriggerTarget entries
 * and reports its kind through GetType. Clone builds a new instance through the chain of copy
 * constructors. The base constructor fills a fresh target list, copying each entry through
 * TriggerTarget's copy constructor, and each subclass then copies its own fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 조건 충족 시 액션 내용~

[Serializable]
public abstract class TriggerFunctionParamBase
{
	public List<TriggerTarget> targets;
	
	/// <summary>
	/// Like the condition base, this hides object.GetType and returns the function kind.
	/// </summary>
	public abstract ETriggerFunctionType GetType();
	
	public abstract TriggerFunctionParamBase Clone();

	public TriggerFunctionParamBase()
    {
        // The parameterless constructor starts with an empty, non-null target list.
        targets = new List<TriggerTarget>();
    }

	public TriggerFunctionParamBase(TriggerFunctionParamBase param)
    {
        // Each copy gets a fresh list, so changing the clone's targets leaves the source's list
        // untouched.
        targets = new List<TriggerTarget>();
        foreach (TriggerTarget target in param.targets)
        {
            targets.Add(new TriggerTarget(target));
        }
    }
}

[Serializable]
public class TFP_Destruction : TriggerFunctionParamBase
{
	/// <summary>
	/// Destruction and status-change parameters carry only the inherited target list.
	/// </summary>
	public TFP_Destruction()
	{
	}
	
	public TFP_Destruction(TFP_Destruction param) : base(param)
	{
	}
	
	public override ETriggerFunctionType GetType()
	{
		return ETriggerFunctionType.Destruction;
	}
	
	public override TriggerFunctionParamBase Clone()
	{
		return new TFP_Destruction(this);
	}
}

[Serializable]
public class TFP_Gravity : TriggerFunctionParamBase
{
	public bool				isApply;
	
	public TFP_Gravity()
	{
		isApply = false;
	}
	
	public TFP_Gravity(TFP_Gravity param) : base(param)
	{
		isApply = param.isApply;
	}
	
	public override ETriggerFunctionType GetType()
	{
		return ETriggerFunctionType.Gravity;
	}
	
	public override TriggerFunctionParamBase Clone()
	{
		return new TFP_Gravity(this);
	}
}

[Serializable]
public class TFP_Move : TriggerFunctionParamBase
{
	public Vector3			targetPos;
	
	public TFP_Move()
	{
	}
	
	/// <summary>
	/// targetPos is copied from the source.
	/// </summary>
	public TFP_Move(TFP_Move param) : base(param)
	{
		targetPos = param.targetPos;
	}
	
	public override ETriggerFunctionType GetType()
	{
		return ETriggerFunctionType.Move;
	}
	
	public override TriggerFunctionParamBase Clone()
	{
		return new TFP_Move(this);
	}
}

[Serializable]
public class TFP_Scenario : TriggerFunctionParamBase
{
    public ScenarioSetup scenarioSetup = new ScenarioSetup();

    public TFP_Scenario()
    {
        // A new scenario parameter starts with playScenario set to true.
        scenarioSetup.playScenario = true;
    }

    public TFP_Scenario(TFP_Scenario param)
        : base(param)
    {
        scenarioSetup = param.scenarioSetup;
    }

    public override ETriggerFunctionType GetType()
    {
        return ETriggerFunctionType.Scenario;
    }

    public override TriggerFunctionParamBase Clone()
    {
        return new TFP_Scenario(this);
    }
}

[Serializable]
public class TFP_StatusChange : TriggerFunctionParamBase
{
	public TFP_StatusChange()
	{
	}
	
	public TFP_StatusChange(TFP_StatusChange param) : base(param)
	{
	}
	
	public override ETriggerFunctionType GetType()
	{
		return ETriggerFunctionType.StatusChange;
	}
	
	public override TriggerFunctionParamBase Clone()
	{
		return new TFP_StatusChange(this);
	}
}

[Serializable]
public class TFP_EnableScript : TriggerFunctionParamBase
{
    public bool enable = false;
    public List<TriggerBehaviour> targetScripts = new List<TriggerBehaviour>();

    public TFP_EnableScript()
	{
        // Reassigns the same defaults the field initializers already set.
        enable = false;
        targetScripts = new List<TriggerBehaviour>();
	}
	
	public TFP_EnableScript(TFP_EnableScript param) : base(param)
	{
        enable = param.enable;
        // Builds a new list with the source's elements, so adding or removing scripts on the clone
        // does not change the source.
        targetScripts = new List<TriggerBehaviour>(param.targetScripts);
	}
	
	public override ETriggerFunctionType GetType()
	{
        return ETriggerFunctionType.EnableScript;
	}
	
	public override TriggerFunctionParamBase Clone()
	{
		return new TFP_EnableScript(this);
	}
}
