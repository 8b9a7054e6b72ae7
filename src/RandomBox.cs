/*
 * A DynamicUnit that initializes itself from Start, only once because of the _init guard, and
 * holds a random box type and id set by SetRandomBoxInfo and read back through GetRandomBoxInfo.
 */
using System;

/// <summary>
/// 랜덤 상자
/// </summary>
[System.Serializable]
public class RandomBox : DynamicUnit
{
	public int Probability;

	RandomBoxInfo _randomBoxInfo = new RandomBoxInfo();

	public override EUnitType GetUnitType()		{ return (EUnitType.RandomBox); }
	
	public override void UpdateObj(float deltaTime)
	{
		base.UpdateObj(deltaTime);
	}
	
	public override void Init()
	{
		if( _init )
			return;
		
		base.Init();
		
		_init = true;
	}
	
	public void Start()
	{
		Init();
	}

	public void SetRandomBoxInfo(RandomBoxType randomBoxType, int randomBoxTypeId)
	{
		_randomBoxInfo.randomBoxType = randomBoxType;
		_randomBoxInfo.randomBoxTypeId = randomBoxTypeId;
	}

	public RandomBoxInfo GetRandomBoxInfo()
	{
		return _randomBoxInfo;
	}
}
