/// <summary>
/// A condition that is satisfied at once, on its first check.
/// </summary>
public class TutorialConditionStart : TutorialCondition
{
    public override bool UpdateCondition()
    {
        return true;
    }
}
