/*
 * Fills one skill row of a hero detail popup from a unit's level data and one of its four buff
 * slots. SetSlotInfo calls GetSkillInfo, which reads the buff learned at the unit's current level.
 * Through getNextBuffData it also finds the first later level where that slot's buff ID changes. A
 * learned buff (non-zero ID) is colored active or inactive by isActiveBuff, which checks it
 * against the equipped heroes. An unlearned slot uses the empty color and shows the next buff's
 * icon, name and text instead. The static pair GetSkillInfo and getNextBuffData works without an
 * instance.
 */
using System;
using UnityEngine;


/// <summary>
/// Detail Info 팝업 창에서 스킬 정보를 보여주는 슬롯
/// 
/// </summary>
public class UI_HeroDetailInfoSkillSlot : MonoBehaviour
{
	[SerializeField]	private UISprite _spriteSkillIcon = null;		// 아이콘
	[SerializeField]	private UILabel _labelSkillLevel = null;		// 레벨 텍스트
	[SerializeField]	private UILabel _labelSkillTitle = null;		// 타이틀 텍스트
	[SerializeField]	private UILabel _labelSkillContent = null;		// 컨텐츠 텍스트
	
	/// <summary>
	/// Buff data shown by the last SetSlotInfo call: the learned buff when there is one, otherwise
	/// the next buff the slot gains.
	/// </summary>
	public BuffData currBuffData = null;
	/// <summary>
	/// Appended to the buff's lobbyicon to form the sprite name, so lobbyicon "abc" with the
	/// default size gives the sprite "abc_128".
	/// </summary>
	public int skillIconSize = 128;
	/// <summary>
	/// When true, every successful SetSlotInfo call ends by giving this object a widget collider
	/// fitted by NGUI to the filled content.
	/// </summary>
	public bool autoCollider = true;


	/// <summary>
	/// Returns false only for null unitData. buffNumber 0 to 3 picks buffData1 to buffData4, and
	/// slotNumber is passed on to the activation check. _spriteSkillIcon, _labelSkillContent and
	/// _labelSkillTitle must be assigned, while _labelSkillLevel may be left empty.
	/// </summary>
	public bool SetSlotInfo(DefUnitLevelData unitData, int buffNumber, int slotNumber )
	{
		if( unitData == null )
		{
			return false;
		}
		int current_buffID;
		int nextCharLevel;
		int nextBuffID;
		bool isLock;

        GetSkillInfo(unitData, buffNumber, out isLock, out current_buffID, out nextCharLevel, out nextBuffID);

		UnitSkillColor skillColor = UIConfig_CastleDefense.instance.skillEmpty;
		// isLock is true when the unit already has a buff in this slot, and only then does
		// activation choose between the active and inactive colors.
		if(isLock == true)
		{
			bool isActive	=	isActiveBuff(unitData, buffNumber, slotNumber);
			skillColor = ( isActive == true)?UIConfig_CastleDefense.instance.skillActive : UIConfig_CastleDefense.instance.skillDeactive ;
		}

		if(null != _labelSkillLevel)
		{
		    // The level text always comes from the current buff ID, even when the rest of the row
		    // describes the next buff.
		    _labelSkillLevel.text	=	getSkillLevel(current_buffID);
		    _labelSkillLevel.color	=	skillColor.colorLevel;
		}

		int buffID		=	(isLock == true)?current_buffID : nextBuffID ;
		currBuffData	=	Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(buffID);

		_spriteSkillIcon.gradientTop		=	skillColor.colorIconTop;
		_spriteSkillIcon.gradientBottom		=	skillColor.colorIconBottom;
		// The icon prefers the current buff and falls back to the next one; if both IDs are 0 the
		// sprite name stays empty.
		_spriteSkillIcon.spriteName			=	getSkillIconName(current_buffID, nextBuffID);

		// Both labels wrap their text in NGUI [rrggbb]...[-] color tags built from the description
		// color, so color (1, 0.5, 0) gives "[ff7f00]text[-]".
		string color_code						=	getColorCode(skillColor.colorDesc);
		_labelSkillContent.text		=	string.Format("[{0}]{1}[-]", color_code, getSkillContents( (isLock == true)?current_buffID : nextBuffID )  );
		_labelSkillTitle.text		=	string.Format("[{0}]{1}[-]", color_code,  getSkillName(isLock, current_buffID, nextCharLevel, nextBuffID)  );


		if( autoCollider == true)
		{
			NGUITools.AddWidgetCollider(gameObject, true);
		}

		return true;
	}

	
	/// <summary>
	/// UnityEngine.Color 값에서 16진수 칼라 값 가져오기
	/// </summary>
	/// <returns></returns>
	private string getColorCode(Color color)
	{
		string code	=	string.Empty;
		code	+=	getColorCode(color.r);
		code	+=	getColorCode(color.g);
		code	+=	getColorCode(color.b);

		return code;
	}


