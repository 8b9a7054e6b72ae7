/*
 * Fills a detail panel for one castle defense unit, which may be a hero, an archer or a gate.
 * Initialize finds the unit's definition from its level data, clears the previous card and skill
 * slots, and looks up the player's owned record in NetDataManager. It then branches on the unit
 * type to fill labels, stats and skill slots and to create a card under _heroCardPosition. Finally
 * updateButton picks between the normal and the level-up button group and shows Use or Move.
 * Close, Move and Use each destroy the "HeroDetailInfo" UI and then report a CloseType to the
 * stored listener. Drag ends and level-up clicks are passed on with the owned unit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class UI_HeroDetailInfo : UIBase
{
    /// <summary>
    /// Tells the close listener which button closed the panel.
    /// </summary>
    public enum CloseType
    {
        Use = 0,
        Move = 1,
        Close = 2,
    }
    
    [SerializeField]
    private UILabel _LabelRaceName;

    [SerializeField]
    private UILabel _LabelCharName;

    [SerializeField]
    private UILabel _LabelGradeName;

    [SerializeField]
    private UILabel _LabelRaceSkillTitle;

    [SerializeField]
    private UILabel _LabelRaceSkill;

    [SerializeField]
    private UILabel _LabelHeroSkillTitle;

    [SerializeField]
    private UILabel _LabelLevel;

    [SerializeField]
    private UILabel _LabelCost;

    [SerializeField]
    private UILabel _LabelGateHP;
    [SerializeField]
    private UILabel _LabelGateATK;

    [SerializeField]
    private UILabel _LabelHeroSkillEmpty;

    /// <summary>
    /// updateButton sets limitValue to the stone cost and value to the player's current stone
    /// count. The ruby label below is filled the same way with rubies.
    /// </summary>
    [SerializeField]
    private UILabelNumeric _LabelLeveUpStone = null;

    [SerializeField]
    private UILabelNumeric _LabelLeveUpRuby = null;


    [SerializeField]
    private UIHeroExp _heroExp = null;
    
    [SerializeField]
    private GameObject _CostRoot;

    [SerializeField]
    private GameObject _OriginSkillSlot;
    
    [SerializeField]
    private GameObject _NormalButtonGroup;

    [SerializeField]
    private GameObject _LevelUpButtonGroup;

    [SerializeField]
    private UIButton _NormalUseButton;

    [SerializeField]
    private UIButton _NormalMoveButton;

    [SerializeField]
    private UIButton _LevelUpUseButton;

    [SerializeField]
    private UIButton _LevelUpMoveButton;

    [SerializeField]
    private Transform _heroCardPosition;

    /// <summary>
    /// Starting vertical gap between cloned skill slots. UpdateSlotPosition later re-stacks them
    /// from their collider sizes.
    /// </summary>
    [SerializeField]
    private float _slotHeight;

    /// <summary>
    /// Kept so that updateInfo can rebuild the panel and still report to the same listener.
    /// </summary>
    System.Action<CloseType> _OnCloseListener = null;

    [SerializeField]
    private GameObject _groupHeroRaceSkill = null;

    [SerializeField]
    private GameObject _groupGateRaceSkill = null;

    [SerializeField]
    private GameObject _GroupATK = null;

    [SerializeField]
    private GameObject _GroupHP = null;

    [SerializeField]
    private GameObject _GroupSoldier= null;

    [SerializeField]
    private UILabel _LabelATK = null;

    [SerializeField]
    private UILabel _LabelHP = null;

    [SerializeField]
    private UILabel _LabelSoldier = null;

    [SerializeField]
    private GameObject _MaxExpFx;
    
    [SerializeField]
    private UIProgressBar _ExpBar;
    
    
    
    /// <summary>
    /// The three card scales are applied to the _heroCardPosition parent, not to the card itself.
    /// clearup resets that parent to scale one before each rebuild.
    /// </summary>
    [SerializeField]
    private float _heroCardScale = 1f;

    [SerializeField]
    private float _gateCardScale = 0.8f;

    [SerializeField]
    private float _archerCardScale = 0.8f;

    /// <summary>
    /// The player's owned record whose unitNo equals _defUnitData.id, set by setCastleDefenseUnit.
    /// Level-up checks, drag events and the level-up buttons use it.
    /// </summary>
    private cCastleDefenseUnit _unit;
    private DefUnitData _defUnitData ;
    private DefUnitLevelData _defUnitLevelData;
    private GameObject _unitCard = null;

    public TouchGesture touchGesture;
    public Action<TouchDragDir,int> OnDragHeroListener;


    /// <summary>
    /// Live clones of _OriginSkillSlot. clearup destroys them all before each rebuild.
    /// </summary>
    List<GameObject> _skillList = new List<GameObject>();

    private void Awake()
    {
        // Subscribed only here, so the handler is added once for the lifetime of the object.
        touchGesture.event_DragEnd += OnDragEnd;
        // Hides the template slot so that only its clones are visible.
        _OriginSkillSlot.gameObject.SetActive( false );
    }

    /// <summary>
    /// Returns false and leaves the panel as it was if unitData is null or no definition exists for
    /// its defUnitId; otherwise it always returns true. The owned record must be found before the
    /// type branch, because setExpGauge reads _unit when it checks whether a level-up is possible.
    /// A unit type outside Hero, Archer and Gate skips the branch, yet updateButton still runs.
    /// </summary>
    public bool Initialize(DefUnitLevelData unitData, int slotNum, System.Action<CloseType> onCloseListener)
    {
        if(unitData == null)
            return false;

        _defUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(unitData.defUnitId);
        if(_defUnitData == null)
            return false;

        // Must be set before the type branch, because every create*Card and CreateSkillInfoSlot
        // returns early while it is null.
        _defUnitLevelData = unitData;

        //이전에 생성한 정보 지워 주기
        clearup();

        _OnCloseListener = onCloseListener;

        setCastleDefenseUnit();

        switch(_defUnitData.unitType)
        {
            case DefUnitType.Hero : initialize_Hero(slotNum); break;
            case DefUnitType.Archer : initialize_Archer(slotNum); break;
            case DefUnitType.Gate : initialize_Gate(slotNum); break;
        }

        updateButton();
        
        return true;
    }

    /// <summary>
    /// 이미 열려 있는 창의 초기화...
    /// 버튼 누른 다음이라 slot은 보낼 필요 없이 cCastle
    /// </summary>
    public bool updateInfo(cCastleDefenseUnit newInfo)
    {
        if(newInfo == null)
            return false;

        // Converts the owned record into level data through its unitNo and current level, so the
        // panel shows the unit as it is now.
        var data = DefUnitLevelDataHandlerExtention.GetDataByCharIDLevel(Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler,  newInfo.unitNo, newInfo.level) ;
        if(data == null)
            return false;

        // Passes the stored listener back in, so a refresh keeps the original close callback.
        return Initialize(data, newInfo.slot, _OnCloseListener);
    }

    public void SetvisibleUI(bool visible)
    {
        this.gameObject.SetActive(visible);
    }

    private void clearup()
    {
        //UI 초기화 함수
        Destroy( _unitCard );

        // Resets the parent scale so the next create*Card method applies the scale for its own
        // type.
        _heroCardPosition.transform.localScale = Vector3.one;

        // Removes and destroys from the front until the list is empty.
        while(_skillList.Count > 0)
        {
            var info = _skillList[0];
            _skillList.RemoveAt(0);
            Destroy(info);
        }
    }


    /// <summary>
    /// Unlike the hero and archer cards, the UI name here is fixed and does not depend on race, and
    /// materials are not copied.
    /// </summary>
    private void createGateCard()
    {
        if(_defUnitLevelData == null || _defUnitData == null)
            return;

        var cardui = Singleton<UIManager>.Instance.CreateUI<UI_HeroCard>("GateCard", true,false);
        
        cardui.transform.parent = _heroCardPosition.transform;
        cardui.transform.localPosition = Vector3.zero;
        _heroCardPosition.transform.localScale = new Vector3(_gateCardScale, _gateCardScale,1f);
        cardui.useDisable = false;
        cardui.copyMaterial = false;
        cardui.Init(_defUnitData,_defUnitLevelData.level, null);

        _unitCard = cardui.gameObject;
    }

    private void createArcherCard()
    {
        if(_defUnitLevelData == null || _defUnitData == null)
            return;

        var defUnitType = DefRaceType.MILITIA;
        // The success result is ignored, so when the race lookup fails, MILITIA is used to choose
        // the card UI.
        Singleton<CastleDefenseManager>.Instance.GetDefUnitRace(_defUnitData, ref defUnitType);

        var uiName = Singleton<CastleDefenseManager>.Instance.GetHeroCardUIName(defUnitType);

        var cardui = Singleton<UIManager>.Instance.CreateUI<UI_HeroCard>(uiName, true,false);

        if(cardui == null)
            return;
            
        cardui.transform.parent = _heroCardPosition.transform;
        cardui.transform.localPosition = Vector3.zero;

        _heroCardPosition.transform.localScale = new Vector3(_archerCardScale, _archerCardScale,1f);
        cardui.useDisable = false;
        cardui.copyMaterial = true;
        cardui.Init(_defUnitData,_defUnitLevelData.level, null);

        _unitCard = cardui.gameObject;
    }

    private void createHeroCard()
    {
        if(_defUnitLevelData == null || _defUnitData == null)
            return;
        
        var defUnitType = DefRaceType.MILITIA;
        // Same race-to-UI-name path as the archer card, but with the hero scale.
        Singleton<CastleDefenseManager>.Instance.GetDefUnitRace(_defUnitData, ref defUnitType);//goblin, militia, etc...

        var uiName = Singleton<CastleDefenseManager>.Instance.GetHeroCardUIName(defUnitType);

        var cardui = Singleton<UIManager>.Instance.CreateUI<UI_HeroCard>(uiName, true,false);
        if(cardui == null)
            return;

        cardui.transform.parent = _heroCardPosition.transform;
        cardui.transform.localPosition = Vector3.zero;
        _heroCardPosition.transform.localScale = new Vector3(_heroCardScale, _heroCardScale,1f);
        cardui.useDisable = false;
        cardui.copyMaterial = true;
        cardui.Init(_defUnitData,_defUnitLevelData.level, null);
        _unitCard = cardui.gameObject;
    }


    private void initializeInfo(int slotNumber)
    {
        _LabelRaceName.text = getRaceName();

        _LabelCharName.text = _defUnitData.name;

        if(_LabelGradeName != null)
            _LabelGradeName.text = string.Format("<{0}>",_defUnitData.GradeName());

        SetLabelColor();
        
        setExpGauge(_heroExp);


        // Text 10008 is a format string with a {0} slot. Archers fill it with their own name, and
        // every other type fills it with the race name.
        string strText = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10008);
        if(_defUnitData.unitType == DefUnitType.Archer)
        {
            _LabelRaceSkillTitle.text = string.Format(strText, _defUnitData.name);
        }
        else
        {
            _LabelRaceSkillTitle.text = string.Format(strText, getRaceName());
        }
        _LabelRaceSkill.text = _defUnitData.explanation;

        strText = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10020);
        _LabelHeroSkillTitle.text = string.Format(strText, _defUnitData.name );

        initializeState();
    }



    /// <summary>
    /// Shows stat groups by type: heroes get ATK, HP and soldier; archers get ATK only; gates get
    /// ATK and HP. Any other type leaves the groups as they were.
    /// </summary>
    private void initializeState()
    {
        if(_defUnitData.unitType == DefUnitType.Hero)
        {
            _GroupATK.SetActive(true);
            _GroupHP.SetActive(true);
            _GroupSoldier.SetActive(true);


            _LabelATK.text = _defUnitLevelData.atk.ToString();
            _LabelHP.text = _defUnitLevelData.hp.ToString();
            _LabelSoldier.text = _defUnitLevelData.soldier.ToString();
        }
        else if(_defUnitData.unitType == DefUnitType.Archer)
        {
            _GroupATK.SetActive(true);
            _GroupHP.SetActive(false);
            _GroupSoldier.SetActive(false);
            _LabelATK.text = _defUnitLevelData.atk.ToString();
        }
        else if(_defUnitData.unitType == DefUnitType.Gate)
        {
            _GroupATK.SetActive(true);
            _GroupHP.SetActive(true);
            _GroupSoldier.SetActive(false);

            _LabelATK.text = _defUnitLevelData.atk.ToString();
            _LabelHP.text = _defUnitLevelData.hp.ToString();
        }
    }

    private void SetLabelColor()
    {
        Color color = UIConfig_CastleDefense.GetUnitGradeNameColor(_defUnitData.unitGrade);
        _LabelCharName.color = color;
        _LabelRaceName.color = color;
        if(_LabelGradeName != null)
            _LabelGradeName.color = color;
    }

    
    /// <summary>
    /// Returns an empty string for a null unit, a non-hero unit or a grade without a text entry.
    /// </summary>
    private string getGradeName(DefUnitData unitData)
    {
        if(unitData == null)
            return string.Empty;

        if(unitData.unitType != DefUnitType.Hero)
            return string.Empty;
        
        switch(unitData.unitGrade)
        {
            case DefUnitGradeType.Normal: return Singleton<GameDataManager>.Instance.textDataHandler.GetText(7011);//"일반"
            case DefUnitGradeType.Rare: return Singleton<GameDataManager>.Instance.textDataHandler.GetText(7012);//"레어"
            case DefUnitGradeType.Legend: return Singleton<GameDataManager>.Instance.textDataHandler.GetText(7013);// "전설"
            default: return string.Empty;
        }
    }

    private void initialize_Hero(int slotNumber)
    {
        // 영웅. 종족 스킬 시작
        initializeInfo(slotNumber);

        _groupHeroRaceSkill.SetActive(true);
        _groupGateRaceSkill.SetActive(false);


        _LabelLevel.text = _defUnitLevelData.level.ToString();
        _CostRoot.SetActive(true);
        _LabelCost.text = _defUnitData.cost.ToString();
        
        int createSkillCount = 0;
        // Tries buff indices 0 to 3. The position counter grows only when a slot is created, so
        // the slots pack without gaps. For example, if buff 1 is empty, buffs 0, 2 and 3 take
        // positions 0, 1 and 2.
        for(int loop = 0 ; loop < 4; ++loop)
        {
            if(CreateSkillInfoSlot(createSkillCount, loop, slotNumber))
            {
                ++createSkillCount;
            }
        }
        // The "no skill" label appears only when no slot was created.
        _LabelHeroSkillEmpty.gameObject.SetActive(_skillList.Count <= 0);

        UpdateSlotPosition(_skillList);

        createHeroCard();
    }

    private void initialize_Archer(int slotNumber)
    {
        initializeInfo(slotNumber);
        _groupHeroRaceSkill.SetActive(true);
        _groupGateRaceSkill.SetActive(false);

        _CostRoot.SetActive(false);

        _LabelLevel.text = _defUnitLevelData.level.ToString();

        // Archers only ever show buff 0.
        var result = CreateSkillInfoSlot(0,0, slotNumber);
        _LabelHeroSkillEmpty.gameObject.SetActive(result == false);

        UpdateSlotPosition(_skillList);

        createArcherCard();
    }

    private void initialize_Gate(int slotNumber)
    {
        initializeInfo(slotNumber);

        _groupHeroRaceSkill.SetActive(false);
        _groupGateRaceSkill.SetActive(false);//고향이 종족 버프인데 종족이 없어서 숨김
        // Also hides the parent container, so the whole race-skill area disappears for gates.
        _groupGateRaceSkill.transform.parent.gameObject.SetActive(false);

        _CostRoot.SetActive(false);

        _LabelLevel.text = _defUnitLevelData.level.ToString();

        int createSkillSlot = 0;
        // Gates try buff indices 0 to 2 and pack them in the same way as heroes.
        for(int loop = 0 ; loop < 3; ++loop)
        {
            if(CreateSkillInfoSlot(createSkillSlot,loop, slotNumber))
            {
                ++createSkillSlot;
            }
        }
        _LabelHeroSkillEmpty.gameObject.SetActive(_skillList.Count <= 0);

        UpdateSlotPosition(_skillList);

        createGateCard();
    }

    /// <summary>
    /// slotNum sets the vertical position, buffNumber picks which buff to describe, and
    /// heroSlotNumber is passed through to the slot component. Returns false and creates nothing
    /// when the buff reports both skillType and skillNum as 0.
    /// </summary>
    private bool CreateSkillInfoSlot(int slotNum, int buffNumber, int heroSlotNumber)
    {
        if(_defUnitLevelData == null)
            return false;

        bool isRestriction;
        int skillType;
        int iconNum;
        int skillNum;
        UI_HeroDetailInfoSkillSlot.GetSkillInfo(_defUnitLevelData, buffNumber, out isRestriction, out skillType, out iconNum, out skillNum);
        if(skillType == 0 && skillNum == 0 )
        {
            return false;
        }

        GameObject TempSkillInfoSlot = UnityEngine.GameObject.Instantiate( _OriginSkillSlot ) as GameObject;
        // The clone becomes a sibling of the template, so it shares the template's layout parent.
        TempSkillInfoSlot.transform.parent = _OriginSkillSlot.transform.parent;
        TempSkillInfoSlot.gameObject.SetActive(true);
        
        Vector3 pos = _OriginSkillSlot.transform.localPosition;
        // For example, with the template at y = 0 and _slotHeight = 100, slotNum 2 is placed at y
        // = -200.
        pos.y = pos.y - (float)slotNum * (float)_slotHeight;
        TempSkillInfoSlot.transform.localPosition = pos;
        TempSkillInfoSlot.transform.localScale = Vector3.one;

        UI_HeroDetailInfoSkillSlot skillSlotInfo = TempSkillInfoSlot.GetComponent< UI_HeroDetailInfoSkillSlot >();
        if(skillSlotInfo)
        {
            skillSlotInfo.SetSlotInfo(_defUnitLevelData, buffNumber , heroSlotNumber);
        }

        _skillList.Add(TempSkillInfoSlot);

        return true;
    }

    /// <summary>
    /// Stacks each slot directly under the one before it, so the bottom edge of one collider meets
    /// the top edge of the next. The first slot keeps its position. Each slot is expected to carry
    /// a BoxCollider.
    /// </summary>
    public static void UpdateSlotPosition(List< GameObject > skillSlotList)
    {
        if(skillSlotList == null)
            return;

        BoxCollider collider1 = null;
        BoxCollider collider2 = null;

        Vector3 pos1, pos2;

        float height = 0f;
        for(int loop = 1 ; loop < skillSlotList.Count ; ++loop)
        {
            pos1 = skillSlotList[loop-1].transform.localPosition;
            pos2 = skillSlotList[loop].transform.localPosition;

            collider1 = skillSlotList[loop-1].GetComponent<BoxCollider>();
            collider2 = skillSlotList[loop].GetComponent<BoxCollider>();


            // The gap is the previous collider's bottom offset plus the next collider's top
            // offset. For two colliders with size.y 80 and centre 0, this is 40 + 40 = 80.
            height = collider1.size.y*0.5f - collider1.center.y + collider2.size.y*0.5f + collider2.center.y;
            pos2.y = pos1.y - height;

            skillSlotList[loop].transform.localPosition = pos2;
        }
    }
    /// <summary>
    /// Walks upward from currentLevel until the buff at buffNumber changes, then returns that level
    /// and the new buff id. Returns false if the starting level or any later level is missing
    /// before a change appears. For example, if levels 3 and 4 have buff 10 and level 5 has buff
    /// 12, starting at 3 gives level 5 and id 12. A level with no buff at that index reads as id 0
    /// and counts as a change.
    /// </summary>
    private bool getNextBuffData(int charID, int currentLevel, int buffNumber, out int outNextCharLevel, out int outNextBuffID)
    {
        outNextCharLevel = 0;
        outNextBuffID = 0;
        var findData = DefUnitLevelDataHandlerExtention.GetDataByCharIDLevel( Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler,charID, currentLevel);
        
        if(findData == null)
            return false;

        outNextBuffID = getBuffID(findData, buffNumber);

        int id = 0; 
        while(findData != null)
        {
            id = getBuffID(findData, buffNumber);

            if(id == outNextBuffID)
            {
                currentLevel++;
                findData = DefUnitLevelDataHandlerExtention.GetDataByCharIDLevel(Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler,charID, currentLevel);
            }
            else
            {
                outNextBuffID = id;
                outNextCharLevel = currentLevel;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Indices 0 to 2 map to buffData1 to buffData3. Null data, a missing buff or any other index
    /// gives 0.
    /// </summary>
    private int getBuffID(DefUnitLevelData data, int buffNum)
    {
        if(data == null)
            return 0;

        int buffID = 0;

        switch(buffNum)
        {
            case 0: 
                if(data.buffData1 != null)
                    buffID = data.buffData1.buffId; break;
            case 1: 
            if(data.buffData2 != null)
                buffID = data.buffData2.buffId; break;
            case 2: 
            if(data.buffData3 != null)
                buffID = data.buffData3.buffId; break;
        }
        
        return buffID;
    }

    private void setExpGauge(UIHeroExp uiHeroExp)
    {
        if(_defUnitLevelData == null)
            return;

        var unitList = Singleton<NetDataManager>.Instance.CastleDefense.unitArray;
        if(unitList == null)
            return;

        cCastleDefenseUnit selectUnit = null;

        for(int loop = 0 ; loop < unitList.Length; ++loop)
        {
            if(unitList[loop].unitNo == _defUnitLevelData.defUnitId)
            {
                selectUnit = unitList[loop];
                break;
            }
        }

        // If the unit is not owned, the gauge, the effect and the bar keep whatever values they
        // had before.
        if(selectUnit == null)
            return;

        // Owned exp divided by the exp this level requires, clamped to 0..1. For example, 150/200
        // gives 0.75, and 250/200 clamps to 1, which turns on the max-exp effect below.
        float fillAmount =  Mathf.Clamp01((float)selectUnit.exp/(float)_defUnitLevelData.exp);

        if(uiHeroExp != null)
        {
            uiHeroExp.fillAmount = fillAmount;
            uiHeroExp.labelExp.text = string.Format("{0}/{1}", selectUnit.exp , _defUnitLevelData.exp);
            
            //레벨 가능 여부에 따라 보여줄지 여부 선택
            uiHeroExp.levelUp = Singleton<CastleDefenseManager>.Instance.IsValidLevelUp(_unit);
        }
        
        _MaxExpFx.gameObject.SetActive(fillAmount >= 1f);
        _ExpBar.value = fillAmount;
    }

    /// <summary>
    /// Sets _unit to null when the unit is not in the owned list. If the list itself is null, _unit
    /// keeps its previous value.
    /// </summary>
    private void setCastleDefenseUnit()
    {
        if(_defUnitData == null)
            return;

        var unitList = Singleton<NetDataManager>.Instance.CastleDefense.unitArray;
        if(unitList == null)
            return;

        cCastleDefenseUnit selectUnit = null;
        for(int loop = 0 ; loop < unitList.Length; ++loop)
        {
            if(unitList[loop].unitNo == _defUnitData.id)
            {
                selectUnit =unitList[loop];
                break;
            }
        }
        _unit = selectUnit;
    }
    
    /// <summary>
    /// level up check logic
    /// </summary>
    private void updateButton()
    {

        if(_defUnitData == null)
            return;


        var unitList = Singleton<NetDataManager>.Instance.CastleDefense.unitArray;
        if(unitList == null)
            return;

        cCastleDefenseUnit ownInformation = null;

        for(int loop = 0 ; loop < unitList.Length; ++loop)
        {
            if(unitList[loop].unitNo == _defUnitData.id)
            {
                ownInformation = unitList[loop];
                break;
            }
        }

        if(ownInformation == null)
            return;

        UIButton useButton;
        UIButton moveButton;

        // The level-up group appears only one level below levelMax, once exp meets the
        // requirement. For example, with levelMax 10, level 9 and exp 200 against 200, the
        // level-up group is shown.
        if(ownInformation.level == ownInformation.levelMax - 1
            && ownInformation.exp >= _defUnitLevelData.exp)
        {
            _NormalButtonGroup.SetActive(false);
            _LevelUpButtonGroup.SetActive(true);

            useButton = _LevelUpUseButton;
            moveButton = _LevelUpMoveButton;

            //스톤은 이벤트가 있으므로 사용자 보유량을 확인 해서 처리
            _LabelLeveUpStone.limitValue = getLevelUp_Cost(ownInformation, false);
            _LabelLeveUpStone.value =  Singleton<PlayDataManager>.Instance.UserData.GetScenarioItemCount(ItemDataHandler.levelUpStoneGuid);

            _LabelLeveUpRuby.limitValue = getLevelUp_Cost( ownInformation, true);
            _LabelLeveUpRuby.value = (int)Singleton<PlayDataManager>.Instance.UserData.ruby;

        }
        else
        {
            _NormalButtonGroup.SetActive(true);
            _LevelUpButtonGroup.SetActive(false);

            useButton = _NormalUseButton;
            moveButton= _NormalMoveButton;
        }

        // Use is shown only for a unit whose slot is 0, and Move only for one with a non-zero
        // slot. Gates never show Move.
        if(_defUnitData.unitType == DefUnitType.Gate)
        {
            useButton.gameObject.SetActive(ownInformation.slot == 0);
            moveButton.gameObject.SetActive(false);
        }
        else
        {
            useButton.gameObject.SetActive(ownInformation.slot == 0);
            moveButton.gameObject.SetActive(ownInformation.slot != 0);
        }

    }




    /// <summary>
    /// Returns 0 for a null unit or for any level below levelMax - 1. Otherwise the stone or ruby
    /// cost is looked up by levelMax.
    /// </summary>
    private int getLevelUp_Cost(cCastleDefenseUnit unit, bool useRuby)
    {
        if(unit == null)
            return 0;

        if(unit.level < unit.levelMax - 1)
            return 0;

        if(useRuby)
        {
            return DefUnitLevelUpDataExtention.FindCost_Ruby(Singleton<GameDataManager>.Instance.DefUnitLevelUpDataHandler, unit.levelMax );
        }

        return DefUnitLevelUpDataExtention.FindCost_Stone(Singleton<GameDataManager>.Instance.DefUnitLevelUpDataHandler, unit.levelMax );
    }


    /// <summary>
    /// Maps each race to its text code. A race outside the switch requests text 0. If the race
    /// lookup fails, the result is an empty string.
    /// </summary>
    private string getRaceName()
    {
        DefRaceType type = DefRaceType.MILITIA;
        if(Singleton<CastleDefenseManager>.Instance.GetDefUnitRace(_defUnitData, ref type))
        {
            int textCode = 0;
            switch (type )
            {
                case DefRaceType.MILITIA:
                    {
                        textCode = 10011 ;		// 평민
                    }
                    break;
                case DefRaceType.EMPIRE:
                    {
                        textCode = 10012 ;		// 제국
                    }
                    break;
                case DefRaceType.GOBLIN:
                    {
                        textCode = 10013 ;		// 고블린
                    }
                    break;
                case DefRaceType.ELF:
                    {
                        textCode = 10014 ;		// 요정
                    }
                    break;
                case DefRaceType.LYCANTHROPE:
                    {
                        textCode = 10015 ;		// 인랑
                    }
                    break;
            }
            return Singleton<GameDataManager>.Instance.textDataHandler.GetText( textCode );
        }
        return string.Empty;
    }

    public void OnClickClose()
    {

        // The UI is destroyed before the listener runs, so the listener sees the panel already
        // gone.
        Singleton<UIManager>.Instance.DestroyUI("HeroDetailInfo");
        
        if(_OnCloseListener != null)
            _OnCloseListener(CloseType.Close);
    }

    public void OnClickMove()
    {
        Singleton<UIManager>.Instance.DestroyUI("HeroDetailInfo");

        if(_OnCloseListener != null)
            _OnCloseListener(CloseType.Move);

    }

    public void OnClickUse()
    {
        Singleton<UIManager>.Instance.DestroyUI("HeroDetailInfo");

        if(_OnCloseListener != null)
            _OnCloseListener(CloseType.Use);

    }

    /// <summary>
    /// Drags at an invalid angle are ignored. Valid ones pass the drag direction and the owned
    /// unit's number to the listener.
    /// </summary>
    public void OnDragEnd()
    {
        if (!touchGesture.IsValidDragAngle()) 
            return;
        
        if(OnDragHeroListener != null)
            OnDragHeroListener(touchGesture.dragDir, _unit.unitNo);
    }



    public void OnClickLevelUpStone()
    {
        // false requests the stone level-up, and the ruby handler below passes true.
        Singleton<CastleDefenseManager>.Instance.UnitLevelUp(_unit,false);
    }

    public void OnClickLevelUpRuby()
    {
        Singleton<CastleDefenseManager>.Instance.UnitLevelUp(_unit,true);
    }
}
