using System;
using UnityEngine;
using System.Collections.Generic;

#if UNUSED_DUPLICATE // built from Enumeration.cs
public enum UnitCardState
{
	Idle = 0,
	DragStart,
	Miss,
	DragOver,
	DragFinish,
	Hit,
	OverControl,
}
#endif

/// <summary>
/// Card widget for one unit. It holds either a live unit (unitInfo set), only table data (fake
/// card) or nothing (empty card), and drives its animator, glow and drag collider from that state.
/// </summary>
public class UI_UnitCard : MonoBehaviour 
{
	/// <summary>
	/// Only one card is selected at a time; SetSelect keeps these two statics in step, and the
	/// simple view resets both when destroyed.
	/// </summary>
	public static int				gSelectUnitID		= 0;
	public static UI_UnitCard		gSelectUnitCard		= null;

	public static string			CARD_FRAME_UNIT		= "DefBattle_HeroSlotFilledBtm_Img";
	public static string			CARD_FRAME_GATE		= "DefBattle_GateSlotFilledBtm_Img";

	// unity components.
	public UIWidget					widget				= null;
	public UIDragScrollViewDelegate	scrollDelegate		= null;
	public BoxCollider				boxCollider			= null;	// 드래그를 위한 충돌체.

	// unitcard texture.
	public UITexture				textureCharacter	= null;	// character texture.
	public UITexture				textureRace			= null;	// race frame.
	public UISprite					spriteGrade			= null;
	public UISprite					spriteWeeklyBuff	= null;
	public UISprite					spriteFrame			= null;	// unit type frame.

	// unitcard component.
	public UIUnitCardStatus			status				= null;
	public UIChangeColor			colorEdgetEffect	= null;	// 붉은색/초록색 글로우.

	// text.
	public UILabel					labelLevel			= null;
	public UILabel					labelCost			= null;
	public UILabel					labelLevelMax		= null;
	public UILabel					labelExpMax			= null;
	public UILabel					labelTip			= null;
	public UILabel					labelLevelText		= null;

	// slider.
	public UISlider					sliderExp			= null;

	// unitcard object.
	// Unit Panel.
	public GameObject				objContent			= null;
	public GameObject				objPortrait			= null;
	public GameObject				objSkill			= null;
	public GameObject				objLevel			= null;
	public GameObject				objCost				= null;
	public GameObject				objGrade			= null;
	public GameObject				objFrame			= null;

	// Status Panel.
	public GameObject				objStatus			= null;
	public GameObject				objGainStage		= null;

	// effect object.
	public GameObject				objFxEffects		= null;
	public GameObject				objEdgeEffect		= null;
	public GameObject				objLightEffect		= null;
	public GameObject				objNewImage			= null;

	// skill info.
	[Serializable] public class UnitSkillSlot
	{
		public GameObject			objSpriteBG			= null;
		public UISprite				spriteIcon			= null;

		public int					buffID				= 0;
		public bool					activeBuff			= false;
		
		/// <summary>
		/// A slot counts as applied only when it has a non-zero buff id and was marked active.
		/// </summary>
		public bool					IsApplyBuff			{ get { return (0 != buffID && activeBuff); } }

		public void SetActive( bool active )
		{
			if ( objSpriteBG.activeSelf == active ) { return; }
			objSpriteBG.SetActive( active );
		}

		public void SetIcon( int applyBuffID, bool active )
		{
			buffID = applyBuffID;
			activeBuff = active;
			spriteIcon.spriteName	= CastleDefenseUtil.GetSkillSpriteName( buffID, activeBuff );
		}

		public void Clear()
		{
			buffID = 0;
			activeBuff = false;
		}
	}
	public List<UnitSkillSlot>		objSkillList		= null;
	
	// listener
	public Action<UI_UnitCard>		OnSelectEventListener = null;

	// 유닛 데이터
	public cCastleDefenseUnit		unitInfo			= null;
	public DefUnitData				defUnitScript		= null;
	public DefUnitLevelData			defUnitLevelScript	= null;
	public UnitData					unitScript			= null;
	
