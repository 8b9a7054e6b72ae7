/*
 * Base class for tutorial actions: UpdateFunction runs the subclass's action, then executes
 * nextObject if one is set, which chains the steps.
 */
using UnityEngine;

public abstract class TutorialFunction : MonoBehaviour
{
    public TutorialObject nextObject;

    protected abstract void OnUpdateFunction();

    public void UpdateFunction()
    {
        this.OnUpdateFunction();
        if (null == this.nextObject)
        {
            return;
        }
        this.nextObject.Execute();
    }
}
