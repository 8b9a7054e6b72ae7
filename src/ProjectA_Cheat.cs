using UnityEngine;

/// <summary>
/// Added by the develop panel's TestClearGame: clears the running stage at once with the best score,
/// then removes itself so it can be added again.
/// </summary>
public class ProjectA_Cheat : MonoBehaviour
{
	void Start()
	{
		if (Singleton<StageManager>.IsExistInstance())
		{
			Singleton<StageManager>.Instance.PlayForceClear(ScoreType.Legend, true);
		}
		Destroy(this);
	}
}
