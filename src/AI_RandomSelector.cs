/*
 * Picks one weighted group of child steps at random and runs that group's steps in order. Init
 * sums the weights and initialises every child. PlayAI resets all children and picks a group.
 * UpdateAI starts, updates and advances through the picked group until its last step completes.
 */
using UnityEngine;

[System.Serializable]
public class AI_Random {
	public int random;
	public AI_Base[] aiDatas;
}

public class AI_RandomSelector : AI_Base {
	public AI_Random[] AI_RandomArray;
	
	private int totalRandom = 0;
	private AI_Random selectAI = null;
	private int _currentIdx;
	
	public override void Init (DynamicUnit dynamicUnit)
	{
		base.Init (dynamicUnit);
		for(int i = 0; i < AI_RandomArray.Length; ++i)
		{
			totalRandom += AI_RandomArray[i].random;
			foreach(AI_Base aiData in AI_RandomArray[i].aiDatas)
			{
				if(aiData == null) continue;

				aiData.Init(dynamicUnit);
			}
		}
	}
	
	public AI_Random GetAIRandom()
	{
		// Weighted pick: with weights 3 and 1, num is 0 to 3. Values 0 to 2 select the first
		// group. A 3 fails that check, becomes 0 after subtracting 3, and selects the second
		// group.
		int num = Random.Range(0, totalRandom);
		for(int i = 0; i < AI_RandomArray.Length; ++i)
		{
			if(AI_RandomArray[i].random > num)
			{
				return AI_RandomArray[i];
			}
			num -= AI_RandomArray[i].random;
		}
		// Reached when no weight exceeds the remaining number, as when every weight is zero; the
		// caller then completes at once.
		return null;
	}
	
	public override void PlayAI()
	{
		for(int i = 0; i < AI_RandomArray.Length; ++i)
		{
			for(int j = 0; j < AI_RandomArray[i].aiDatas.Length; ++j)
			{
				if(AI_RandomArray[i].aiDatas[j] == null) continue;

				AI_RandomArray[i].aiDatas[j].ResetAI();
			}
		}
		selectAI = GetAIRandom();
		if(selectAI == null)
		{
			SetCompleteAI();
			return;
		}
		_currentIdx = 0;
		base.PlayAI();
	}
	
	public override void UpdateAI(float deltaTime)
	{
		if(!IsPlayAI())
		{
			return;
		}
		if(selectAI.aiDatas.Length <= _currentIdx)
		{
			SetCompleteAI();
			return;
		}
		// Moving on to the next step takes a separate update, so each step change costs one frame.
		// An empty step counts as complete.
		if(selectAI.aiDatas[_currentIdx] == null || selectAI.aiDatas[_currentIdx].IsCompleteAI())
		{
			if(selectAI.aiDatas.Length <= _currentIdx + 1)
			{
				SetCompleteAI();
				return;
			}
			else
			{
				_currentIdx += 1;
			}
		}
		else
		{
			// A child is started in one update and first updated in the next. A paused child
			// receives no update, so its time does not advance.
			if(!selectAI.aiDatas[_currentIdx].IsPlayAI())
			{
				selectAI.aiDatas[_currentIdx].PlayAI();
			}
			else
			{
				if(selectAI.aiDatas[_currentIdx].IsPauseAI())
				{
					return;
				}
				
				selectAI.aiDatas[_currentIdx].UpdateAI(deltaTime);
			}
		}
	}
}