	/// <summary>
	/// Mathf.Lerp clamps its factor to 0..1, so a channel maps to 0..255, is truncated and is
	/// written as lowercase hex. For example, 0.5 gives 127.5, then 127, then "7f", and 0.02 gives
	/// 5, which is padded to "05".
	/// </summary>
	private string getColorCode(float color)
	{
		string code = Convert.ToString((int)(Mathf.Lerp(0, 255, color)), 16);
		if( code.Length < 2 )
		{
			code = string.Format("0{0}", code);
		}
		return code;
	}


	/// <summary>
	/// 스킬 아이콘 이름
	/// </summary>
	private string getSkillIconName(int buffID , int nextBuffID )
    {
		string iconName = string.Empty;
		DefUnitBuffData data = null;

		if(buffID != 0)
		{
			data	=	 Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(buffID);
		}
		else if (nextBuffID != 0 )
		{
			data	=	 Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(nextBuffID);
		}

		if(data != null)
		{
			iconName	=	 string.Format("{0}_{1}",data.lobbyicon, skillIconSize);
		}

		return iconName;
	}
	
	
	/// <summary>
	/// 스킬 액티브 여부
	/// </summary>
	/// <param name="buffNumber">Buff number.</param>
	private bool isActiveBuff(DefUnitLevelData unitData, int buffNumber, int slotNumber)
	{
		if(unitData == null)
		{
			return false;
		}
		cCastleDefenseUnit[] char_list					=	Singleton<NetDataManager>.Instance.CastleDefense.equippedHeroArray;

		int current_buffID								=	0;
		bool isActive									=	false;
		DefBuffFirstConditionType conditionType			=	DefBuffFirstConditionType.None;
		IBuffConditionValueData conditionValueData		=	null;
		
		// buffNumber 0 to 3 reads buffData1 to buffData4. Any other value, or a missing buff,
		// leaves the ID at 0, and the method then reports inactive.
		switch(buffNumber)
		{
			case 0:
				if(unitData.buffData1 != null)
				{
					current_buffID			=	unitData.buffData1.buffId;
					conditionValueData		=	unitData.buffData1.buffFirstConditionData.conditionValueData;
					conditionType			=	unitData.buffData1.buffFirstConditionData.conditionType;
				}
				break;
			case 1:
				if(unitData.buffData2 != null)
				{
					current_buffID			=	unitData.buffData2.buffId;
					conditionValueData		=	unitData.buffData2.buffFirstConditionData.conditionValueData;
					conditionType			=	unitData.buffData2.buffFirstConditionData.conditionType;
				}
				break;
			case 2:
				if(unitData.buffData3 != null)
				{
					current_buffID			=	unitData.buffData3.buffId;
					conditionValueData		=	unitData.buffData3.buffFirstConditionData.conditionValueData;
					conditionType			=	unitData.buffData3.buffFirstConditionData.conditionType;
				}
				break;
			case 3:
				if(unitData.buffData4 != null)
				{
					current_buffID			=	unitData.buffData4.buffId;
					conditionValueData		=	unitData.buffData4.buffFirstConditionData.conditionValueData;
					conditionType			=	unitData.buffData4.buffFirstConditionData.conditionType;
				}
				break;
		}
		if(current_buffID == 0)
		{
			return false;
		}

		// Slot 0 ignores the equipped heroes and counts as active only when the buff's first
		// condition type is None.
		if(slotNumber == 0)
		{
			return (conditionType == DefBuffFirstConditionType.None)? current_buffID != 0 : false;
		}
		// For other slots, the condition data checks the slot against the equipped hero array;
		// without condition data the buff stays inactive.
		if(conditionValueData != null)
		{
			isActive	=	conditionValueData.Check( slotNumber, char_list);
		}
		
		return isActive;
	}
	
	
	/// <summary>
	/// Gets the skill info.
	/// </summary>
	/// <param name="buffNumber">Buff number.</param>
	/// <param name="learnSkill">If set to <c>true</c> learn skill.</param>
	/// <param name="buffID">Buff I.</param>
	/// <param name="nextLevel">Next level.</param>
	/// <param name="nextBuffID">Next buff I.</param>
	public static void GetSkillInfo(DefUnitLevelData unitData, int buffNumber, out bool learnSkill, out int buffID, out int nextLevel, out int nextBuffID)
	{
	    // unitData must be non-null because its defUnitId and level are read directly. learnSkill
	    // just reports whether the current buff ID is non-zero, and getNextBuffData's return value
	    // is ignored.
	    int current_buffID	=	getBuffID(unitData, buffNumber);
        getNextBuffData(unitData.defUnitId, unitData.level, buffNumber , out nextLevel, out nextBuffID);
		
		bool isLock				=	false;
		if(current_buffID != 0 )
		{
			isLock				=	true;
		}
		buffID				=	current_buffID;
		learnSkill			=	isLock;
	}
	
	

