/*
 * Drives one hero card slot in the castle defense deck UI. SetData stores a unit and its slot
 * styling, and UpdateData then either blanks the card through SetEmpty or fills in the portrait,
 * level, cost, exp bar and skill markers from game data. Slot-to-slot moves are handled by the
 * nested MoveHero classes. StartMove tweens a character sprite toward the other slot and parks
 * that sprite and its unit in the receiving slot's spriteCommingCharacter and commingUnit, and the
 * receiving slot's OnArrive later adopts them. MoveHero records arrival at each end and runs
 * OnComplete, which reports the change through NetDataManager's CastleDefense calls, once both
 * ends have arrived.
 */
using UnityEngine;

public class UICastleDefenseHeroSlot : MonoBehaviour {

	public UISprite spriteBg;

	public UISprite spriteCharacter;

	public UISprite spriteUpperSlot;
	public UISprite spriteUnderSlot;

	public UISprite spritePin;

	public UISprite spriteskill3Bg;
	public UISprite spriteskill4Bg;

	public UISprite spriteSkill1;
	public UISprite spriteSkill2;
	public UISprite spriteSkill3;
	public UISprite spriteSkill4;

	public UISprite spriteSelectable;

	public UIHeroExp heroExp;

	public UILabel labelLevel;
	public UILabel labelCost;

	public GameObject objectSpriteNew;

	/// <summary>
	/// Passed as the slot position to SwitchHeroWithEmptySlot when a swap moves a hero into an
	/// empty slot.
	/// </summary>
	[HideInInspector]
	public int slotIndex;

	[HideInInspector]
	public cCastleDefenseUnit unitInfo;

	/// <summary>
	/// Set by a MoveHero StartMove on the receiving slot. OnArrive replaces spriteCharacter with
	/// it, so the moving sprite object itself becomes this slot's portrait.
	/// </summary>
	[HideInInspector]
	public UISprite spriteCommingCharacter;
	[HideInInspector]
	public cCastleDefenseUnit commingUnit;

	/// <summary>
	/// Invoked by OnArrive after the incoming sprite is adopted and before the FX and the final
	/// UpdateData. SetEmpty clears it.
	/// </summary>
	public System.Action OnArriveDelegate;

	/// <summary>
	/// Supplies every sprite name used for the pin, the slot frames and the skill markers, plus the
	/// equip FX prefab name.
	/// </summary>
	public HeroSlotInfo heroSlotInfo {
		get;
		set;
	}

	/// <summary>
	/// heroSlotInfo and unitInfo must be assigned before UpdateData reads them. With a null unit,
	/// UpdateData routes to SetEmpty, which drops the delegate that was just stored.
	/// </summary>
	public void SetData(cCastleDefenseUnit unit, HeroSlotInfo slotInfo, System.Action delegateCharacterArrived)
	{
		heroSlotInfo = slotInfo;

		unitInfo = unit;
		OnArriveDelegate = delegateCharacterArrived;

		UpdateData();
	}

	/// <summary>
	/// Hides the level, cost, portrait and exp widgets, and switches the pin and frames to their
	/// empty art when slot styling is present.
	/// </summary>
	public void SetEmpty()
	{
		labelLevel.gameObject.SetActive(false);
		labelCost.gameObject.SetActive(false);

		spriteCharacter.gameObject.SetActive(false);

		heroExp.gameObject.SetActive(false);

        if (null != spriteSelectable) {
            spriteSelectable.gameObject.SetActive(false);
        }

		if (heroSlotInfo != null) {
			spritePin.spriteName = heroSlotInfo.spriteNameEmptyPin;
			spriteUpperSlot.spriteName = heroSlotInfo.spriteNameEmptySlotUpper;
			spriteUnderSlot.spriteName = heroSlotInfo.spriteNameEmptySlotUnder;
		}

		if (null != objectSpriteNew) {
			objectSpriteNew.SetActive(false);
		}

		// unitInfo can still be set when SetEmpty is called directly. In that case the markers
		// show the unit's skills as all inactive, or all empty if its level row is missing.
		if (unitInfo != null) {
			DefUnitLevelData unitLevelData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(unitInfo.unitNo, unitInfo.level);
			if (unitLevelData != null) {
				DefUnitData unitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(unitInfo.unitNo);
				if (unitData != null) {
					SetSkillActivate(unitData, unitLevelData, false, false, false, false);
				}
			}
			else {
				SetSkillDeactivate();
			}
		}
		else {
			// Without a unit, only the first skill marker is hidden, and the other markers keep
			// their previous sprites.
			spriteSkill1.gameObject.SetActive(false);
		}

		// Cleared so that a later OnArrive does not fire a stale callback.
		OnArriveDelegate = null;
	}

