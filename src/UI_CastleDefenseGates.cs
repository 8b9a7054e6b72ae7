/*
 * Runs the castle-defense gate screen, where a gate unit can be equipped. Awake subscribes to drag
 * events from UnitCardDragManager, and Start builds the equipped-gate card from NetDataManager
 * data and sets up the unit list filtered to gates. Drag handlers report the new gate to the data
 * layer with SwitchGateSlot and then move cards between the list and the equip slot. OnDestroy
 * removes the drag subscriptions and sends one gate update to CastleDefenseManager.
 */
using UnityEngine;

public class UI_CastleDefenseGates : UIBase
{
    public UI_UnitCard prefabUnitCard;
    public Transform transEquipRoot;
    public TweensPlayer tweensPlayer_UnitInfo;
    public UI_UnitPageView unitPageView;
    public UI_CastleDefenseBarracks barracks;
    private UI_UnitCard _equipGate;
    public float cardScale = 1.8f;

    /// <summary>
    /// These handlers are removed in OnDestroy, so the singleton does not keep calling this
    /// component after it is destroyed.
    /// </summary>
    private void Awake()
    {
        Singleton<UnitCardDragManager>.Instance.OnSwitchEquipCardListener += OnNotify_SwitchEquipCard;
        Singleton<UnitCardDragManager>.Instance.OnEmptyDragCardListener += OnNotify_EmptyDragCard;
    }

    private void Start()
    {
        // With no gate equipped, _equipGate stays null until the empty-slot drop handler creates
        // it.
        if(Singleton<NetDataManager>.Instance.CastleDefense.equippedGate != null)
        {
            // CreateUnit may return null, in which case no equipped card is shown.
            _equipGate = this.CreateUnit(transEquipRoot, Vector3.zero);
            if (null != _equipGate)
            {
                _equipGate.cardFlag = UnitCardFlag.DefBarracks_Archer;
                _equipGate.collderEnable = true;
                _equipGate.SetData(Singleton<NetDataManager>.Instance.CastleDefense.equippedGate);
                _equipGate.Load();
                _equipGate.OnSelectEventListener = barracks.OnNotify_SelectCard;
            }
        }

        // This scale is set to 1.8 directly here and is separate from cardScale, which CreateUnit
        // uses.
        unitPageView.cardScale = 1.8f;
        // Limits the list to gate units and turns off race filtering.
        unitPageView.unitFilter.AddFlag(UnitFilter.Gate);
        unitPageView.unitFilter.checkRaceFilter = false;
        unitPageView.OnUpdateCardEventListener = OnNotify_UpdateCard;
        unitPageView.OnSelectCardEventListener = barracks.OnNotify_SelectCard;
        unitPageView.InitUnitList(UnitPageViewOpenType.CastleDefence);

        playTutorial();
    }

    private void playTutorial()
    {
        // The gate tutorial plays only until the ArcherAndGate step is marked complete.
        if (Singleton<TutorialManager>.Instance.IsTutorialComplete_CastleDefense(TutorialState_CastleDefense.ArcherAndGate)) return;

        Singleton<TutorialManager>.Instance.PlayTutorial("Tutorial_CastleDefenseGate");
    }

    /// <summary>
    /// Returns null if instantiation gives no card. Otherwise the card is parented under the given
    /// transform, scaled to (cardScale, cardScale, 1), for example (1.8, 1.8, 1), and placed at the
    /// local position.
    /// </summary>
    public UI_UnitCard CreateUnit(Transform parent, Vector3 location)
    {
        UI_UnitCard unitCard = GameObject.Instantiate(prefabUnitCard) as UI_UnitCard;
        if (null == unitCard)
        {
            return null;
        }

        unitCard.transform.SetParent(parent);
        unitCard.transform.localScale = new Vector3(cardScale, cardScale, 1.0f);
        unitCard.transform.localPosition = location;
        unitCard.gameObject.SetActive(true);

        return unitCard;
    }

