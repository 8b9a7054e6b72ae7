/*
 * Runs skills from prefab templates: each play clones the template, starts it on the clone and
 * keeps the clone in a list. UpdateSkill advances every active clone and destroys the clones whose
 * skill has ended.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SkillPlayer
{
    public List<SkillPrefabData> _skillList = new List<SkillPrefabData>();

    private List<SkillPrefabData> _removeSkillList = new List<SkillPrefabData>();
    
    public void PlaySkill(SkillPrefabData skillPrefabData, DynamicUnit useUnit, Vector3 targetPos)
    {

		// A clone is used so the template asset itself is never started or destroyed.
		var newSkillPrefabData = GameObject.Instantiate(skillPrefabData) as SkillPrefabData;
		if(newSkillPrefabData != null)
		{
			newSkillPrefabData.skill.PlaySkill(useUnit, targetPos);
			_skillList.Add(newSkillPrefabData);
		}
    }
	
	public void UpdateSkill(float deltaTime)
	{
		_removeSkillList.Clear();
		// Ended skills are only collected here, because removing from _skillList while indexing it
		// would skip the next entry.
		for (var i = 0; i < _skillList.Count; i++)
		{
			var localSkill = _skillList[i];
			localSkill.skill.UpdateSkill(deltaTime);
			if (localSkill.skill.IsEnd() == false)
				continue;

			_removeSkillList.Add(localSkill);
		}

		for (var i = 0; i < _removeSkillList.Count; i++)
		{
			var curSkillPrefabData = _removeSkillList[i];
			_skillList.Remove( curSkillPrefabData );
			// Destroys the clone's whole GameObject after it leaves the list.
			ProjectA.Util.Destroy(curSkillPrefabData.gameObject);
		}
	}
}
