/*
 * A single check toggle for the unit filter: it keeps an active flag, tints its check sprite to
 * match, and labels itself with text looked up from its UnitFilter value. Clicks flip the flag
 * through SetActive, and UIUnitFilter reads active and flag from it.
 */
using UnityEngine;

/// =====================================================
///  @file UIUnitFilterButton.cs
///  @brief 캐릭터 필터 버튼
/// 
/// =====================================================


/// =====================================================
///  @class UIUnitFilterButton
///  @brief 캐릭터 필터 버튼
/// 
/// =====================================================

public class UIUnitFilterButton : MonoBehaviour
{

	/// =====================================================
	///  variable
	/// =====================================================

	public UISprite spriteBG;
	public UISprite spriteCheck;
	public UILabel labelText;

	public UnitFilter flag;
	public bool active = true;



	/// =====================================================
	///  Monobehaviour
	/// =====================================================
	
	void Start()
	{
		// The label text is resolved once at start, so a flag changed later does not relabel the
		// button.
		labelText.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(FindTextID());
		UpdateToggle();
	}


	/// =====================================================
	///  function
	/// =====================================================

	/// <summary>
	/// 버튼 상태 설정
	/// </summary>
	/// <param name="value">설정할 상태</param>
	public void SetActive(bool value)
	{
		// Setting the same value returns early and skips repainting.
		if (active == value) return;

		active = value;
		UpdateToggle();
	}

	private void UpdateToggle()
	{
		spriteCheck.color = active ? Color.white : Color.black;
	}


	/// =====================================================
	///  event
	/// =====================================================
	
	public void OnNotify_ChangeToggle()
	{
		SetActive(!active);
	}


	/// -------------------------------------------------
	/// UnitFilter의 열거값을 텍스트ID로 변환한다.
	/// -------------------------------------------------
	public int FindTextID()
	{
		switch (flag)
		{
		case UnitFilter.EmptyUnitShow    	: return 7030; // 빈 캐릭터 보여주기
		case UnitFilter.Militia	    		: return 7025; // 민병대
		case UnitFilter.Empire		    	: return 7026; // 제국군
		case UnitFilter.Goblin		    	: return 7027; // 고블린
		case UnitFilter.Elf         		: return 7028; // 엘프
		case UnitFilter.Lycanthrope 		: return 7029; // 수인
		case UnitFilter.AllRace     		: return 7024; // 전체
    	}

    	return 7024; // "전체"로 초기화
	}
}