	// animator
	public Animator					animtorCard			= null;
	[EnumFlag] public UnitCardFlag	cardFlag			= 0;
	
	public UnitFrameType			frameType			= UnitFrameType.Unit;

	public bool						selected
	{
		get
		{
			return objLightEffect.activeSelf;
		}
	}

	public int						index
	{
		get;
		set;
	}

	public bool						activeStatus		= false;
	
	private bool					_dragEnable			= false;
	private bool					_collderEnable		= false;
	private Color					_defaultLevelDescColor;
	private Color					_defaultLevelValueColor;

	#region Get&Set

	/// <summary>
	/// The collider stays enabled while either dragging or collision is wanted, so turning one flag
	/// off does not disable it if the other is still on.
	/// </summary>
	public bool						dragEnable
	{
		get { return _dragEnable; }
		set
		{
			if ( _dragEnable == value )
			{
				return;
			}

			_dragEnable		= value;
			
			boxCollider.enabled = ( _collderEnable || _dragEnable );		
		}
	}

	public bool						collderEnable
	{
		get { return _collderEnable; }
		set
		{
			if ( _collderEnable == value )
			{
				return;
			}
			
			_collderEnable		= value;
			
			boxCollider.enabled = ( _collderEnable || _dragEnable );		
		}
	}

	public float					alpha
	{
		set
		{
			if ( null != widget )
			{
				widget.alpha	= value;
			}
		}
	}


	/// <summary>
	/// Slot 0 means the unit is not placed in any slot.
	/// </summary>
	public bool						IsEquipCard
	{
		get
		{
			return ( null != unitInfo && 0 != unitInfo.slot );	// 0: 슬롯에 장착 X
		}
	}

	public bool						IsUnEquipCard
	{
		get
		{
			return ( null != unitInfo && 0 == unitInfo.slot );	// 0: 슬롯에 장착 X
		}
	}

	/// <summary>
	/// Empty means no unit data at all; fake means table data with no owned unit, such as a preview
	/// at level 1.
	/// </summary>
	public bool						IsEmptyCard
	{
		get
		{
			return ( null == unitInfo && null == defUnitScript );
		}
	}

	public bool						IsFakeCard
	{
		get
		{
			return ( null == unitInfo && null != defUnitScript );
		}
	}

	#endregion
	
	#region Operation

	private void Awake()
	{
		_defaultLevelDescColor	= labelLevelText.color;
		_defaultLevelValueColor = labelLevel.color;
	}

	/// <summary>
	/// Skips work when the same unit object is passed again and the cached level row still matches
	/// its level. A level-up on that same object falls through and reloads.
	/// </summary>
	public void	SetData( cCastleDefenseUnit packetInfo )
	{
		if ( null != packetInfo && unitInfo == packetInfo && defUnitLevelScript != null && defUnitLevelScript.level == unitInfo.level )
		{
			return;
		}

		if ( null == packetInfo )
		{
			ClearData();
			return;
		}

		unitInfo = packetInfo;

		defUnitScript		= Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData( unitInfo.unitNo );
		defUnitLevelScript  = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel( unitInfo.unitNo, unitInfo.level );
		// defUnitScript is dereferenced here without a check, so unitNo must resolve to a table
		// row.
		unitScript			= Singleton<GameDataManager>.Instance.unitDataHandler.GetData( defUnitScript.unitId );
		
		// Restores the highlight when a card is rebound to the unit whose id was selected last.
		SetSelect( ( defUnitScript.id == gSelectUnitID ) );
	}

	public void PlayAnimation( UnitCardState state ) 
	{
		animtorCard.SetInteger( "State", (int)state );

		// 사운드
		switch ( state )
		{
		case UnitCardState.DragStart:
			{
				PlaySound( SoundName.SE_UnitCard_DragStart );
				break;
			}
		case UnitCardState.DragOver:
			{
				PlaySound( SoundName.SE_UnitCard_DragOver );
			 	break;
			}
		case UnitCardState.DragFinish:
			{
				break;
			}
		}
	}

