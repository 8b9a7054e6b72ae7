/*
 * Holds the widgets of one book reward group and shows exactly one of its three state objects
 * through SetState.
 */
using UnityEngine;

public class UIBookRewardGroupData : MonoBehaviour
{
    public enum State
    {
        None,
        RewardAvailable,
        Complete,
        /// <summary>
        /// NotAvailable has the same value as None, so SetState treats both alike and shows
        /// stateNotComplete.
        /// </summary>
        NotAvailable = None
    }

    public GameObject achieveGroup;

    public UILabel labelStarAchieveCount;

    public UITexture textureItem;

    public UITweener tweenGainable;

    public UIButton buttonItem;
    public BoxCollider buttonCollider;

    public GameObject stateRewardAvailable;
    public GameObject stateNotComplete;
    public GameObject stateComplete;

    [HideInInspector]
    public int dataId;

    /// <summary>
    /// Each handled value turns one state object on and the other two off. A value outside the
    /// three cases falls through the switch and leaves all three as they were.
    /// </summary>
    public void SetState(State state)
    {
        switch (state)
        {
            case State.None:
                {
                    stateNotComplete.SetActive(true);
                    stateRewardAvailable.SetActive(false);
                    stateComplete.SetActive(false);
                    break;
                }
            case State.RewardAvailable:
                {
                    stateNotComplete.SetActive(false);
                    stateRewardAvailable.SetActive(true);
                    stateComplete.SetActive(false);
                    break;
                }
            case State.Complete:
                {
                    stateNotComplete.SetActive(false);
                    stateRewardAvailable.SetActive(false);
                    stateComplete.SetActive(true);
                    break;                    
                }
        }
    }
}
