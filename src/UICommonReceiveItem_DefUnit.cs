/*
 * Plays the experience-gain animation for one castle-defense unit in a reward popup. Init must run
 * before Show. Init looks up the unit's state before the reward and builds a UnitGrowthInfo that
 * spans it and the final state. Show loads the hero card and records which skill slots are already
 * visible. From then on, each Update advances growthInfo's experience and redraws the labels,
 * gauge, level and effects through UpdateUnitInfo. _prevLevel and the _learnSkill flags are shared
 * between these methods so that effects fire only on changes.
 */
using UnityEngine;
using ProjectA;

public class UICommonReceiveItem_DefUnit : MonoBehaviour
{
    public UIHeroSlot heroSlot = null;

    public UILabel labelExpRemain = null;
    public UILabel labelUnitName = null;
    public UILabel labelExpValue = null;
    public UISlider sliderExpGague = null;

    public GameObject objFxSkill_1 = null;
    public GameObject objFxSkill_2 = null;
    public GameObject objFxSkill_3 = null;
    public GameObject objFxSkill_4 = null;
    public GameObject objFxLevelUp = null;
    public GameObject objFxLevelUpMax = null;

    public float delay = 1f;
    public float duration = 0.6f;
    public bool disableCollider = true;

    private int _prevLevel = -1;
    private bool _learnSkill_1 = false;
    private bool _learnSkill_2 = false;
    private bool _learnSkill_3 = false;
    private bool _learnSkill_4 = false;

    private float _elapse = 0f;

    private UI_CastleDefenseUnitGrowth.UnitGrowthInfo growthInfo = null;

    /// <summary>
    /// Resets the animation timer, and sets _prevLevel to -1 so the first redraw after Show always
    /// runs the level and skill refresh.
    /// </summary>
    public void Init(cCastleDefenseUnit finalUnitData)
    {
        _elapse = 0f;     
        _prevLevel = -1;

        // 초기 수령 정보.
        cCastleDefenseUnit beginUnitData = Singleton<NetDataManager>.Instance.CastleDefense.FindUnitInfo(finalUnitData.unitNo, finalUnitData.unitType);
        // A null beginUnitData is handled in CreateUnitGrowthInfo as a newly gained unit starting
        // at level 1.
        CreateUnitGrowthInfo(beginUnitData, finalUnitData);
    }
    
    /// <summary>
    /// Reads growthInfo.unitNo, so Init must have been called first.
    /// </summary>
    public void Show()
    {
        heroSlot.defUnitScriptData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(growthInfo.unitNo);
        heroSlot.LoadHeroCard();

        BoxCollider coll = heroSlot.heroCard.GetComponent<BoxCollider>();
        if (null != coll) {
            // disableCollider true turns the card's collider off, so the card cannot take clicks
            // while it is shown in this popup.
            coll.enabled = !disableCollider;
        }

        labelUnitName.color = UIConfig_CastleDefense.GetUnitGradeNameColor(heroSlot.defUnitScriptData.unitGrade);
        labelUnitName.text = heroSlot.defUnitScriptData.name;

        // These flags hold the skill slots visible before any growth, so UpdateSkillInfo can
        // detect slots that become visible when the level rises.
        _learnSkill_1 = heroSlot.heroCard.skillSlot1.activeSelf;
        _learnSkill_2 = heroSlot.heroCard.skillSlot2.activeSelf;
        _learnSkill_3 = heroSlot.heroCard.skillSlot3.activeSelf;
        // The fourth slot is checked with IsNullOrEmpty first and counts as not learned when that
        // check fails.
        _learnSkill_4 = (heroSlot.heroCard.skillSlot4.IsNullOrEmpty() == false) ? heroSlot.heroCard.skillSlot4.activeSelf : false;

        UpdateUnitInfo();
    }

    void Update()
    {
        // Nothing animates before Init has built growthInfo or after it reports finished.
        if(growthInfo == null || growthInfo.isFinihis == true) return;
        
        _elapse += Time.deltaTime;
        // With delay 1, the gauge stays still for the first second after the object starts
        // updating.
        if(_elapse <= delay) return;

        // Passes this frame's share of duration: with duration 0.6 and a 60 fps frame of about
        // 0.0167 s, the step is about 0.028.
        growthInfo.UpdateExp(Time.deltaTime / duration);

        UpdateUnitInfo();
    }