	/// <summary>
	/// Binds table data only, using the level 1 row. unitInfo is cleared, so Load must not show the
	/// level block for this card.
	/// </summary>
	public void	SetData( DefUnitData defUnitData )
	{
		if ( null == defUnitData )
		{
			ClearData();
			return;
		}

		unitInfo = null;
		
		defUnitScript		= defUnitData;
		defUnitLevelScript  = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel( defUnitData.id, 1 );
		unitScript			= Singleton<GameDataManager>.Instance.unitDataHandler.GetData( defUnitScript.unitId );

		SetSelect( ( defUnitScript.id == gSelectUnitID ) );
	}
	
	public void UpdateData()
	{
		defUnitScript		= Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData( unitInfo.unitNo );
		defUnitLevelScript  = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel( unitInfo.unitNo, unitInfo.level );
		unitScript			= Singleton<GameDataManager>.Instance.unitDataHandler.GetData( defUnitScript.unitId );
		
		Load();
	}

	/// <summary>
	/// Copies the flags first, because Load decides from cardFlag which sub-objects to show.
	/// </summary>
	public void SetData( UI_UnitCard unitCard )
	{
		cardFlag = unitCard.cardFlag;

		if ( null != unitCard.unitInfo )
		{
			SetData( unitCard.unitInfo );
		}
		else
		{
			SetData( unitCard.defUnitScript );
		}
		
		Load();
	}

	public void	ClearData()
	{
		unitInfo			= null;
		defUnitScript		= null;
		unitScript			= null;

		textureCharacter.mainTexture	= null;
		textureRace.mainTexture			= null;

		for ( int i = 0; i < objSkillList.Count; ++i )
		{
			objSkillList[i].Clear();
		}

		SetSelect( false );
	}
	
