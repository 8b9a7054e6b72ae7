/*
 * Draws a floating HP bar for one unit and keeps it over that unit on screen. Init links the
 * unit's status, its dead-state event and the stage-finished event, and works out the fill
 * margins. Each Update repositions the bar. When HP has changed, it also shows the bar, refreshes
 * the fill, drops a gauge piece for the lost HP and schedules StartHide through Invoke unless the
 * bar is kept visible. When the unit dies, the bar fades out and destroys itself; OnDestroy
 * removes its event handlers and its fade.
 */
using UnityEngine;

public class UI_HpGauge : UIBase
{
    public GameObject panelObject;
    public UISprite spriteGauge;
    public UISprite spriteGaugeBg;
    public UISprite guagePiecePrefab;
    public float gaugePieceAdjustX;
    public float alphaSpeed;

    public int leftGaugeFrame;
    public int rightGaugeFrame;
    public bool isKeepVisible;

    public bool isDropGaugePiece;

    public GameObject breakFx;

    public float offSetY;
    public float offSetX;

    /// <summary>
    /// Last HP drawn. -1 means nothing has been drawn yet, which also stops the first UpdateGauge
    /// from dropping a piece.
    /// </summary>
    private int _currentHp = -1;
    /// <summary>
    /// Extra upward offset, in UI units, added above the unit's projected position.
    /// </summary>
    private float _offsetY = 40.0f;
    private float _gaugeRange = 1.0f;
    private bool _isHiding;
    private Vector3 _prevUnitPos = Vector3.zero;
    private UnitStatus _ingameStatus;
    
    private UIHpGauge _uiHpGauge;
    private UIPanel _panel;

    private UIProperty _uiProperty;

    private float _leftSpaceRatio;
    private float _rightSpaceRatio;
    private float _visibleTime = 0.5f;

    public float visibleTime = 3f;

    //--------------------------------------------------------------------------------------------------------
    public void Init(UIHpGauge uiHpGauge, UnitStatus inGameStatus, UIProperty uiProperty)
    {
        _uiHpGauge = uiHpGauge;
        isKeepVisible = uiHpGauge.isAlwaysShow;
        _ingameStatus = inGameStatus;
        _uiProperty = uiProperty;
        // Subscribed here and removed again in OnDestroy.
        _uiProperty.OnDeadStateListener += OnUnitDestroy;

        // Starting 100 units away from the unit's position makes the first UpdatePosition see a
        // change and place the bar.
        _prevUnitPos = uiHpGauge.hpGaugeTrans.position + new Vector3(100f, 00, 0f);

        // Frame margins as fractions of the gauge width: leftGaugeFrame 6, rightGaugeFrame 4 and
        // width 100 give 0.06, 0.04 and a usable range of 0.9.
        _leftSpaceRatio = (float)leftGaugeFrame / spriteGauge.width;
        _rightSpaceRatio = (float)rightGaugeFrame / spriteGauge.width;
        _gaugeRange = (1f - _leftSpaceRatio - _rightSpaceRatio);

        _panel = panelObject.GetComponent<UIPanel>();

        // The fill is set while the panel is still active, and the panel is then hidden until Show
        // is called.
        UpdateGauge();

        panelObject.SetActive(false);

        if (null != breakFx)
        {
            breakFx.SetActive(false);
        }

        if (isKeepVisible)
        {
            Show();
        }

        Singleton<StageManager>.Instance.OnStageFinished += OnStageFinished;
    }

    //--------------------------------------------------------------------------------------------------------
    public void Show()
    {
        // Passes the panel's current alpha as the fade time, so at alpha 0.5 a fade back up runs
        // at rate 1/0.5 = 2.
        Show(_panel.alpha);
    }