    /// <summary>
    /// 스킬 레벨 정보
    /// </summary>
    /// <returns></returns>
	private string getSkillLevel(int buffID)
    {
      
        int buffLv = 0;
        DefUnitBuffData data = Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(buffID);
        if(data != null)
        {
            buffLv = data.level;
        }
        // Shows the buff data's level, or 0 when no data exists for the ID, formatted into text
        // entry 2321.
        return Singleton<GameDataManager>.Instance.textDataHandler.GetText(2321 , new object[1] { buffLv }  );
	}
	
	
	
	/// <summary>
	/// 스킬 이름
	/// </summary>
	private string getSkillName(bool learnSkill, int buffID, int nextLevel, int nextBuffID)
	{
		string skillName		=	string.Empty;
		string nextSlotName		=	string.Empty;
		
		// For a learned buff the data must exist, since its name is read without a null check. For
		// an unlearned slot, a missing next buff gives an empty name.
		if(buffID != 0)
		{
            DefUnitBuffData current_buff_data = Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(buffID);
            skillName = current_buff_data.name;
		}
		else
		{
            DefUnitBuffData next_buff_data = Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(nextBuffID);
            skillName			=	(next_buff_data != null) ? next_buff_data.name : string.Empty;
		}
		// nextLevel is above 0 only when a later level changes this slot's buff. In that case the
		// title becomes "[name / level text]"; otherwise it is just "[name]".
		if(nextLevel > 0)
		{
			int textTableIndex		=	(learnSkill == true)?10017 : 10016;	//10017:{0}레벨에서배움   10016:{0}레벨에배움  
            nextSlotName = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(textTableIndex), nextLevel);

		}
		string buffName			=	(nextSlotName == string.Empty) ? string.Format("[{0}]", skillName) : string.Format("[{0} / {1}]", skillName, nextSlotName);
		return buffName;
	}
	
	
	
	/// <summary>
	/// 스킬 내용
	/// </summary>
	private string getSkillContents(int buffDataID)
	{
		DefUnitBuffData buffData		=	Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(buffDataID);
		if(buffData == null) 
		{ 
			return string.Empty;
		}
		string buffContents				=	string.Empty;
		// RANDOMDAMAGEALL passes half of buffVal2 as the third value, so a buffVal2 of 150 yields
		// 75.
		if(buffData.buffType == BuffType.RANDOMDAMAGEALL )
        {
			buffContents					=	string.Format(buffData.explanation, buffData.buffVal1, buffData.buffVal2, buffData.buffVal2 * 0.5f); // 공격력 0 ~ 150 % (평균 75%)
		}
		else if(CastleDefenseManager.isBuffdataValueToFloat(buffData.buffType) == true)
		{	
			// Types flagged by isBuffdataValueToFloat store values scaled by 100, so 1250 becomes
			// 12.5, rounded to two decimals.
			float val1						=	(float)Math.Round(buffData.buffVal1 * 0.01,2);
			float val2						=	(float)Math.Round(buffData.buffVal2 * 0.01,2);
			float val3						=	(float)Math.Round(buffData.buffVal3 * 0.01,2);

			buffContents					=	string.Format(buffData.explanation, val1, val2, val3);
		}
		else
		{
            buffContents = string.Format(buffData.explanation, buffData.buffVal1, buffData.buffVal2, buffData.buffVal3);
        }
		return buffContents;
	}
	
	
	/// <summary>
	/// 버프 ID 가져오기 (Buff Number로)
	/// </summary>
	/// <returns>The buff I.</returns>
	static int getBuffID(DefUnitLevelData data, int buffNum)
    {
		// Null data or a buffNum outside 0..3 yields 0, which callers treat as no buff.
		if(data == null)
		{
			return 0;
		}
		int buffID	=	0;
		switch(buffNum)
		{
			case 0:
                if(data.buffData1 != null)
				{
				    buffID	=	data.buffData1.buffId;
                }
				break;
			case 1:
				if(data.buffData2 != null)
				{
				    buffID	=	data.buffData2.buffId;
                }
				break;
			case 2:
				if(data.buffData3 != null)
				{
				    buffID	=	data.buffData3.buffId;
                }
				break;
			case 3:
				if(data.buffData4 != null)
				{
				    buffID	=	data.buffData4.buffId;
                }
				break;
		}
		return buffID;
	}
	
	
	/// <summary>
	/// 다음 레벨의 버프 데이터를 가져옴
	/// </summary>
	/// <returns><c>true</c>, if next buff data was gotten, <c>false</c> otherwise.</returns>
	/// <param name="charID">Char I.</param>
	/// <param name="currentLevel">Current level.</param>
	/// <param name="buffNumber">Buff number.</param>
	/// <param name="outNextCharLevel">Out next char level.</param>
	/// <param name="outNextBuffID">Out next buff I.</param>
	public static bool getNextBuffData(int charID, int currentLevel, int buffNumber, out int outNextCharLevel, out int outNextBuffID )
	{
		// Both outputs stay 0 when no level data exists for charID at currentLevel.
		outNextCharLevel	=	0;
		outNextBuffID		=	0;
		
		DefUnitLevelData findData		=	Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(charID, currentLevel);
		if(findData == null)
		{
			return false;
		}
		
		// Walks up one level at a time until the slot's buff ID differs from the one at the
		// starting level. For example, with buff 101 at levels 5 to 7 and buff 102 at level 8,
		// starting at 5 yields level 8, ID 102 and true.
		outNextBuffID		=	getBuffID(findData, buffNumber);
		int newBuffID		=	0;
		while(findData != null)
		{
			newBuffID		=	getBuffID(findData, buffNumber);
			if(newBuffID == outNextBuffID)
			{
				currentLevel	+=	1;
				findData		=	Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(charID, currentLevel);
			}
			else
			{
				outNextBuffID		=	newBuffID;
				outNextCharLevel	=	currentLevel;
				return true;
			}
		}
		// Running out of level data returns false with outNextCharLevel 0, while outNextBuffID
		// still holds the starting level's buff ID.
		return false;
	}
	
	public float GetItemHeight()
	{
		// The height depends on the content label, so call this only after SetSlotInfo has filled
		// it.
		float height = this._labelSkillContent.height;
		return 35 + ProjectA.Util.Clamp(height, 35f);
	}
}