	/// <summary>
	/// Each block runs only when its UnitCardFlag bit is set, and SetActiveObject hides the object
	/// when the bit is clear. The Level block reads unitInfo, so its flag must only be set on cards
	/// that own a unit.
	/// </summary>
	public	void	Load()
	{
		// 이미지
		if ( SetActiveObject( objPortrait, UnitCardFlag.Portrait ) )
		{
			textureCharacter.mainTexture	= CastleDefenseUtil.LoadHeroPortrait( defUnitScript );
			textureRace.mainTexture			= CastleDefenseUtil.LoadRaceFrame( unitScript );
			textureCharacter.SetDirty();
		}

		// 스킬.
		if ( SetActiveObject( objSkill, UnitCardFlag.Skill ) )
		{
			// Equipped archers and gate units show every skill they have as active. Other equipped
			// units keep their current icons. Unequipped cards show all skills inactive.
			if ( IsEquipCard )
			{
				// 장착된 카드
				if ( defUnitScript.IsArcher() || defUnitScript.IsGateUnit() )
				{
					UpdateSkill_DataOnly();
				}
			}
			else
			{
				// 미장착 카드
				UpdateSkill( false, false, false, false );
			}
		}

		// 레벨.
		if ( SetActiveObject( objLevel, UnitCardFlag.Level ) )
		{
			labelLevel.text		= unitInfo.level.ToString();
			// Fill ratio is exp over the row's exp. For example, 30 / 120 gives 0.25. A zero exp
			// in the row would give infinity or NaN.
			sliderExp.value		= (float)unitInfo.exp / (float)defUnitLevelScript.exp;

			LevelupErrorType levelupError	= Singleton<CastleDefenseManager>.Instance.IsValidLevelUp_Error( unitInfo );
			bool isShowMaxExp				= LevelupErrorType.Success == levelupError;
			if ( labelExpMax.gameObject.activeSelf != isShowMaxExp )
			{
				labelExpMax.gameObject.SetActive( isShowMaxExp );
			}

			bool isLevelMax					= LevelupErrorType.MaxLevel == levelupError;
			// Colors change only when the max state flips, so the gold tint stays set while the
			// card remains at max level.
			if ( labelLevelMax.gameObject.activeSelf != isLevelMax )
			{
				// 최대 레벨은 금색으로 대체
				labelLevelMax.gameObject.SetActive( isLevelMax );

				if ( isLevelMax )
				{
					labelLevel.color = labelLevelMax.color;
					labelLevelText.color = labelLevelMax.color;
				}
				else
				{
					labelLevel.color = _defaultLevelValueColor;
					labelLevelText.color = _defaultLevelDescColor;
				}
			}
		}

		// 코스트.
		if ( SetActiveObject( objCost, UnitCardFlag.Cost ) )
		{
			labelCost.text			= defUnitScript.cost.ToString();
		}

		// 등급.
		if ( SetActiveObject( objGrade, UnitCardFlag.Grade ) )
		{
			if ( null != spriteGrade )
			{
				spriteGrade.spriteName	= defUnitScript.gradeIcon;
			}
		}
		
		// 프레임
		if ( SetActiveObject( objFrame, UnitCardFlag.Frame ) )
		{
			UnitFrameType frame = UnitFrameType.Unit;
			if ( null != defUnitScript && defUnitScript.IsGateUnit() )
			{
				frame = UnitFrameType.Gate;
			}

			// The sprite is reassigned only when the frame type changes. frameType starts as Unit,
			// so a fresh Unit card keeps the sprite set in the inspector.
			if ( frameType != frame )
			{
				frameType = frame;
				switch ( frameType )
				{
					case UnitFrameType.Gate:
						spriteFrame.spriteName = CARD_FRAME_GATE;
						break;
					default:
						spriteFrame.spriteName = CARD_FRAME_UNIT;
						break;
				}
			}
		}

		// Status Panel.
		if ( SetActiveObject( objGainStage, UnitCardFlag.GainStage ) )
		{
			// Only the first entry is used. A value of 0 or less shows no tip.
			int gainStageOderID = defUnitScript.gainStageOderIDArray.First();
			if ( gainStageOderID > 0 )
			{
				labelTip.text		= Singleton<GameDataManager>.Instance.textDataHandler.GetText( 319, gainStageOderID );
			}
			else
			{
				labelTip.text		= string.Empty;
			}
		}

		SetActiveStatus( activeStatus );

		// NewIcon.
		if ( null != objNewImage && ( !IsEmptyCard && !IsFakeCard ) )
		{
			bool isNewIcon = Singleton<CastleDefenseManager>.Instance.IsNewUnit( defUnitScript.id );
			if ( objNewImage.activeSelf != isNewIcon )
			{
				objNewImage.SetActive( isNewIcon );
			}
		}
		else if ( null != objNewImage && objNewImage.activeSelf )
		{
			objNewImage.SetActive( false );
		}

		UpdateWeeklyBuff();
	}

	/// <summary>
	/// Shows or hides activeObj to match the flag and returns the flag, so callers can skip filling
	/// hidden parts.
	/// </summary>
	private bool SetActiveObject( GameObject activeObj, UnitCardFlag hasFlag )
	{
		bool hasValue = DirtyFlagInt.Has( (int)cardFlag, (int)hasFlag );
		if ( activeObj.activeSelf != hasValue )
		{
			activeObj.SetActive( hasValue );
		}
		return hasValue;
	}
	
	/// <summary>
	/// Returns early when the state is unchanged; this also stops the recursion when it deselects
	/// the previous card.
	/// </summary>
	public void SetSelect( bool select )
	{
		if ( null == objLightEffect || objLightEffect.activeSelf == select )
		{
			return;
		}
		
		objEdgeEffect.SetActive( select );
		objLightEffect.SetActive( select );
		
		// 선택된 유닛카드를 저장해준다.
		if ( null != gSelectUnitCard && this != gSelectUnitCard )
		{
			gSelectUnitCard.SetSelect( false );
		}
		
		// Deselecting does not clear the statics, so gSelectUnitID still remembers the last
		// selection.
		if ( selected )
		{
			gSelectUnitCard = this;
			gSelectUnitID = defUnitScript.id;
		}
		
	}

