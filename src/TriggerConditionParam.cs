/*
 * Defines serializable trigger conditions, each reporting its kind through GetType and copying
 * itself through Clone's copy constructor. CheckConditionParam takes a parameter describing the
 * current state and fails outright when its kind differs. The HP, mass and time conditions then
 * compare their configured value against the given one with ProjectA.Util.CheckOperater and their
 * own operator. The kill condition instead inspects the target carried by the given parameter.
 */
using System;
using UnityEngine;

// 조건~

[Serializable]
public abstract class TriggerConditionParamBase
{
	/// <summary>
	/// Hides object.GetType: called through this base it returns the condition kind, while called
	/// through object it returns the System.Type.
	/// </summary>
	public abstract ETriggerConditionType GetType();
	
	public abstract TriggerConditionParamBase Clone();
	public abstract bool CheckConditionParam(TriggerConditionParamBase param);

    public TriggerConditionParamBase() { }

	public TriggerConditionParamBase(TriggerConditionParamBase param)
	{
	}
}

[Serializable]
public class TCP_HP : TriggerConditionParamBase
{
	public float				hp;
    public EOperatorType        oper;
    public EValueType           valueType;

	public TCP_HP()
	{
		hp		        = 0f;
		oper	        = EOperatorType.GreaterEqual;
	}
	
	public TCP_HP(TCP_HP param) : base(param)
	{
		hp			= param.hp;
		oper		= param.oper;
	}
	
	public override ETriggerConditionType GetType()
	{
		return ETriggerConditionType.HP;
	}
	
	public override TriggerConditionParamBase Clone()
	{
		return new TCP_HP(this);
	}
	
	public override bool CheckConditionParam(TriggerConditionParamBase param)
	{
		if(param.GetType() != GetType())
			return false;
	
		TCP_HP tcp = (TCP_HP)param;
		// The configured hp is passed first and the given hp second, together with this object's
		// operator.
		return ProjectA.Util.CheckOperater<float>(oper, hp, tcp.hp);
	}
}

[Serializable]
public class TCP_Kill : TriggerConditionParamBase
{
	/// <summary>
	/// checkTarget is copied by the copy constructor, so a clone keeps the same target.
	/// </summary>
	public ObjBase		 		checkTarget;
	
	public TCP_Kill()
	{
	}
	
	public TCP_Kill(TCP_Kill param) : base(param)
	{
		checkTarget	= param.checkTarget;
	}
	
	public override ETriggerConditionType GetType()
	{
		return ETriggerConditionType.Kill;
	}
	
	public override TriggerConditionParamBase Clone()
	{
		return new TCP_Kill(this);
	}
	
	public override bool CheckConditionParam(TriggerConditionParamBase param)
	{
		if(param.GetType() != GetType())
			return false;
	
		TCP_Kill tcp = (TCP_Kill)param;
		
		// A target the stage manager no longer holds counts as killed, so the check returns true.
		if(Singleton<StageManager>.Instance.IsContainObj(tcp.checkTarget) == false)
			return true;
		
		// A held unit passes only once IsDead is true; any other held target never passes.
		if(ObjBase.IsUnit(tcp.checkTarget.GetType())) {
			UnitBase unit = (UnitBase)tcp.checkTarget;
			if(unit != null)
			{
				return unit.IsDead();
			}
		}
		
		return false;
	}
}

[Serializable]
public class TCP_Mass : TriggerConditionParamBase
{
	public float				mass;
	public EOperatorType		oper;
	
	public TCP_Mass()
	{
		// Mass defaults to 0.01 with GreaterEqual, while the HP and time conditions default to 0.
		mass		= 0.01f;
		oper		= EOperatorType.GreaterEqual;
	}
	
	public TCP_Mass(TCP_Mass param) : base(param)
	{
		mass			= param.mass;
		oper			= param.oper;
	}
	
	public override ETriggerConditionType GetType()
	{
		return ETriggerConditionType.Mass;
	}
	
	public override TriggerConditionParamBase Clone()
	{
		return new TCP_Mass(this);
	}

	public override bool CheckConditionParam(TriggerConditionParamBase param)
	{
		if(param.GetType() != GetType())
			return false;
		
		TCP_Mass tcp = (TCP_Mass)param;
		return ProjectA.Util.CheckOperater<float>(oper, mass, tcp.mass);
	}
}

[Serializable]
public class TCP_Time : TriggerConditionParamBase
{
	public float				time;
	public EOperatorType		oper;
	
	public TCP_Time()
	{
		time 			= 0f;
		oper			= EOperatorType.GreaterEqual;
	}
	
	public TCP_Time(TCP_Time param) : base(param)
	{
		time			= param.time;
		oper			= param.oper;
	}
	
	public override ETriggerConditionType GetType()
	{
		return ETriggerConditionType.Time;
	}
	
	public override TriggerConditionParamBase Clone()
	{
		return new TCP_Time(this);
	}

	public override bool CheckConditionParam(TriggerConditionParamBase param)
	{
		if(param.GetType() != GetType())
			return false;
	
		TCP_Time tcp = (TCP_Time)param;
		// Follows the same pattern as HP: the configured time is passed first and the given time
		// second.
		return ProjectA.Util.CheckOperater<float>(oper, time, tcp.time);
	}
}
