using UnityEngine;

/// <summary>
/// 스킬 개체 참조용
/// </summary>
public class SkillPrefabData : MonoBehaviourExtend
{
    public Skill skill;

    /// <summary>
    /// Resolves the skill's FX and sound ids when the prefab loads.
    /// </summary>
    public void Awake()
    {
        skill.Init();
    }

    public void OnDestroy()
    {
        skill.ClearTargetingFx();
    }
}
