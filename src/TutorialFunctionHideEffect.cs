/*
 * Removes the effect under effectKey from the tutorial manager and destroys it; the object is
 * fetched before RemoveEffect so it can still be destroyed.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionHideEffect : TutorialFunction
{
    public int effectKey;

    protected override void OnUpdateFunction()
    {
        GameObject gameObject = Singleton<TutorialManager>.Instance.GetEffect(effectKey);

        Singleton<TutorialManager>.Instance.RemoveEffect(effectKey);

        GameObject.Destroy(gameObject);
    }

}
