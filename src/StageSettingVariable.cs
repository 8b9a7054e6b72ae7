/*
 * Holds per-stage gameplay and presentation settings. These cover the power range and start value,
 * delays with random ranges, failure thresholds and wait times, the music name, chapter, material
 * suffix, light direction, shadow color and plane depth. The copy constructor copies every field,
 * with texture2d sharing the same texture reference, and Clone wraps it.
 */
using UnityEngine;

[System.Serializable]
public class StageSettingVariable
{
	const float PLAN_POS_Z = -0.001f;

	public float minPower; 	//마제 당기는 최저 Power
	public float maxPower; 	//마제 당기는 최대 Power
	public float startPower;	//마제가 출발될 Power
	public float powerRandom;
	
	public float delayTime;
	public float delayRandom;
	
	public float failVelThreshold;
	public float successDelayTime;
	public float failWaitTime;

	public string bgm;
	public int chapterID;
	public string stageMaterialSuffix;

	public Vector3 lightDirection;
	public Color shadowColor = new Color(0f,0f,0f,0.5f);
	/// <summary>
	/// Both constructors also set planPosZ, to the constant or to the copied value.
	/// </summary>
	public float planPosZ = PLAN_POS_Z;
	public Texture2D texture2d;

	/// <summary>
	/// successDelayTime, bgm, chapterID and stageMaterialSuffix stay at their type defaults of 0,
	/// null, 0 and null.
	/// </summary>
	public StageSettingVariable ()
	{
		this.minPower = 800.0f;
		this.maxPower = 1100.0f;
		this.startPower = 1000.0f;
		this.powerRandom = 0.0f;

		this.delayTime = 1.0f;
		this.delayRandom = 0.0f;

		this.lightDirection = Vector3.one;
		this.shadowColor = new Color(0f,0f,0f,0.5f);
		
		this.failVelThreshold = 0.1f;
		this.planPosZ = PLAN_POS_Z;
		this.texture2d = null;
		this.failWaitTime = 0.0f;
	}

	public  StageSettingVariable (StageSettingVariable stageSetting)
	{
		this.minPower = stageSetting.minPower;
		this.maxPower = stageSetting.maxPower;
		this.startPower = stageSetting.startPower;
		this.powerRandom = stageSetting.powerRandom;
		
		this.delayTime = stageSetting.delayTime;
		this.delayRandom = stageSetting.delayRandom;
		
		this.failVelThreshold = stageSetting.failVelThreshold;
		this.successDelayTime = stageSetting.successDelayTime;
		
		this.bgm = stageSetting.bgm;
		this.chapterID = stageSetting.chapterID;
		this.stageMaterialSuffix = stageSetting.stageMaterialSuffix;
	
		this.lightDirection = stageSetting.lightDirection;
		this.shadowColor = stageSetting.shadowColor;
		this.planPosZ = stageSetting.planPosZ;
		this.texture2d = stageSetting.texture2d;

		this.failWaitTime = stageSetting.failWaitTime;
	}
	public StageSettingVariable Clone()
	{
		return new StageSettingVariable(this);
	}
}
