using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One action of a TriggerObj. By default UseTriggerFunction applies UseTriggerFunctionTarget to each
/// of the targets; subclasses override one or the other. randomSelectRate is the weight used when the
/// trigger picks one function at random.
/// </summary>
public abstract class TriggerFunction : MonoBehaviourExtend
{
	public int randomSelectRate;
	public List<TriggerTarget> targets = new List<TriggerTarget>();

	protected bool _isComplete;

	public virtual void UseTriggerFunction()
	{
		for (int i = 0; i < targets.Count; i++)
			UseTriggerFunctionTarget(targets[i]);

		_isComplete = true;
	}

	public virtual void UseTriggerFunctionTarget(TriggerTarget target)
	{
	}
}
