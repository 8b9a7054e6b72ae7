/*
 * AchievementSystem owns one AchievementStatusMult and returns that same instance to every caller,
 * so changes made through it are seen by all readers.
 */
using UnityEngine;

public class AchievementStatusMult
{
    public float Hp;
    public float Atk;
    public float Mp;

    public float calcHp = 1f;
    public float calcAtk = 1f;
    public float calcMp = 1f;

    /// <summary>
    /// Resets only Hp, Mp and Atk to zero; the calc fields keep their values.
    /// </summary>
    public void Clear()
    {
        Hp = 0f;
        Mp = 0f;
        Atk = 0f;
    }
}

public class AchievementSystem : MonoBehaviourExtend
{
	private AchievementStatusMult _achievementStatusMult = new AchievementStatusMult();

	public void Init()
    {
	}

	public AchievementStatusMult GetAchievementStatusMult()
    {
		return _achievementStatusMult;
    }

	private void OnDestroy()
	{
	}
}
