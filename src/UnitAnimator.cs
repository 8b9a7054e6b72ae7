/*
 * UnitAnimatorControllerChanger waits until the stage manager reports play. It then swaps each
 * listed animator to its replacement controller once and removes itself. UnitCardAnimator resets
 * the State integer to the none value when an animator state it is attached to exits.
 */
using UnityEngine;

[System.Serializable]
public class AnimatorControllerChange
{
    public Animator animator;
    public RuntimeAnimatorController changeAnimatorController;
}

public class UnitAnimatorControllerChanger : MonoBehaviour {

    public AnimatorControllerChange [] changeAnimators;

    private bool init;

    private void Update()
    {
        if(Singleton<StageManager>.Instance.IsPlaying() && !init)
        {
            foreach(var item in changeAnimators)
            {
                // Entries without an animator are skipped; a null replacement controller is still
                // assigned.
                if (item.animator != null)
                {
                    item.animator.runtimeAnimatorController = item.changeAnimatorController;
                }
            }

            init = true;
            GameObject.Destroy(this);
        }
    }
}

public class UnitCardAnimator : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger("State", (int)UnitCardState.STATE_NONE);
    }
}