    //--------------------------------------------------------------------------------------------------------
    private void Show(float alphaTime)
    {
        // 알파값 초기화
        spriteGauge.alpha = 1.0f;
        spriteGaugeBg.alpha = 1.0f;

        if (!NGUITools.GetActive(panelObject))
        {
            NGUITools.SetActive(panelObject, true);
        }

        // 지정한 시간만큼 보여야 함.
        UpdateGauge();
        UpdatePosition();

        float visibleTimeTmp = visibleTime;

        // Any pending hide and any running fade are cancelled before deciding how to show the bar.
        CancelInvoke("StartHide");

        Singleton<UIAlphaProcessor>.Instance.Remove(_panel.gameObject);
        // A panel caught mid-fade fades back up and stays only 0.12 seconds before hiding again. A
        // panel that is fully shown or fully hidden snaps to alpha 1 and waits the full
        // visibleTime.
        if (!isKeepVisible && !MathUtil.NearlyEqual(1.0f, _panel.alpha) && !MathUtil.NearlyEqual(0.0f, _panel.alpha))
        {
            Singleton<UIAlphaProcessor>.Instance.AddUI(_panel, _panel.alpha, 1.0f, 1.0f / alphaTime, null);
            visibleTimeTmp = 0.12f;
        }
        else
        {
            CancelInvoke("StartHide");
            Singleton<UIAlphaProcessor>.Instance.Remove(_panel.gameObject);
            _panel.alpha = 1.0f;
        }
        // Show never schedules a hide while isKeepVisible is set.
        if (!isKeepVisible)
        {
            Invoke("StartHide", visibleTimeTmp);
        }
    }

    public void SetVisible(bool visible)
    {
        if(visible)
        {
            // Both directions use the fixed 0.5 held in _visibleTime.
            Show(this._visibleTime);
        }
        else
        {
            Hide(this._visibleTime);
        }
    }

    //--------------------------------------------------------------------------------------------------------
    private void Hide(float alphaTime)
    {
        Singleton<UIAlphaProcessor>.Instance.Remove(_panel.gameObject);
        // Fades from the current alpha to 0 at rate -alphaSpeed, with no completion callback.
        Singleton<UIAlphaProcessor>.Instance.AddUI(_panel, _panel.alpha, 0.0f, -alphaSpeed, null);
    }

    //--------------------------------------------------------------------------------------------------------
    public void StartHide()
    {
        // Parameterless entry point so that Invoke("StartHide") can call it; it fades from full
        // alpha.
        StartHide(1.0f);
    }

    //--------------------------------------------------------------------------------------------------------
    private void StartHide(float alphaFrom, UIAlphaProcessor.AlphaComplete completeEvent = null)
    {
        _isHiding = true;

        // The fade is skipped when the panel is not set or UIAlphaProcessor has no instance.
        if (null != _panel && Singleton<UIAlphaProcessor>.IsExistInstance())
        {
            Singleton<UIAlphaProcessor>.Instance.Remove(_panel.gameObject);
            Singleton<UIAlphaProcessor>.Instance.AddUI(_panel, alphaFrom, 0.0f, -alphaSpeed, completeEvent);
        }
    }

    //--------------------------------------------------------------------------------------------------------
    private void OnUnitDestroy(GameObject unitObject)
    {
        // 소멸 할때는 머리위에 잠깐 떠 있는 게이지면, 바로 끄도록 한다.
        StartHide(_panel.alpha, DestroySelf);

        // The break effect plays only for gauges flagged to crash.
        if (_uiHpGauge.isHpGaugeCrash && null != breakFx)
        {
            breakFx.SetActive(true);
        }

        // Clearing the tracked transform makes Update return early, so the bar stops following the
        // dead unit while it fades.
        _uiHpGauge.hpGaugeTrans = null;
    }

    //--------------------------------------------------------------------------------------------------------
    private void DestroySelf(UIRect ui, float alpha)
    {
        // Completion callback of the death fade; removes the whole gauge object.
        Destroy(this.gameObject);
    }