	public void SetColor( bool redColor )
	{
		// The edge glow stays visible for a selected card even when it is not red.
		colorEdgetEffect.gameObject.SetActive( redColor || selected );
		colorEdgetEffect.SetColor( redColor );
	}
	#endregion
	
	#region Intenal
	
	private void UpdateTexture()
	{
		textureCharacter.mainTexture	= CastleDefenseUtil.LoadHeroPortrait( defUnitScript );
		textureRace.mainTexture			= CastleDefenseUtil.LoadRaceFrame( unitScript );
	}
	
	private void UpdateLevel()
	{
		if ( null == unitInfo ) { return; }

		labelLevel.text		= unitInfo.level.ToString();
		labelCost.text			= defUnitScript.cost.ToString();
	}

	/// <summary>
	/// Copies buff state by index and assumes card has at least as many slots. The icons are not
	/// refreshed here.
	/// </summary>
	public void UpdateSkill( UI_UnitCard card )
	{
		if ( null == card ) { return; }

		for ( int i = 0; i < objSkillList.Count; ++i )
		{
			objSkillList[i].buffID			= card.objSkillList[i].buffID;
			objSkillList[i].activeBuff		= card.objSkillList[i].activeBuff;
		}
	}

	public void UpdateWeeklyBuff()
	{
		bool applyWeeklyBuff = false;
		// Weekly buff badges apply only to hero units. Any other unit hides the badge.
		if ( null != unitScript && defUnitScript.IsHeroUnit() )
		{
			applyWeeklyBuff = Singleton<NetDataManager>.Instance.CastleDefense.IsApplyWeeklyRace( unitScript.race );

			DefWeeklyBuffData weeklyData = Singleton<NetDataManager>.Instance.CastleDefense.weeklyBuffData;
			spriteWeeklyBuff.spriteName		= ( null != weeklyData ? weeklyData.icon : string.Empty );
		}
		
		if ( spriteWeeklyBuff.gameObject.activeSelf != applyWeeklyBuff )
		{
			spriteWeeklyBuff.gameObject.SetActive( applyWeeklyBuff );
		}
	}

	/// <summary>
	/// The hero skill tutorial is due only for an owned hero outside tutorial mode, once Barrack is
	/// done and before HeroInfo is done. The lobby must be hidden and the heroes UI must exist.
	/// </summary>
	private bool checkHeroSkillTuto()
	{
		if ( null == unitInfo )
		{
			return false;
		}

		if ( Singleton<PlayDataManager>.Instance.IsTutorialMode )
		{
			return false;
		}

		if ( Singleton<TutorialManager>.Instance.IsTutorialComplete_CastleDefense( TutorialState_CastleDefense.HeroInfo ) )
		{
			return false;
		}

		if ( false == Singleton<TutorialManager>.Instance.IsTutorialComplete_CastleDefense( TutorialState_CastleDefense.Barrack ) )
		{
			return false;
		}

		// 영웅이 아니면 무시.
		if ( unitInfo.unitType != (int)DefUnitType.Hero )
		{
			return false;
		}

		UI_CastleDefenseLobby castleleLobbyUI = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseLobby>();
		if ( null == castleleLobbyUI )
		{
			return false;
		}

		if ( castleleLobbyUI.gameObject.activeSelf )
		{
			return false;
		}

		if ( null == Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseHeroes>() )
		{
			return false;
		}

		return true;
	}
	/// <summary>
	/// The four flags map to skill slots 0 to 3 in order. A slot is shown only when the level row
	/// marks that skill as existing.
	/// </summary>
	public void UpdateSkill( bool active1, bool active2, bool active3, bool active4 )
	{
		if ( checkHeroSkillTuto() )
		{
			if ( active1 || active2 || active3 || active4 )
			{
				Singleton<TutorialManager>.Instance.PlayTutorial( "Tutorial_CastleDefenseHero", false );
			}
		}


		UpdateSkillState( 0, defUnitLevelScript.finalBuffs.existBuff1, defUnitLevelScript.buffData1.buffId, active1 );
		UpdateSkillState( 1, defUnitLevelScript.finalBuffs.existBuff2, defUnitLevelScript.buffData2.buffId, active2 );
		UpdateSkillState( 2, defUnitLevelScript.finalBuffs.existBuff3, defUnitLevelScript.buffData3.buffId, active3 );
		UpdateSkillState( 3, defUnitLevelScript.finalBuffs.existBuff4, defUnitLevelScript.buffData4.buffId, active4 );

		// 스테이터스 정보창이 활성화되어 있다면 갱신해준다.
		if ( objStatus.activeSelf )
		{
			status.Init( defUnitLevelScript );
		}
	}

