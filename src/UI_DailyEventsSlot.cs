/*
 * Fills one day cell of the weekly attendance grid with the day number, reward name, count, icon
 * and an optional unit frame, plus a check mark and weekly reward markers. The ItemData overload
 * resolves the icon and frame and passes the text and mark state to the string overload. On a
 * newly received current day, the cell shows an effect instead of the check and, after a delay, an
 * instant message.
 */
using UnityEngine;

public class UI_DailyEventsSlot : MonoBehaviour 
{
	public enum WeeklyRewardMarkType
	{
		None,
		Type1,
		Type2	
	}

#region properties
	public UILabel _LabelDailyNumber				= null;
	public UILabel _LabelRewardName					= null;
	public UILabel _LabelRewardCount				= null;
	public UILabel _LabelX							= null;
	
	public UITexture _TextureIcon					= null;
	public UITexture _TextureDefFrame				= null;
	
	public GameObject _WeeklyRewardMard1			= null;
	public GameObject _WeeklyRewardMard2			= null;
	public GameObject _CheckRewardEffect			= null;
	public GameObject _CheckRewardIcon				= null;
	
	/// <summary>
	/// Both color arrays are indexed by WeeklyRewardMarkType (None 0, Type1 1, Type2 2), so each
	/// needs an entry for every mark type in use.
	/// </summary>
	public Color[] _LabelCountColor					= null;
	public Color[] _LabelItemNameColor				= null;
	public Color _ColorCurrentMark					= new Color();
	public Color _ColorPreMark						= new Color();
	

	private int _eventIdx							= 0;
	public float _DelayInstanceMessage				= 1.0f;
#endregion
	
	public void Initialize(int eventIdx, int day, ItemData itemData, int count,
		                   bool isCurrent, bool isMark, bool isNewRecieved,
		                   WeeklyRewardMarkType weeklyRewardMardType)
	{		
		if(itemData == null)
		{
			return;
		}
		
		Initialize(eventIdx, day, itemData.name, count, isCurrent, isMark, isNewRecieved, weeklyRewardMardType);
		
		_TextureIcon.mainTexture = UIManager.Instance.GetItemIconTexture(itemData, IconSize.S128x128);
		// The frame starts hidden and is shown only for a unit box whose first typeVal2 entry
		// resolves to unit data, even if the unit lookup after that fails.
		_TextureDefFrame.gameObject.SetActive(false);
		if(itemData.type == ItemType.DefItemBox)
		{
			int defUnitId = itemData.typeVal2Array.First();
			DefUnitData defUnitData = GameDataManager.Instance.DefUnitDataHandler.GetData(defUnitId);
			
			if(defUnitData != null)
			{
				UnitData unitData = GameDataManager.Instance.unitDataHandler.GetData(defUnitData.unitId);
				if(unitData != null)
				{
					_TextureDefFrame.mainTexture = CastleDefenseUtil.LoadRaceFrame(unitData);
				}
				_TextureDefFrame.gameObject.SetActive(true);
			}
		}
	}	
	
	
	public void Initialize(int eventIdx, int day, string itemName, int count, 
		                   bool isCurrent, bool isMark, bool isNewRecieved,
		                   WeeklyRewardMarkType weeklyRewardMardType)
	{
		_eventIdx = eventIdx;
		_LabelDailyNumber.text = day.ToString();
		_LabelRewardName.text = itemName;
		_LabelRewardName.color = _LabelItemNameColor[(int)weeklyRewardMardType];
		
		_LabelRewardCount.text = count.ToString();
		_LabelRewardCount.color = _LabelCountColor[(int)weeklyRewardMardType];
		_LabelX.color = _LabelRewardCount.color;
		
		_CheckRewardIcon.gameObject.SetActive(isMark);
		UISprite sprite = _CheckRewardIcon.GetComponent<UISprite>();
		if(sprite != null)
		{
			// The check on the current day uses _ColorCurrentMark, while earlier days use
			// _ColorPreMark.
			sprite.color = (isCurrent)?(_ColorCurrentMark):(_ColorPreMark);
		}
		// A freshly received current day swaps the check for the effect and queues
		// showRewardInstanceMessage by name after _DelayInstanceMessage seconds, 1 by default.
		if(isCurrent && isNewRecieved)
		{
			_CheckRewardEffect.gameObject.SetActive(true);
			_CheckRewardIcon.gameObject.SetActive(false);
			Invoke("showRewardInstanceMessage", _DelayInstanceMessage);
		}
		else
		{
			_CheckRewardEffect.gameObject.SetActive(false);
		}		
		
		// Type1 and Type2 each turn on their own marker; None hides both.
		_WeeklyRewardMard1.SetActive(weeklyRewardMardType == WeeklyRewardMarkType.Type1);
		_WeeklyRewardMard2.SetActive(weeklyRewardMardType == WeeklyRewardMarkType.Type2);
	}

	
	private void showRewardInstanceMessage()
	{
		string desc = GameDataManager.Instance.textDataHandler.GetText(17202);
		UIManager.Instance.AddInstantMessage(desc, 0.0f);	
	}

	public void OnClick()
	{
		
	}
	
}