    /// <summary>
    /// Fills begin, current and final values from the two snapshots; orgInfo may be null and
    /// newInfo must not be.
    /// </summary>
    public void CreateUnitGrowthInfo(cCastleDefenseUnit orgInfo, cCastleDefenseUnit newInfo)
    {
        growthInfo = new UI_CastleDefenseUnitGrowth.UnitGrowthInfo();
        growthInfo.unitNo = newInfo.unitNo;
        growthInfo.unitType = newInfo.unitType;
        growthInfo.slot = newInfo.slot;
        growthInfo.beginUnit = orgInfo;

        if(orgInfo != null)
        {
            // lvExp is the level table's experience value for the starting unit's level.
            int lvExp = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetExp(orgInfo.unitNo, orgInfo.level);

            // beginOverExp takes orgInfo.exp minus lvExp through Util.MinusToZero, and beginExp
            // takes orgInfo.exp bounded by lvExp through Util.ClampMax.
            growthInfo.beginOverExp = Util.MinusToZero(orgInfo.exp - lvExp);
            growthInfo.level = orgInfo.level;
            growthInfo.exp = orgInfo.exp;
            growthInfo.beginLevel = orgInfo.level;
            growthInfo.beginExp = Util.ClampMax(orgInfo.exp, lvExp);
        }
        else
        {
            // With no earlier record, exp and the begin values keep their defaults and only the
            // levels are set to 1.
            growthInfo.level = 1;
            growthInfo.beginLevel = 1;
        }

        growthInfo.newUnit = orgInfo == null;
        growthInfo.finalLevel = newInfo.level;
        growthInfo.finalExp = newInfo.exp;
        growthInfo.finalUnit = newInfo;

        growthInfo.Init();
    }

    private void UpdateUnitInfo()
    {
        // The remaining label is total gain minus gain applied so far, passed through MinusToZero
        // and shown with thousands separators, for example 12,500.
        int remianExp = (int)Util.MinusToZero(growthInfo.totalGainExp - growthInfo.addGainExp);
        labelExpRemain.text = string.Format("{0:#,0}", remianExp);

        labelExpValue.text = string.Format("{0:#,0}/{1:#,0}", (int)growthInfo.exp, (int)growthInfo.levelExpLimit);
        sliderExpGague.value = CalcExpGaugeValue();

        // Level text and skill state are refreshed only when the level changes, and _prevLevel is
        // updated after UpdateSkillInfo, which reads its old value.
        if(_prevLevel != growthInfo.currentLevel)
        {
            UpdateLevel();
            UpdateSkillInfo();
            _prevLevel = growthInfo.currentLevel;
        }

        // The max-level effect shows at levelMax-1 with a full gauge; for example, with levelMax
        // 30 that is level 29 and fillAmount 1.
        bool isMaxLevel = growthInfo.currentLevel >= (growthInfo.finalUnit.levelMax-1) && growthInfo.fillAmount >= 1f;
        if(objFxLevelUpMax.activeSelf != isMaxLevel) {
            objFxLevelUpMax.SetActive(isMaxLevel);
        }
    }

    private void UpdateLevel()
    {
         heroSlot.labelLevel.text = growthInfo.currentLevel.ToString();
    }

    private void UpdateSkillInfo()
    {
        growthInfo.defGrowthUnitLevelData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(growthInfo.unitNo, growthInfo.currentLevel);
        growthInfo.defUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(growthInfo.unitNo);

        if (null == heroSlot.heroCard) return;
        heroSlot.heroCard.SkillUpdate();

        // _prevLevel is -1 on the first refresh after Init, so the card is synced without playing
        // level-up or skill effects.
        if(_prevLevel <= 0) return;

        // Turning the effect off and then on restarts it on every level change after the first.
        objFxLevelUp.SetActive(false);
        objFxLevelUp.SetActive(true);

        // A skill effect is switched to the slot's new visibility only when that visibility
        // differs from the recorded flag.
        if(_learnSkill_1 != heroSlot.heroCard.skillSlot1.activeSelf) {
            _learnSkill_1 = heroSlot.heroCard.skillSlot1.activeSelf;
            objFxSkill_1.SetActive(_learnSkill_1);
        }

        if(_learnSkill_2 != heroSlot.heroCard.skillSlot2.activeSelf) {
            _learnSkill_2 = heroSlot.heroCard.skillSlot2.activeSelf;
            objFxSkill_2.SetActive(_learnSkill_2);
        }

        if(_learnSkill_3 != heroSlot.heroCard.skillSlot3.activeSelf) {
            _learnSkill_3 = heroSlot.heroCard.skillSlot3.activeSelf;
            objFxSkill_3.SetActive(_learnSkill_3);
        }

        if(!heroSlot.heroCard.skillSlot4.IsNullOrEmpty() && _learnSkill_4 != heroSlot.heroCard.skillSlot4.activeSelf) {
            _learnSkill_4 = heroSlot.heroCard.skillSlot4.activeSelf;
            objFxSkill_4.SetActive(_learnSkill_4);
        }
    }

    private float CalcExpGaugeValue()
    {
        // Maps fillAmount 0–1 onto 0.1–1, so the gauge always shows a sliver; a fillAmount of 0.5
        // gives 0.55.
        return 0.9f * growthInfo.fillAmount + 0.1f;
    }

    /// <summary>
    /// Hides every effect, so none is still active when the object is enabled again.
    /// </summary>
    void OnDisable()
    {
        if(objFxSkill_1.activeSelf) objFxSkill_1.SetActive(false);
        if(objFxSkill_2.activeSelf) objFxSkill_2.SetActive(false);
        if(objFxSkill_3.activeSelf) objFxSkill_3.SetActive(false);
        if(objFxSkill_4.activeSelf) objFxSkill_4.SetActive(false);
        if(objFxLevelUp.activeSelf) objFxLevelUp.SetActive(false);
        if(objFxLevelUpMax.activeSelf) objFxLevelUpMax.SetActive(false);
    }
}