    //--------------------------------------------------------------------------------------------------------
    void Update()
    {
        // Nothing runs until Init has supplied the gauge data, nor while the unit transform is
        // missing.
        if (_uiHpGauge == null)
        {
            return;
        }

        if (null == _uiHpGauge.hpGaugeTrans)
        {
            return;
        }

        // The position is tracked every frame, even when HP has not changed.
        UpdatePosition();

        if (_currentHp == _ingameStatus.hp)
        {
            return;
        }


        // An HP change restarts the visible period through Show, which also redraws the fill.
        Show();
        UpdateGauge();

        if (!_uiHpGauge.isAlwaysShow)
        {
            // A bar that is not always shown starts hiding at once when HP reaches 0, cutting the
            // visible period short.
            if (_ingameStatus.hp == 0)
            {
                StartHide();
            }
        }
        else
        {
            // An always-shown bar that has faded to 0 fades back in at rate alphaSpeed.
            if (0.0f >= _panel.alpha)
            {
                Singleton<UIAlphaProcessor>.Instance.Remove(_panel.gameObject);
                Singleton<UIAlphaProcessor>.Instance.AddUI(_panel, 0.0f, 1.0f, alphaSpeed, null);
            }
        }
    }

    //--------------------------------------------------------------------------------------------------------
    protected virtual void UpdateGauge()
    {
        // The fill maps HP into the space between the frames. With margins 0.06 and 0.04, 50 of
        // 100 HP gives 0.06 + 0.5 * 0.9 = 0.51, and 0 HP gives 0.06.
        float ratio = (float)_ingameStatus.hp / (float)_ingameStatus.maxHp;

        // 게이지 파편
        if (_currentHp != _ingameStatus.hp && _currentHp > _ingameStatus.hp)
        {
            // A piece drops only when HP falls. It is created before _currentHp and the fill are
            // updated, so it starts at the old fill edge.
            CreateGaugePiece();
        }

        _currentHp = _ingameStatus.hp;

        spriteGauge.fillAmount = _leftSpaceRatio + (ratio * _gaugeRange);
    }

    //--------------------------------------------------------------------------------------------------------
    private void CreateGaugePiece()
    {
        // 조각 안만들면 stop
        if (!isDropGaugePiece)
        {
            return;
        }

        // 가피의 조각 1개 생성.
        UISprite newSprite = (UISprite)Instantiate(guagePiecePrefab);

        newSprite.transform.parent = panelObject.transform;
        newSprite.transform.localScale = Vector3.one;

        Vector3 pos = spriteGauge.transform.localPosition;
        // Moves from the sprite's position to the current fill edge, measured from the sprite's
        // middle: fill 0.51 on a width of 100 gives 51 - 50 = 1.
        pos.x += (spriteGauge.fillAmount * spriteGauge.width) - (spriteGauge.width * 0.5f);
        pos.y = spriteGauge.transform.localPosition.y;

        pos.x += gaugePieceAdjustX;

        int damage = _currentHp - _ingameStatus.hp;
        float ratio = (float)damage / (float)_ingameStatus.maxHp;

        // The piece width matches the lost share of the bar, clamped between 2 and the full width.
        // 10 of 200 HP on width 120 gives 6; 1 of 200 gives 0, which becomes 2.
        newSprite.width = Mathf.Clamp((int)(ratio * spriteGauge.width), 2, spriteGauge.width);
        newSprite.transform.localPosition = pos;
    }


