/// <summary>
/// A condition checked by TriggerObj, AIBehaviour, AI_BehaviourGroup and TargetDecision.
/// </summary>
public abstract class TriggerCondition : MonoBehaviourExtend
{
	public abstract bool CheckCondition();
}