	/// <summary>
	/// Switches only the level label and the pin and frame art to the filled look. The portrait,
	/// cost and skills are left to UpdateData.
	/// </summary>
	public void SetEquip()
	{
		labelLevel.gameObject.SetActive(true);

		if (heroSlotInfo != null) {
			spritePin.spriteName = heroSlotInfo.spriteNameFilledPin;
			spriteUpperSlot.spriteName = heroSlotInfo.spriteNameHeroSlotUpper;
			spriteUnderSlot.spriteName = heroSlotInfo.spriteNameHeroSlotUnder;
		}
	}

	public void UpdateData()
	{
		if (unitInfo == null) {
			SetEmpty();
		}
		else {
			spriteSkill1.gameObject.SetActive(true);

			labelLevel.gameObject.SetActive(true);
			labelCost.gameObject.SetActive(true);

			spriteCharacter.gameObject.SetActive(true);

			heroExp.gameObject.SetActive(true);

            if (null != spriteSelectable) {
                spriteSelectable.gameObject.SetActive(false);
            }

			DefUnitData unitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(unitInfo.unitNo);
			DefUnitLevelData unitLevelData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(unitInfo.unitNo, unitInfo.level);

			spriteCharacter.atlas = Singleton<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasName.Heroes);
			spriteCharacter.spriteName = unitData.icon;

			labelLevel.text = unitInfo.level.ToString();

			labelCost.text = unitData.cost.ToString();

			// Fill is the current exp over the exp stored for this level. For example, 30 of 120
			// gives 0.25.
			heroExp.fillAmount = (float)unitInfo.exp / (float)unitLevelData.exp;
			heroExp.levelUp = Singleton<CastleDefenseManager>.Instance.IsValidLevelUp(unitInfo);

			if (null != objectSpriteNew) {
				bool isNew = Singleton<CastleDefenseManager>.Instance.IsNewUnit(unitInfo.unitNo);
				// SetActive is called only when the visible state actually differs.
				if (isNew != objectSpriteNew.activeSelf) {
					objectSpriteNew.SetActive(isNew);
				}

				// A new unit also flags its category with the manager, after mapping the unit type
				// to its server-side type.
				if (isNew) {
					eCastleDefenseUnitType serverUnitType = CastleDefenseManager.UnitTypeToServerUnitType(unitData.unitType);
					Singleton<CastleDefenseManager>.Instance.SetUnitCategory(serverUnitType, true, false);
				}
			}

			SetEquip();
			// Skill markers are refreshed here only for units whose slot is 0. Other units keep
			// whatever markers were last set.
			if (unitInfo.slot == 0) {
				if (unitData != null && unitLevelData != null) {
					SetSkillActivate(unitData, unitLevelData, false, false, false, false);
				}
			}
		}
	}

	/// <summary>
	/// Each marker shows the empty sprite when its buffId is 0, and otherwise green when its active
	/// flag is set or red when it is not. For example, buffData2.buffId 0 leaves spriteSkill2 empty
	/// whatever active2 is. Legend grade shows the fourth background and marker and hides the third
	/// background, and every other grade does the reverse.
	/// </summary>
	public void SetSkillActivate(DefUnitData defUnitData, DefUnitLevelData defUnitLevelData, bool active1, bool active2, bool active3, bool active4)
	{
        if (null != spriteskill3Bg) {
		    spriteskill3Bg.gameObject.SetActive(defUnitData.unitGrade != DefUnitGradeType.Legend);
        }

        if (null != spriteskill4Bg) {
		    spriteskill4Bg.gameObject.SetActive(defUnitData.unitGrade == DefUnitGradeType.Legend);
        }
		spriteSkill1.spriteName = defUnitLevelData.buffData1.buffId == 0 ? heroSlotInfo.spriteNameSkillEmpty : (active1 ? heroSlotInfo.spriteNameSKillGreen : heroSlotInfo.spriteNameSkillRed);
		spriteSkill2.spriteName = defUnitLevelData.buffData2.buffId == 0 ? heroSlotInfo.spriteNameSkillEmpty: (active2 ? heroSlotInfo.spriteNameSKillGreen : heroSlotInfo.spriteNameSkillRed);
		spriteSkill3.spriteName = defUnitLevelData.buffData3.buffId == 0 ? heroSlotInfo.spriteNameSkillEmpty : (active3 ? heroSlotInfo.spriteNameSKillGreen : heroSlotInfo.spriteNameSkillRed);

        if (null != spriteSkill4) {
		    spriteSkill4.gameObject.SetActive(defUnitData.unitGrade == DefUnitGradeType.Legend);
		    spriteSkill4.spriteName = defUnitLevelData.buffData4.buffId == 0 ? heroSlotInfo.spriteNameSkillEmpty : (active4 ? heroSlotInfo.spriteNameSKillGreen : heroSlotInfo.spriteNameSkillRed);
        }
	}

	/// <summary>
	/// Resets all markers to the empty sprite without changing which markers are visible.
	/// </summary>
	public void SetSkillDeactivate()
	{
		spriteSkill1.spriteName = heroSlotInfo.spriteNameSkillEmpty;
		spriteSkill2.spriteName = heroSlotInfo.spriteNameSkillEmpty;
		spriteSkill3.spriteName = heroSlotInfo.spriteNameSkillEmpty;

        if (null != spriteSkill4) {
		    spriteSkill4.spriteName = heroSlotInfo.spriteNameSkillEmpty;
        }
	}

	/// <summary>
	/// commingUnit is null when the other slot was empty. The slot then takes over that slot's
	/// sprite, and no equip FX is spawned.
	/// </summary>
	public void OnArrive()
	{
		spriteCharacter = spriteCommingCharacter;
		unitInfo = commingUnit;

		// StartMove raised the depth by 8, so after arrival the sprite sits 2 above its depth
		// before the move.
		spriteCharacter.depth -= 6;
		// Reparents the travelling sprite so it now belongs to this slot's hierarchy.
		spriteCharacter.transform.parent = transform;
		// Toggling the object off and on runs the sprite's disable and enable handling again under
		// its new parent.
		spriteCharacter.gameObject.SetActive(false);
		spriteCharacter.gameObject.SetActive(true);

		if (OnArriveDelegate != null) {
			OnArriveDelegate();
		}

		if (unitInfo != null) {
			// The FX path joins a fixed UI FX folder with heroSlotInfo.fxHeroCardEquip. The
			// instance is parented to this slot and placed at the background's position.
			string fxPath = string.Format("{0}/{1}", "11.FX/1.Prefabs/4.UI", heroSlotInfo.fxHeroCardEquip);
			GameObject fxPrefab = ProjectA.Util.ResourceLoad<GameObject>(Singleton<GameFramework>.Instance.GetResourceType(), fxPath);
			GameObject fxObject = Instantiate<GameObject>(fxPrefab);
			fxObject.transform.parent = transform;
			fxObject.transform.position = spriteBg.transform.position;
		}

		// The draw call may not exist yet. When it exists and carries SetSortingLayer, it is moved
		// to "UI_Window" with order 1.
		if (null != spriteCharacter.drawCall) {
			SetSortingLayer sortingLayer = spriteCharacter.drawCall.GetComponent<SetSortingLayer>();
			if (null != sortingLayer) {
				sortingLayer.sortingLayerName = "UI_Window";
				sortingLayer.sortingOrder = 1;
				sortingLayer.UpdateEditor();
			}
		}

		// Removing the DistanceScaler and resetting the scale to one stops any scaling picked up
		// during the move from persisting.
		DistanceScaler distanceScaler = spriteCharacter.GetComponent<DistanceScaler>();
		if (null != distanceScaler) {
			Destroy(distanceScaler);
		}

		spriteCharacter.transform.localScale = Vector3.one;

		UpdateData();
	}

	/// <summary>
	/// Base class for animated hero moves between two slots. Each arrival handler raises its own
	/// callback, sets its flag, and runs OnComplete followed by OnMoveComplete once both flags are
	/// true. This means whichever end arrives second triggers completion.
	/// </summary>
	public abstract class MoveHero
	{
		public UICastleDefenseHeroSlot heroSlotSrc;
		public UICastleDefenseHeroSlot heroSlotDest;

		public System.Action OnArrivedSrc;
		public System.Action OnArrivedDest;
		public System.Action OnMoveComplete;

		/// <summary>
		/// Subclasses that move only one sprite preset the other flag, so a single arrival
		/// completes the move.
		/// </summary>
		protected bool _arrivedSrc = false;
		protected bool _arrivedDest = false;

		public abstract void StartMove();

		protected virtual void OnComplete()
		{
			
		}

		public virtual void OnArriveSrc()
		{
			if (OnArrivedSrc != null) {
				OnArrivedSrc();
			}

			_arrivedSrc = true;

			if (_arrivedSrc && _arrivedDest) {
				OnComplete();
				if (OnMoveComplete != null) {
					OnMoveComplete();
				}
			}
		}

		public virtual void OnArriveDest()
		{
			if (OnArrivedDest != null) {
				OnArrivedDest();
			}

			_arrivedDest = true;

			if (_arrivedSrc && _arrivedDest) {
				OnComplete();
				if (OnMoveComplete != null) {
					OnMoveComplete();
				}
			}
		}
	}

	/// <summary>
	/// Swaps the heroes of two slots by tweening both sprites across at the same time.
	/// </summary>
	public class MoveHeroChangePos : MoveHero
	{

		public override void StartMove ()
		{
			// Both targets are captured before anything moves, so each sprite heads to the other
			// sprite's original position.
			Vector3 targetPosSrc = heroSlotDest.spriteCharacter.transform.position;
			Vector3 targetPosDest = heroSlotSrc.spriteCharacter.transform.position;
			
			LTweenMotionPlayer motionSrc = heroSlotSrc.spriteCharacter.GetComponent<LTweenMotionPlayer>();
			motionSrc.targetPos = targetPosSrc;
			motionSrc.OnDelegateArrive = OnArriveSrc;
			
			// Src's sprite and unit become Dest's incoming pair, and the mirror assignment is made
			// for Src below.
			heroSlotDest.spriteCommingCharacter = heroSlotSrc.spriteCharacter;
			heroSlotDest.commingUnit = heroSlotSrc.unitInfo;
			motionSrc.Play();
			
			LTweenMotionPlayer motionDest = heroSlotDest.spriteCharacter.GetComponent<LTweenMotionPlayer>();
			motionDest.targetPos = targetPosDest;
			motionDest.OnDelegateArrive = OnArriveDest;
			
			heroSlotSrc.spriteCommingCharacter = heroSlotDest.spriteCharacter;
			heroSlotSrc.commingUnit = heroSlotDest.unitInfo;
			motionDest.Play();

			// 이동하는 캐릭터 나중 것에 가리도록 드로잉을 뒤로 변경
			// change for character to be drawn still at first even if two characters are overlapped
			heroSlotSrc.spriteCharacter.depth += 8;
			heroSlotDest.spriteCharacter.depth += 8;
		}

		/// <summary>
		/// Src's sprite has reached Dest, so Dest adopts it. Its markers are then left empty until
		/// OnComplete repaints the slots.
		/// </summary>
		public override void OnArriveSrc ()
		{
			heroSlotDest.OnArrive();
			heroSlotDest.UpdateData();
			heroSlotDest.SetSkillDeactivate();

			base.OnArriveSrc ();
		}

		public override void OnArriveDest ()
		{
			heroSlotSrc.OnArrive();
			heroSlotSrc.UpdateData();
			heroSlotSrc.SetSkillDeactivate();

			base.OnArriveDest();
		}

		/// <summary>
		/// The comming fields still hold the pre-swap units here, because OnArrive does not clear
		/// them. A null heroSlotSrc.commingUnit means Dest started empty.
		/// </summary>
		protected override void OnComplete ()
		{
			if (heroSlotSrc.commingUnit == null) {
				Singleton<NetDataManager>.Instance.CastleDefense.SwitchHeroWithEmptySlot(heroSlotDest.commingUnit.unitNo, heroSlotSrc.slotIndex);
			}
			else {
				Singleton<NetDataManager>.Instance.CastleDefense.SwitchHeroSlots(heroSlotDest.commingUnit.unitNo, heroSlotSrc.commingUnit.unitNo);
			}

			heroSlotSrc.UpdateData();
			heroSlotDest.UpdateData();
		}
	}

	/// <summary>
	/// Plays the same two-way swap, but completion reports SwitchActiveHero and repaints both
	/// slots' skill markers as inactive before refreshing them.
	/// </summary>
	public class MoveHeroChangeWithCandidate : MoveHeroChangePos
	{
		protected override void OnComplete ()
		{
			Singleton<NetDataManager>.Instance.CastleDefense.SwitchActiveHero(heroSlotDest.commingUnit.unitNo, heroSlotSrc.commingUnit.unitNo);
			
			// After the swap, unitInfo on each slot already holds the unit it adopted.
			DefUnitData unitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(heroSlotDest.unitInfo.unitNo);
			DefUnitLevelData unitLevelData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(heroSlotDest.unitInfo.unitNo, heroSlotDest.unitInfo.level);
			if (unitData != null && unitLevelData != null) {
				heroSlotDest.SetSkillActivate(unitData, unitLevelData, false, false, false, false);
			}

			unitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(heroSlotSrc.unitInfo.unitNo);
			unitLevelData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(heroSlotSrc.unitInfo.unitNo, heroSlotSrc.unitInfo.level);
			if (unitData != null && unitLevelData != null) {
				heroSlotSrc.SetSkillActivate(unitData, unitLevelData, false, false, false, false);
			}
			
			heroSlotSrc.UpdateData();
			heroSlotDest.UpdateData();
		}
	}

	// 대기 영웅을 장착
	public class MoveHeroEquip : MoveHero
	{
		public override void StartMove ()
		{
			Vector3 targetPos = heroSlotDest.spriteCharacter.transform.position;

			LTweenMotionPlayer motion = heroSlotSrc.spriteCharacter.GetComponent<LTweenMotionPlayer>();
			motion.targetPos = targetPos;
			motion.OnDelegateArrive = OnArriveSrc;

			heroSlotDest.spriteCommingCharacter = heroSlotSrc.spriteCharacter;
			heroSlotDest.commingUnit = heroSlotSrc.unitInfo;

			motion.Play();

			// 이동하는 캐릭터 나중 것에 가리도록 드로잉을 뒤로 변경
			// change for character to be drawn still at first even if two characters are overlapped
			heroSlotSrc.spriteCharacter.depth += 8;

			// No sprite travels to Src, so the Dest flag is preset and Src's arrival alone
			// completes the move.
			_arrivedDest = true;
		}
		
		public override void OnArriveSrc ()
		{
			// EquipHero is called before Dest adopts the sprite. Dest's sprite is re-enabled and
			// its markers are set to inactive after adoption.
			Singleton<NetDataManager>.Instance.CastleDefense.EquipHero(heroSlotDest.commingUnit.unitNo);

			heroSlotDest.spriteCharacter.enabled = true;
			heroSlotDest.OnArrive();

			DefUnitData unitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(heroSlotDest.unitInfo.unitNo);
			DefUnitLevelData unitLevelData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(heroSlotDest.unitInfo.unitNo, heroSlotDest.unitInfo.level);
			if (unitData != null && unitLevelData != null) {
				heroSlotDest.SetSkillActivate(unitData, unitLevelData, false, false, false, false);
			}
			base.OnArriveSrc();
		}
	}

	// 현재 영웅 제거
	public class MoveHeroUnEquip : MoveHero
	{
		public override void StartMove ()
		{
		}

		public override void OnArriveSrc ()
		{
			base.OnArriveSrc ();
		}

		public override void OnArriveDest ()
		{
			base.OnArriveDest ();
		}
	}
}