    /// <summary>
    /// Refreshes the equipped card only when its unitNo matches charID. It does nothing when no
    /// gate is equipped or when the IDs differ.
    /// </summary>
    public void UpdateUnitInfo(int charID)
    {
        if (null == _equipGate || _equipGate.unitInfo == null)
        {
            return;
        }

        if (_equipGate.unitInfo.unitNo != charID)
        {
            return;
        }

        _equipGate.UpdateData();
    }

    /// <summary>
    /// This flag makes the manager update run at most once per instance. If CastleDefenseManager
    /// does not exist, the method returns before setting the flag, so a later call can still run.
    /// </summary>
    private bool _updateUnitNew = false;
    public void UpdateUnitNew()
    {
        if (!Singleton<CastleDefenseManager>.IsExistInstance())
        {
            return;
        }

        if (_updateUnitNew)
        {
            return;
        }

        _updateUnitNew = true;
        Singleton<CastleDefenseManager>.Instance.UpdateUnit(eCastleDefenseUnitType.eCastleDefenseUnitType_Gate);
        Singleton<CastleDefenseManager>.Instance.SetUnitCategory(eCastleDefenseUnitType.eCastleDefenseUnitType_Gate, false, true);
    }

    /// <summary>
    /// Gives each list card the same flag and selection handler that the equipped card uses.
    /// </summary>
    public void OnNotify_UpdateCard(UI_UnitCard unitCard)
    {
        unitCard.cardFlag = UnitCardFlag.DefBarracks_Archer;
        unitCard.OnSelectEventListener = barracks.OnNotify_SelectCard;
    }

    /// <summary>
    /// Reports from's unitNo to the data layer and removes from's list entry by its index. It then
    /// adds to to the list, copies from's flag and data into to, reloads it, and refreshes the
    /// list.
    /// </summary>
    public void OnNotify_SwitchEquipCard(UI_UnitCard from, UI_UnitCard to)
    {
        Singleton<NetDataManager>.Instance.CastleDefense.SwitchGateSlot(from.unitInfo.unitNo);
        unitPageView.RemoveUnit(from.index);
        unitPageView.AddUnit(to);
        to.cardFlag = from.cardFlag;
        to.SetData(from.unitInfo as cCastleDefenseUnit);
        to.Load();
        unitPageView.UpdateList();

        Singleton<SoundManager>.Instance.PlaySE(SoundName.SE_UnitCard_EquipGate);
    }

    /// <summary>
    /// previousGate is taken before any card is created. On the first equip it is null, so the
    /// newly created slot card is not also added to the list.
    /// </summary>
    public void OnNotify_EmptyDragCard(UI_UnitCard from)
    {
        UI_UnitCard previousGate = _equipGate;
        if (null == _equipGate)
        {
            _equipGate = this.CreateUnit(transEquipRoot, Vector3.zero);
            if (null == _equipGate)
            {
                return;
            }
            _equipGate.collderEnable = true;
            _equipGate.OnSelectEventListener = barracks.OnNotify_SelectCard;
        }

        Singleton<NetDataManager>.Instance.CastleDefense.SwitchGateSlot(from.unitInfo.unitNo);
        unitPageView.RemoveUnit(from.index);
        if (null != previousGate)
        {
            unitPageView.AddUnit(_equipGate);
        }
        _equipGate.cardFlag = from.cardFlag;
        _equipGate.SetData(from.unitInfo as cCastleDefenseUnit);
        _equipGate.Load();
        unitPageView.UpdateList();
    }

    /// <summary>
    /// Does nothing when no gate card exists.
    /// </summary>
    public void OnNotify_ToggleStatus(bool value)
    {
        if(null == _equipGate)
        {
            return;
        }

        _equipGate.SetActiveStatus(value);
    }

    void OnNotify_Close()
    {
        DestroySelf();
    }

    void DestroySelf()
    {
        
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Unsubscribes only when the drag manager instance exists.
        if(Singleton<UnitCardDragManager>.IsExistInstance())
        {
            Singleton<UnitCardDragManager>.Instance.OnSwitchEquipCardListener -= OnNotify_SwitchEquipCard;
            Singleton<UnitCardDragManager>.Instance.OnEmptyDragCardListener -= OnNotify_EmptyDragCard;
        }

        UpdateUnitNew();
    }
}