    //--------------------------------------------------------------------------------------------------------
    protected virtual void UpdatePosition()
    {
        // UseGlobalPos
        if (_uiHpGauge.hpGaugeUseGlobalPos)
        {
            transform.localPosition = _uiHpGauge.hpGaugeGlobalPos;
            return;
        }        

        // The projection is skipped while the camera is not shaking and the unit has not moved
        // since the last placement.
        if ( !Singleton<CameraManager>.Instance.IsShaking && _prevUnitPos.Equals(_uiHpGauge.hpGaugeTrans.position))
        {
            return;
        }

        Camera sourceCamera = NGUITools.FindCameraForLayer(_uiHpGauge.hpGaugeTrans.gameObject.layer);
        Camera targetCamera = NGUITools.FindCameraForLayer(gameObject.layer);

        // Projects the unit through its own layer's camera into viewport space, then back into
        // world space through the UI camera; z is flattened to 0.
        Vector3 newPos = targetCamera.ViewportToWorldPoint(sourceCamera.WorldToViewportPoint(_uiHpGauge.hpGaugeTrans.position));
        newPos.z = 0.0f;

        _prevUnitPos = _uiHpGauge.hpGaugeTrans.position;

        Transform uiManagerTrans = Singleton<UIManager>.Instance.transform;
        // Dividing by UIManager's scale turns the world point into UI units.
        Vector3 fixPos = new Vector3(newPos.x / uiManagerTrans.localScale.x, newPos.y / uiManagerTrans.localScale.y, 0.0f);

        fixPos.x += _uiHpGauge.adjustPos.x;
        fixPos.y += _uiHpGauge.adjustPos.y + _offsetY;

        // Screen bounds are centered on 0: a target width of 1280 gives -640 to 640.
        float screenRightPos   = Singleton<UIManager>.Instance.TargetScreenWidth  *  0.5f;
        float screenLeftPos    = -screenRightPos;
        float screenTopPos     = Singleton<UIManager>.Instance.TargetScreenHeight *  0.5f;
        float screenBottomPos  = -screenTopPos;

        float offsetGaugeLeft   = 0.0f;
        float offSetGaugeRight  = 0.0f;
        float offSetGaugeTop    = 0.0f;
        float offSetGaugeBottom = 0.0f;

        float gaugeLeft   = fixPos.x - ((spriteGaugeBg.width  * 0.5f) + offsetGaugeLeft);
        float gaugeRight  = fixPos.x + ((spriteGaugeBg.width  * 0.5f) + offSetGaugeRight);
        float gaugeTop    = fixPos.y + ((spriteGaugeBg.height * 0.5f) + offSetGaugeTop);
        float gaugeBottom = fixPos.y - ((spriteGaugeBg.height * 0.5f) + offSetGaugeBottom);

        // Keeps the whole background on screen, checking left before right and top before bottom.
        // With bounds of 640, width 100 and x at 620, the right edge 670 is outside, so x becomes
        // 590.
        if (gaugeLeft < screenLeftPos)
        {
            fixPos.x = screenLeftPos + ((spriteGaugeBg.width * 0.5f) + offsetGaugeLeft);
        }
        else if(gaugeRight > screenRightPos)
        {
            fixPos.x = screenRightPos - ((spriteGaugeBg.width * 0.5f) + offSetGaugeRight);
        }

        if(gaugeTop > screenTopPos)
        {
            fixPos.y = screenTopPos - ((spriteGaugeBg.height * 0.5f) + offSetGaugeTop);
        }
        else if(gaugeBottom < screenBottomPos)
        {
            fixPos.y = screenBottomPos + ((spriteGaugeBg.height * 0.5f) + offSetGaugeBottom);
        }

        transform.localPosition = fixPos;
    }

    private void OnStageFinished()
    {
        // The bar hides itself when the stage ends.
        gameObject.SetActive(false);
    }

    //--------------------------------------------------------------------------------------------------------
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (null != _uiProperty)
        {
            _uiProperty.OnDeadStateListener -= OnUnitDestroy;
        }

        // Removes any fade still running on the panel, but only if the processor still exists.
        if(null != _panel && Singleton<UIAlphaProcessor>.IsExistInstance())
        {
            Singleton<UIAlphaProcessor>.Instance.Remove(_panel.gameObject);
        }

        // The stage-finished handler is removed only if StageManager still exists.
        if (Singleton<StageManager>.IsExistInstance())
        {
            Singleton<StageManager>.Instance.OnStageFinished -= OnStageFinished;
        }
    }
}
