/*
 * Builds and shows the on-screen widgets attached to a unit: an optional indicator and a health
 * gauge per configured entry. Init stores the unit's status property, subscribes to stage phase
 * changes and tries to create the widgets; creation is skipped while the unit is disabled and
 * retried when the stage reaches WaitStart. Widgets show only while two flags are both true, one
 * set by SetEnable and one by the stage phase, and EnterStateDead notifies listeners at most once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class UIHpGauge
{
    public bool isParts;
    /// <summary>
    /// Empty or null selects the unit's part at index 0; otherwise the part is looked up by this
    /// name, and no gauge is made if it is not found.
    /// </summary>
    public string partsName;
    /// <summary>
    /// normal, green, purple and purpleSmall make regular gauges and great makes a boss gauge; any
    /// other value creates nothing.
    /// </summary>
    public HpGaugeType hpGaugeType;
    public bool isAlwaysShow;
    public Vector2 adjustPos;
    public bool hpGaugeUseGlobalPos;
    public Vector2 hpGaugeGlobalPos;
    public Transform hpGaugeTrans;
    public bool isHpGaugeCrash;
}

[Serializable]
public class UIProperty : ObjectProperty
{
    public UIHpGauge[] uiHpGauges;

    private UnitStatusProperty _unitStatusProperty;

    /// <summary>
    /// -1 means no indicator is created.
    /// </summary>
    public int indicatorId = -1;

    public Vector2 indicatorAdjustPos;

    public float indicatorShowKeepTime;

    public float indicatorHideKeepTime;

    public float indicatorAlphaTime;

    public bool indicatorUseGlobaPos;

    public Vector2 indicatorGlobalPos;

    public bool dynamicPos;

    List<UI_HpGauge> UI_HpGauges = new List<UI_HpGauge>();
    List<UI_HpGaugeBoss> UI_HpGaugeBosses = new List<UI_HpGaugeBoss>();
    List<UI_IngameIndicator> UI_IngameIndicators = new List<UI_IngameIndicator>();

    public delegate void DeadStateDelegate(GameObject destroyingObject);

    public event DeadStateDelegate OnDeadStateListener;

    /// <summary>
    /// Set once widgets are built; later CreateUI calls return at once.
    /// </summary>
    private bool _createUI = false;
    /// <summary>
    /// Only ever set to true in this class, so once a qualifying phase is seen, visibility depends
    /// on _objEnabled alone.
    /// </summary>
    private bool _phaseSatisfied = false;
    /// <summary>
    /// Starts false, so nothing shows until SetEnable(true) is called.
    /// </summary>
    private bool _objEnabled = false;
    /// <summary>
    /// Once set, EnterStateDead does not fire again and SetVisible does nothing.
    /// </summary>
    private bool _enterStateDead = false;

    private void Awake()
    {

    }

    //override 하려면  base.Init(m_unitBase); 를 맨앞에 호출해야함.
    public override void Init(UnitBase unitBase)
    {
        base.Init(unitBase);
        DynamicUnit dUnit = (DynamicUnit)unitBase;
        _unitStatusProperty = dUnit.GetUnitStatusProperty();

        // Removing before adding keeps a single subscription even when Init runs more than once.
        Singleton<StageManager>.Instance.OnPhaseChanged -= OnStagePhaseChanged;
        Singleton<StageManager>.Instance.OnPhaseChanged += OnStagePhaseChanged;

        CreateUI();
    }

    public void EnterStateDead()
    {
        // With no listener the flag is left unset, so a listener added later is still called on a
        // later call.
        if (OnDeadStateListener == null)
        {
            return;
        }

        if (_enterStateDead)
        {
            return;
        }
        OnDeadStateListener(this.gameObject);
        _enterStateDead = true;
    }


    
    void OnStartGame()
    {
    }

    private void OnStagePhaseChanged(StagePhase phase)
    {
        // Only WaitStart matters here: it builds widgets that were skipped earlier, or refreshes
        // visibility of existing ones.
        if (phase == StagePhase.WaitStart)
        {
            _phaseSatisfied = true;
            if (_createUI == false)
            {
                CreateUI();
            }
            else
            {
                EnableUIs();
            }
        }
    }

    /// <summary>
    /// hp게이지를 갖는 Off와 On의 구분은 하기가 애매해서 UI의 Enable만 Off와 On의 구분으로 사용함
    /// </summary>
    public void SetEnable(bool isEnable)
    {
        _objEnabled = isEnable;
        EnableUIs();
    }


    private void EnableUIs()
    {
        if (Singleton<StageManager>.Instance == null)
        {
            return;
        }
        StagePhase stagePhase = Singleton<StageManager>.Instance.stagePhase;

        // In Gamble and CastleDefense modes NotifyWinLoseCondition also counts as a showing phase.
        if (Singleton<StageManager>.Instance.stageMode == StageMode.Gamble
        || Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense)
        {
            if (stagePhase == StagePhase.NotifyWinLoseCondition)
            {
                _phaseSatisfied = true;
            }
        }

        if (stagePhase == StagePhase.WaitStart || stagePhase == StagePhase.Playing || stagePhase == StagePhase.NotifyVictoryCondition)
        {
            _phaseSatisfied = true;
        }

        for (int i = 0; i < UI_IngameIndicators.Count; ++i)
        {
            UI_IngameIndicator ui_IngameIndicator = UI_IngameIndicators[i];
            if (null != ui_IngameIndicator)
            {
                // A widget is active only when both flags are true; a null slot is skipped.
                ui_IngameIndicator.gameObject.SetActive(_objEnabled && _phaseSatisfied);
            }
        }
        for (int i = 0; i < UI_HpGauges.Count; ++i)
        {
            UI_HpGauge ui_hpGauge = UI_HpGauges[i];
            if (null != ui_hpGauge)
            {
                ui_hpGauge.gameObject.SetActive(_objEnabled && _phaseSatisfied);
            }
        }

        for (int i = 0; i < UI_HpGaugeBosses.Count; ++i)
        {
            UI_HpGaugeBoss ui_hpGaugeBoss = UI_HpGaugeBosses[i];
            if (null != ui_hpGaugeBoss)
            {
                ui_hpGaugeBoss.gameObject.SetActive(_objEnabled && _phaseSatisfied);
            }
        }
    }

    public void CreateUI()
    {
        if (_unitBase == null)
        {
            return;
        }

        if (_unitBase.GetEnableObj() == false)
        {
            return;
        }

        if (_createUI)
            return;

        if (indicatorId != -1)
        {
            // Created widgets are kept in these lists so EnableUIs and SetVisible can reach them.
            UI_IngameIndicators.Add(Singleton<UIManager>.Instance.CreateIndicator(this, _unitBase.gameObject, dynamicPos));
        }

        if (uiHpGauges != null)
        {
            foreach (var uiHpGaugeInfo in uiHpGauges)
            {
                Parts parts = null;
                // Without a status property no gauge can find its part, so every entry is skipped.
                if (_unitStatusProperty == null)
                {
                    continue;
                }
                if (string.IsNullOrEmpty(uiHpGaugeInfo.partsName))
                {
                    parts = _unitStatusProperty.GetParts(0);
                }
                else
                {
                    parts = _unitStatusProperty.GetParts(uiHpGaugeInfo.partsName);
                }

                if (parts == null)
                {
                    continue;
                }

                switch (uiHpGaugeInfo.hpGaugeType)
                {
                    case HpGaugeType.normalHpGauge:
                    case HpGaugeType.greenHpGauge:
                    case HpGaugeType.purpleHpGauge:
                    case HpGaugeType.purpleSmallHpGauge:
                        UI_HpGauges.Add(Singleton<UIManager>.Instance.CreateHpGauge(uiHpGaugeInfo, parts.inGameStatus, this));
                        break;

                    case HpGaugeType.greatHpGauge:
                        UI_HpGaugeBosses.Add(Singleton<UIManager>.Instance.CreateHpGaugeBoss(uiHpGaugeInfo, parts.inGameStatus, this));
                        break;
                }
            }
        }

        // Set even when no widget was made, so a unit whose gauges all failed is not retried.
        _createUI = true;
        EnableUIs();
    }

    /// <summary>
    /// Passes visibility to regular gauges and indicators, and does nothing after EnterStateDead
    /// has fired.
    /// </summary>
    public void SetVisible(bool visible)
    {
        if (_enterStateDead)
        {
            return;
        }
        foreach (var item in UI_HpGaugeBosses)
        {

        }

        foreach (var item in UI_HpGauges)
        {
            item.SetVisible(visible);
        }

        foreach (var item in UI_IngameIndicators)
        {
            item.SetVisible(visible);
        }
    }
}
