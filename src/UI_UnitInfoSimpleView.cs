/*
 * Shows details for one unit in one of two modes: an owned unit, with level-up buttons and cost
 * limits, or a level-table row only, with an unlock tip and no level-up. Both Init paths bind
 * data, set colors and text, pick the list height through SetMinimum, rebuild the skill slots with
 * UpdateSkill, and then call UpdateForceLocation. That last call needs the slots already placed,
 * because it positions labelForce under the last one. Skill slots are pooled, not destroyed. When
 * the view is destroyed it clears the selection statics held by UI_UnitCard.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 카드를 클릭할때 나타나는 상세정보 (축약형)
/// </summary>
public class UI_UnitInfoSimpleView : UIBase 
{
	/// <summary>
	/// Awake hides this prefab, so every copy starts inactive and CreateSkillSlot turns it on.
	/// </summary>
	public	UI_HeroDetailInfoSkillSlot	prefabSkillSlot		= null;

	// cache components.
	public	UILabel			labelGrade			= null;
	public	UILabel			labelName			= null;
	public	UILabel			labelForce			= null;
	public	UILabel			labelTip			= null;

	// bg
	public	UISprite		spriteListBG		= null;

	public	Transform		transScrollBottom	= null;
	public	Transform		transScrollGuideBottom	= null;

	// level up.
	public GameObject		objLevelupRoot			= null;
	public UIButton			btnLevelupRuby			= null;
	public UIButton			btnLevelupStone			= null;
	public UILabelNumeric	labelNumeric_Ruby		= null;
	public UILabelNumeric	labelNumeric_Stone		= null;

	// scroll view.
	public UIScrollView		scrollView				= null;
	public BoxCollider		dragColldier			= null;

	// event.
	public Action			OnCloseEventListener	= null;

	public float			marginY					= 50.0f;
	public float			offsetY					= 50.0f;

	/// <summary>
	/// Only the owned-unit Init sets this, and the table-only Init clears it, so currrentCharID
	/// reads 0 in table-only mode.
	/// </summary>
	private cCastleDefenseUnit	_defUnitInfo		= null;
	public int				currrentCharID
	{
		get
		{
			if ( null == _defUnitInfo ) { return 0; }
			return _defUnitInfo.unitNo;
		}
	}

	private DefUnitData			_defUnitData		= null;
	private DefUnitLevelData	_defUnitLevelData	= null;

	// 최소가 기본.
	// 스크롤 최대 높이.
	public int				minimumHeight		= 204;
	/// <summary>
	/// SetMinimum shifts the clip region, collider, background and bottom markers by the gap
	/// between these two heights (306 - 204 = 102 with these values).
	/// </summary>
	public int				maximumHeight		= 306;
	
	/// <summary>
	/// This starts true, so the first SetMinimum(true) changes nothing and the scene layout is
	/// taken as the minimum layout.
	/// </summary>
	private	bool			minimum				= true;
	/// <summary>
	/// skillList holds the slots on show; poolList holds hidden slots waiting to be reused.
	/// </summary>
	private List<UI_HeroDetailInfoSkillSlot> skillList		= new List<UI_HeroDetailInfoSkillSlot>();
	private	Queue<UI_HeroDetailInfoSkillSlot> poolList		= new Queue<UI_HeroDetailInfoSkillSlot>();

	public	override	void	Awake()
	{
		base.Awake();

		prefabSkillSlot.gameObject.SetActive( false );
	}

	/// <summary>
	/// Passing the same unit object is skipped unless force is set, so a level change on that same
	/// object needs force to reload. unitInfo must not be null, because unitNo is read from it.
	/// </summary>
	public	void	Init( cCastleDefenseUnit unitInfo, bool force = false )
	{
		if ( _defUnitInfo == unitInfo && !force )
		{
			return;
		}

		_defUnitInfo			= unitInfo;
		_defUnitData			= Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData( unitInfo.unitNo );
		_defUnitLevelData		= Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel( unitInfo.unitNo, unitInfo.level );

		// 등급별 컬러.
		InitColor( _defUnitData.unitGrade );

		// 텍스트.
		InitText();
		
		// 레벨업
		DefUnitLevelUpData levelupData	= Singleton<GameDataManager>.Instance.DefUnitLevelUpDataHandler.FindDataByLevel( _defUnitInfo.levelMax );
		// When no row exists for levelMax, the earlier limits stay in place.
		if ( null != levelupData )
		{
			labelNumeric_Ruby.limitValue	= levelupData.ruby;
			labelNumeric_Stone.limitValue	= levelupData.stone;
		}
		labelNumeric_Ruby.value = Singleton<PlayDataManager>.Instance.UserData.ruby;
		labelNumeric_Stone.value = Singleton<PlayDataManager>.Instance.UserData.GetScenarioItemCount( ItemDataHandler.levelUpStoneGuid );

		// 유닛 정보.
		bool showLevelupButton			= Singleton<CastleDefenseManager>.Instance.IsValidLevelUp( _defUnitInfo );
		// The list uses the short layout only while the level-up buttons are shown, and otherwise
		// expands to maximumHeight.
		objLevelupRoot.SetActive( showLevelupButton );
		labelTip.gameObject.SetActive( false );
		
		// 스킬리스트
		SetMinimum( showLevelupButton );
		UpdateSkill( _defUnitInfo.slot );
		UpdateForceLocation();
	}

	public	void	Init( DefUnitLevelData unitLevelData )
	{
		// Only the level row is compared and there is no force flag, so passing the same row never
		// refreshes the view.
		if ( _defUnitLevelData == unitLevelData )
		{
			return;
		}

		_defUnitInfo			= null;
		_defUnitLevelData		= unitLevelData;
		_defUnitData			= Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData( unitLevelData.defUnitId );

		// 등급별 컬러.
		InitColor( _defUnitData.unitGrade );

		// 텍스트.
		InitText();

		// 유닛 정보.
		// 레벨업 정보.
		labelTip.gameObject.SetActive( true );
		objLevelupRoot.SetActive( false );
		
		// 영입언락.
		int gainStageOderID = _defUnitData.gainStageOderIDArray.First();
		// Only the first entry is read. A positive id picks an unlock text keyed by that id, and
		// anything else picks a fixed text.
		if ( gainStageOderID > 0 )
		{
			// token
			labelTip.text		= Singleton<GameDataManager>.Instance.textDataHandler.GetText( 10028, gainStageOderID );
		}
		else
		{
			// token
			labelTip.text		= Singleton<GameDataManager>.Instance.textDataHandler.GetText( 10029 );
		}
		
		// 스킬리스트
		SetMinimum( true );
		// Slot 0 is passed because there is no owned unit to be equipped.
		UpdateSkill( 0 );
		UpdateForceLocation();
	}
	
	private	void	InitColor( DefUnitGradeType gradeType )
	{
		Color unitColor		= UIConfig_CastleDefense.GetUnitGradeNameColor( gradeType );		
		labelGrade.color	= unitColor;
		labelName.color		= unitColor;
	}

	private	void	InitText()
	{
		if ( null == _defUnitData ) { return; }

		labelGrade.text		= string.Format( "<{0}>", _defUnitData.GradeName() );
		labelName.text		= _defUnitData.name;

		if ( _defUnitData.IsHeroUnit() )
		{
			labelForce.text		= string.Format( "[{0}: {1}]", CastleDefenseUtil.GetUnitRaceName( _defUnitData ), _defUnitData.explanation );
		}
		else if ( _defUnitData.IsArcher() )
		{
			labelForce.text		= string.Format( "[{0}]", _defUnitData.explanation );
		}
		else
		{
			labelForce.text		= string.Empty;
		}
	}
	
	public	void	SetMinimum( bool value )
	{
		// The early return means the offsets below are applied once per switch and never pile up.
		if ( value == minimum ) { return; }

		// on.
		// panel 클립영역은 사이즈가 큰 경우(스킬칸 2줄인경우) 터치 이벤트를 받지 못한다.

		// 영역사이즈 계산, 높이 - 유닛카드 높이 (기준이 40% 가량 낮음)
		minimum						= value;
		// With the default heights the delta is 102. Going to minimum moves the clip center up by
		// 51 and sets the height to 204, so the top edge stays at y + 153 and only the bottom
		// rises by 102. That is why the bottom markers move by the full delta.
		int deltaHeight				= maximumHeight - minimumHeight;
		Vector4 clipRegion			= scrollView.panel.baseClipRegion;
		
		if ( minimum )
		{
			// 최소값 설정
			clipRegion.y				+= ( deltaHeight * 0.5f );
			clipRegion.w				= minimumHeight;
			scrollView.panel.baseClipRegion	= clipRegion;
			
			// 콜라이더 - 마을 드래그 전용 콜라이더
			dragColldier.center			= dragColldier.center.AddY( deltaHeight * 0.5f );
			dragColldier.size			= dragColldier.size.SetY( minimumHeight );

			// bg
			spriteListBG.height			= minimumHeight;

			// bottom
			transScrollBottom.AddLocalY( deltaHeight );
			transScrollGuideBottom.AddLocalY( deltaHeight );
		}
		else
		{
			// 최대값 설정
			clipRegion.y				-= ( deltaHeight * 0.5f );
			clipRegion.w				= maximumHeight;
			scrollView.panel.baseClipRegion	= clipRegion;
			
			// 콜라이더
			dragColldier.center			= dragColldier.center.AddY( -deltaHeight * 0.5f );
			dragColldier.size			= dragColldier.size.SetY( maximumHeight );
			
			// bg
			spriteListBG.height			= maximumHeight;

			// bottom
			transScrollBottom.AddLocalY( -deltaHeight );
			transScrollGuideBottom.AddLocalY( -deltaHeight );
		}
	}
	
	public	void	UpdateSkill( int equipSlot )
	{
		RemoveAllSkillSlot();

		// 스킬 아이콘.
		float startPositionY		= marginY;
		{
			bool exist;
			int level;
			int buffID;
			int buffGroup;

			// The cap of 99 bounds the loop. It stops at the first index where both level and
			// buffGroup are 0.
			for ( int index = 0; index < 99; ++index )
			{
				UI_HeroDetailInfoSkillSlot.GetSkillInfo( _defUnitLevelData, index, out exist, out level, out buffID, out buffGroup );
				if ( 0 == level && 0 == buffGroup )
				{
					// break는 마지막 스킬까지 갔을 경우.
					break;
				}

				UI_HeroDetailInfoSkillSlot skillSlot	= CreateSkillSlot();
				skillSlot.SetSlotInfo( _defUnitLevelData, index, equipSlot );
				
				// Each slot sits below the one before it by that slot's own height. For example,
				// with marginY 50 and heights of 80, the slots land at 50, -30 and -110.
				skillSlot.transform.SetLocalY( startPositionY );
				startPositionY		-= skillSlot.GetItemHeight();

				skillList.Add( skillSlot );
			}
		}
	}

	public	void	UpdateForceLocation()
	{
		// 컨텐츠 갯수에 따른 점프가 패닉이라 캐싱하여 사용.
		float startPositionY		= marginY;
		// labelForce is placed offsetY above the bottom of the last slot, or at marginY when there
		// is none. For example, a last slot at -30 with height 80 and offsetY 50 gives -60.
		UI_HeroDetailInfoSkillSlot lastSkillSlot	= skillList.Last();
		if ( null != lastSkillSlot )
		{
			startPositionY		= ( lastSkillSlot.transform.localPosition.y - lastSkillSlot.GetItemHeight() + offsetY );
		}
		labelForce.transform.SetLocalY( startPositionY );

		// 뷰 영역 다시 잡기
		scrollView.InvalidateBounds();
		// The content has moved, so the bounds are recomputed before the scroll view pulls its
		// content back inside the clip region.
		scrollView.RestrictWithinBounds( false );
	}
	#region Level up.

	public void OnNotify_LevelUpRuby()
	{
		if ( false == IsValidLevelUp() )
		{
			return;
		}

		// 루비
		Singleton<CastleDefenseManager>.Instance.UnitLevelUp( _defUnitInfo, true );
	}

	public void OnNotify_LevelUpStone()
	{
		if ( false == IsValidLevelUp() )
		{
			return;
		}

		// 레벨업돌
		Singleton<CastleDefenseManager>.Instance.UnitLevelUp( _defUnitInfo, false );
	}

	public bool IsValidLevelUp()
	{
		// Only Success returns true. MaxLevel and the two shortage errors show a message, and any
		// other error returns false without one.
		LevelupErrorType levelUpError	= Singleton<CastleDefenseManager>.Instance.IsValidLevelUp_Error( _defUnitInfo );
		switch ( levelUpError )
		{
			case LevelupErrorType.Success:
			{
				return true;
			}
			case LevelupErrorType.MaxLevel:
			{
				// 최대 레벨.
				Singleton<UIManager>.Instance.AddInstantMessage( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 140 ), 0f );
				break;
			}
			case LevelupErrorType.NotEnoughExp:		/* no break */
			case LevelupErrorType.NotEnoughLevel:
			{
				// 레벨이 부족하므로 강화할 수 없습니다.
				Singleton<UIManager>.Instance.AddInstantMessage( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 139 ), 0f );
				break;
			}
		}


		return false;
	}

	#endregion

	public void OnNotify_Close()
	{
		// OnDestroy does the listener call and the selection reset for this close.
		Singleton<UIManager>.Instance.DestroyUI( "UnitInfoSimpleView" );
	}

	public UI_HeroDetailInfoSkillSlot CreateSkillSlot()
	{
		UI_HeroDetailInfoSkillSlot slot				= null;
		// Pooled slots are reused first. A new slot is parented under the scroll view, and its
		// scale is set to one.
		if ( poolList.Count > 0 )
		{
			slot									= poolList.Dequeue();
		}
		else
		{
			slot									= GameObject.Instantiate( prefabSkillSlot ) as UI_HeroDetailInfoSkillSlot;
			slot.transform.SetParent( scrollView.transform );
			slot.transform.localScale				= Vector3.one;
		}
		
		if ( false == slot.gameObject.activeSelf )
		{
			slot.gameObject.SetActive( true );
		}

		return slot;
	}
	
	public void RemoveAllSkillSlot()
	{
		// 스킬리스트
		for ( int i = 0; i < skillList.Count; ++i )
		{
			UI_HeroDetailInfoSkillSlot skillSlot		= skillList[i];
			if ( null == skillSlot ) { continue; }

			skillSlot.gameObject.SetActive( false );

			// Slots are hidden and queued for reuse, so repeated rebuilds do not create new
			// objects.
			poolList.Enqueue( skillSlot );
		}
		skillList.Clear();
	}
	protected 	override	void	OnDestroy()
	{
		base.OnDestroy();
		
		// The close listener runs only while the UIManager singleton still exists.
		if ( Singleton<UIManager>.IsExistInstance() && null != OnCloseEventListener )
		{
			OnCloseEventListener();
		}
		
		// After the card is deselected, the statics are reset, so a later SetData on a card no
		// longer restores the highlight from the remembered id.
		if ( null != UI_UnitCard.gSelectUnitCard )
		{
			UI_UnitCard.gSelectUnitCard.SetSelect( false );
		}
		
		UI_UnitCard.gSelectUnitCard = null;
		UI_UnitCard.gSelectUnitID = 0;
	}
}
