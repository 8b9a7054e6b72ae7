/*
 * Deactivates this object when it has a UILabel and the current stage's order id is not 1; with no
 * current stage data it stays visible.
 */
using UnityEngine;

public class TextChangeByStageOrder : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        StageData stageData = Singleton<StageManager>.Instance.currentStageData;
        if (stageData != null && stageData.orderId != 1)
        {
            UILabel label = GetComponent<UILabel>();
            if (label)
            {
                label.gameObject.SetActive(false);
            }
        }
	}
}