	public void UpdateSkill_DataOnly()
	{
		bool apply1 = ( 0 != defUnitLevelScript.buffData1.buffId );
		bool apply2 = ( 0 != defUnitLevelScript.buffData2.buffId );
		bool apply3 = ( 0 != defUnitLevelScript.buffData3.buffId );
		bool apply4 = ( 0 != defUnitLevelScript.buffData4.buffId );

		UpdateSkill( apply1, apply2, apply3, apply4 );
	}

	private void UpdateSkillState( int index, bool exist, int buffID, bool active )
	{
		UnitSkillSlot skillSlot = objSkillList.FindItem_Index( index );
		if ( null == skillSlot ) { return; }

		// 스킬 배경.
		skillSlot.SetActive( exist );

		// 스킬 아이콘.
		if ( exist )
		{
			skillSlot.SetIcon( buffID, active );
		}
	}
	
	public void PlaySound( SoundName soundType )
	{
		Singleton<SoundManager>.Instance.PlaySE( soundType, 1f );
	}

	/// <summary>
	/// Hides the content panel whenever the status panel is shown. Status is never shown for an
	/// empty card. Init runs again when the bound unit data changes.
	/// </summary>
	public void SetActiveStatus( bool value )
	{
		activeStatus = value;
		
		bool isActiveStatus		= ( activeStatus && !IsEmptyCard );
		if ( isActiveStatus == objStatus.activeSelf && defUnitScript == status._defUnitData )
		{
			return;
		}

		objStatus.SetActive( isActiveStatus );
		objContent.SetActive( !isActiveStatus );

		if ( isActiveStatus )
		{
			status.Init( defUnitLevelScript );
		}
	}

	#endregion
	
	#region Notify
	
	public void	OnNotify_StartDragScrollView()
	{
		if ( null == scrollDelegate )
		{
			return;
		}

		// UIEventTrigger 때문에 드래그 작동이 안되는 경우가 존재해서 직접 컨트롤.
		UIEventTrigger uiEventTrigger	= gameObject.GetComponent<UIEventTrigger>();
		if ( null != uiEventTrigger )
		{
			uiEventTrigger.enabled	= false;
		}

		scrollDelegate.enabled	= true;
		scrollDelegate.OnPress( true );
	}
	
	public void OnNotify_Click()
	{
		if ( false == IsEmptyCard )
		{
			SetSelect( !selected );
		}

		PlaySound( SoundName.SE_UnitCard_Select );
		
		if ( null != OnSelectEventListener )
		{
			OnSelectEventListener( this );
		}
	}

	public void OnNotify_DragOver()
	{
		if ( false == IsEquipCard )
			return;

		if ( false == Singleton<UnitCardDragManager>.Instance.IsDragging )
			return;

		PlayAnimation( UnitCardState.DragOver );
	}

	public void OnNotify_DragOut()
	{
		PlayAnimation( UnitCardState.Idle );
	}

	public void OnNotify_Press()
	{
		if ( false == dragEnable )
		{
			return;
		}

		// Only owned units can be dragged, and only when dragEnable is on.
		if ( IsFakeCard || IsEmptyCard )
		{
			return;
		}
		
		Singleton<UnitCardDragManager>.Instance.OnNotify_Press( this );
	}
	#endregion
}
