using System;
using System.Globalization;




/// <summary>
/// 버프 데이타를 관리하는 카테고리
/// </summary>
public class BuffData : BaseData
{
	public BuffType buffType;				// 버프타입 지정
	
	public BuffTargetType target;			// 버프를 받는 타겟이 누군지
	
	public float time;
	public float interval;
	
	public BuffMixType mix;					// 버프가 Mix가 가능한지 불가능한지 지정 가능
	/// <summary>
	/// Buffs that share a mixGroup value are treated as one interchangeable family.
	/// </summary>
	public int mixGroup;					// 서로 바뀌어지는 타입인지.(Buff.xml을 참조해서 해당 Type에서 가져와야함)
	
	public FxInfo onFxInfo;
	public FxInfo keepFxIfno;				
	public FxInfo InGameFxInfo;				// 게임 진행 도중 붙어지는 Fx 정보
	public ShaderInfo shaderInfo;
	
	public int buffVal1;					// 버프 효과의 수치 값1 ( 효과에 따라 의미가 다를 수 있음)	
	public int buffVal2;					// 버프 효과의 수치 값2
	public int buffVal3;					// 버프 효과의 수치 값3

	public string sound;					// On 될때 사운드를 출력해 달라는 요청에 대해 사운드 Table 링크
	public string explanation;				// 설명란
	public string icon;						// 번러스 버프에서 햄버거 메뉴 누르면 뭐가 있는지 (아이콘)

	public string onAction;					// On 될때 다른 버프 동작을 시키고 싶을때 (야매)
	public string offAction;				// Off 될때 다른 버프 동작을 하고 싶을때 (야매)

	public EDeadStateType deadStateType;	//죽었을때 행동처리. 출혈을 여러개 적용하다가 웨이브가 끝나고 다시 처리할때, 이전그대로 유지할것인지 취소할것인지 설정.
	
	public BuffContainerType buffConationerType;	// 버프를 관리하는 저장소
	
	public virtual int GetId() { return id; }
	public virtual string GetName() { return string.Empty; }

	/// <summary>
	/// Copies fields one by one. FxInfo and ShaderInfo are assigned by reference, so the copy
	/// shares those objects with the source.
	/// </summary>
	public BuffData Clone()
	{
		BuffData cloneData = new BuffData()
		{
		    buffType = this.buffType,

		    target = this.target,
    		
		    time = this.time,
		    interval = this.interval,
    		
		    mix = this.mix,
		    mixGroup = this.mixGroup,
    		
		    onFxInfo = this.onFxInfo,
		    keepFxIfno = this.keepFxIfno,
		    InGameFxInfo = this.InGameFxInfo,
		    shaderInfo = this.shaderInfo,

		    buffVal1 = this.buffVal1,
		    buffVal2 = this.buffVal2,
		    buffVal3 = this.buffVal3,

		    sound = this.sound,
		    explanation = this.explanation,
		    icon = this.icon,

		    onAction = this.onAction,
		    offAction = this.offAction,

		    deadStateType = this.deadStateType,
    		
		    buffConationerType = this.buffConationerType
        };
		
		return cloneData;
	}
	
	/// <summary>
	/// Headers must already be lowercase, because the cases compare exactly. Unknown headers are
	/// ignored. A bad number or an unknown enum name throws and stops the row.
	/// </summary>
	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		for (int i = 0; i < headers.Length; i++)
		{
			switch (headers[i])
			{
				case "icon":			icon = inputData[i];																		break;
				case "bufftype":		buffType = (BuffType) Enum.Parse(typeof(BuffType), inputData[i]);							break;
				case "target":			target = (BuffTargetType) Enum.Parse(typeof(BuffTargetType), inputData[i]);					break;
				case "time":			time = float.Parse(inputData[i], CultureInfo.InvariantCulture);															break;
				case "interval":		interval = float.Parse(inputData[i], CultureInfo.InvariantCulture);	
				break;
				case "mix":				mix = (BuffMixType) Enum.Parse(typeof(BuffMixType), inputData[i]);							break;
				case "mixgroup":		mixGroup = int.Parse(inputData[i]);															break;
				case "onfx":			onFxInfo = new FxInfo(inputData[i]);														break;
				case "keepfx":			keepFxIfno = new FxInfo(inputData[i]);														break;
				case "ingamefx":		InGameFxInfo = new FxInfo(inputData[i]);													break;
				case "shader":			shaderInfo = new ShaderInfo(inputData[i]);													break;
				case "onaction":		onAction = inputData[i];																	break;
				case "offaction":		offAction = inputData[i];																	break;
				case "deadstatetype":	deadStateType = (EDeadStateType) Enum.Parse(typeof(EDeadStateType), inputData[i]);			break;
				
				
				// 구간 파라미터 사용 가능.....
				case "buff_val1":		buffVal1 = int.Parse(inputData[i]);															break;
				case "buff_val2":		buffVal2 = int.Parse(inputData[i]);															break;
				case "buff_val3":		buffVal3 = int.Parse(inputData[i]);															break;
				// The CSV holds a text id, not the text. The text table must be loaded before this
				// table, or the lookup cannot resolve.
				case "explanationid":	explanation = Singleton<GameDataManager>.Instance.textDataHandler.GetText(int.Parse(inputData[i]));	break;
			}
		}
		return true;
	}

	public override bool IsMyData(string name)
	{
		return GetName().Equals(name);
	}

//#################################################################
// 버프 이펙트에 사용할 변수는 여기에 추가 해주시기 바랍니다.
#region HP에 비례한 percent 데미지
	public int GetBuffUserVal(DynamicUnit dynamicUnit)
	{
		int userValue = 0;
		if (dynamicUnit == null)
			return userValue;

		switch (buffType)
		{
			case BuffType.CHANGE_HP:
			{
				if (dynamicUnit.unitStatusProperty != null)
				{
					Parts mainParts = dynamicUnit.unitStatusProperty.GetParts((int)Parts.Type.BODY);
					if (mainParts != null)
					{
						userValue = dynamicUnit.GetFinalStatusExceptBuffOccurResult(StatusType.Atk, mainParts.GetOrignStatus());
					}
				}
			}
			break;
		}
		return userValue;
	}
#endregion
}
