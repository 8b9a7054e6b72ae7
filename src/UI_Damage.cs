/*
 * Animates a floating damage number over a unit. Init must run before Show: it caches the cameras
 * and transforms and starts the Reduce state, which shrinks the font from sizeFrom to sizeTo. The
 * Bounce state then drifts the number in a random direction while its size and height wobble. Show
 * places the number above the unit and schedules StartHide, which hands the panel to
 * UIAlphaProcessor to fade. When the fade ends, the object deactivates and fires hideListener with
 * false; ForceFinish fires it with true instead.
 */
using UnityEngine;

public class UI_Damage : UIBase
{
	public float lifeTime = 1f;
	public float fadeTime = 0.3f;
	public float moveSpeed = 0.3f;
    public float moveAccel = -0.1f;	
    public float sizeFrom = 128;
    public float sizeTo = 32;
    public float sizeSpeed = -128;   

    public float bounceRadius = 40;
    public float bounceRadiusRandom = 15;
    public float bounceFontSizeRatio = 0.2f;

    public float bounceSinAngle = 200;
    public float fadeStartTime;
    public float sizeToRandom;
    public bool isDoNotBounceFontSize;

    protected float _offsetY = 0.12f;         // 데미지 숫자 및 제스처 등을 유닛보다 얼마만큼 위쪽에 표시할 것인지

    protected bool _isRising;
    protected float _fadeSpeed;
    protected float _speed;

    protected UIPanel _uiPanel;
    protected UISprite[] _numberArray;

    protected GameObject _unit;
    protected Vector3 _startPos = Vector3.zero;

    protected float _fontSize;
    protected float _finalFontSize;

    protected Vector3 _movedPos = Vector3.zero;
    protected float _bounceDistance;
    protected Vector3 _bounceDir = Vector3.zero;
    protected float _bounceAngleZ;

    int _damage;
    protected HitResultType _hitResultType;

    protected State _state = State.Bounce;

    public delegate void HideListener(UI_Damage uiDamage, bool isForce);
    public event HideListener hideListener;

    protected virtual void OnInit() {}

    protected virtual void OnUpdate() {}

    protected virtual void OnUpdateSize() {}

    protected virtual void OnShow(int damage, HitResultType hitResultType) {}

    public void Init(GameObject unit)
	{
		_unit = unit;
		if (null == _uiPanel)
			_uiPanel = GetComponent<UIPanel>();
		_speed = moveSpeed;
		// With the default fadeTime of 0.3 this is about 3.33 per second, used both as the hide
		// fade rate and to scale the bounce wobble.
		_fadeSpeed = 1f / fadeTime;
        _uiPanel.alpha = 1f;

        _isRising = false;

        _fontSize = sizeFrom;
        _state = State.Reduce;
        _worldCamera = NGUITools.FindCameraForLayer(_unit.layer);
        _uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

        _unitTransform = unit.transform;
        _transform = transform;

        OnInit();
    }

    void InitBounce()
    {
        float bounceAngle = UnityEngine.Random.Range(0f, 360f);
        // The distance is bounceRadius plus a random offset, 40 ± 15 by default, in a random
        // direction; _startPos takes the current position.
        _bounceDistance = bounceRadius + UnityEngine.Random.Range(-bounceRadiusRandom, bounceRadiusRandom);
        _bounceDir.x = MathUtil.CosTable(bounceAngle) * _bounceDistance;
        _bounceDir.y = MathUtil.SinTable(bounceAngle) * _bounceDistance;
        _bounceDir.z = 0;
        _bounceAngleZ = 0;
        _startPos = _transform.position;
        _movedPos = Vector3.zero;
    }

    void Update()
    {
        switch(_state)
        {
            case State.Reduce:
                UpdateStateReduce();
                break;

            case State.Bounce:
                UpdateStateBounce();
                break;
        }

        OnUpdate();
    }

    void UpdateStateReduce()
    {
        // With defaults the size falls 128 per second from 128 to 32, so Reduce lasts 0.75 seconds
        // before switching to Bounce.
        _fontSize += sizeSpeed * TimeManager.GetDeltaTime();
        if (_fontSize <= sizeTo)
        {
            _fontSize = sizeTo;
            _state = State.Bounce;
            InitBounce();
        }

        OnUpdateSize();
    }

    void UpdateStateBounce()
    {
        var move = _bounceDir * TimeManager.GetDeltaTime();

        // The wobble phase advances by bounceSinAngle * _fadeSpeed per second. With the default
        // ratio, the font swings between 0.8 and 1.2 times sizeTo, i.e. 25.6 to 38.4 for size 32,
        // unless isDoNotBounceFontSize is set.
        _bounceAngleZ += bounceSinAngle * _fadeSpeed * TimeManager.GetDeltaTime();
        if (!isDoNotBounceFontSize)
            _fontSize = sizeTo + sizeTo * bounceFontSizeRatio * MathUtil.SinTable(_bounceAngleZ);

        _movedPos += move;
        // The vertical wobble goes into this frame's position only, not into _movedPos, so it
        // never accumulates.
        move.y += fontZMoveRatio * MathUtil.SinTable(_bounceAngleZ) * 0.8f;

        Vector3 newPos = _startPos;
        newPos.x += _movedPos.x;
        newPos.y += _movedPos.y;
        newPos.z = 0;
        newPos.y += move.y;
        _transform.position = newPos;
    }

    public float fontZMoveRatio = 0.05f;

    Vector3 _unitPos = Vector3.zero;
    Vector3 _uiPos = Vector3.zero;

    /// <summary>
    /// Projects the unit's world position through the world camera's viewport into UI camera space
    /// and raises it by _offsetY. The projection is recomputed only after the unit moves.
    /// </summary>
    void UpdatePosition()
    {
        if (!_unitPos.Equals(_unitTransform.position))
        {
            _unitPos = _unitTransform.position;
            _uiPos = _uiCamera.ViewportToWorldPoint(_worldCamera.WorldToViewportPoint(_unitPos));
            _uiPos.y += _offsetY;
            _uiPos.z = 0;
        }
        _transform.position = _uiPos;
    }

    Camera _worldCamera;
    Camera _uiCamera;
    protected Transform _unitTransform;
    protected Transform _transform;

    public void Show(int damage, HitResultType hitResultType)
    {
        _damage = damage;
        _hitResultType = hitResultType;
        UpdatePosition();

        gameObject.SetActive(true);
        OnShow(damage, hitResultType);
        Invoke("StartHide", fadeStartTime);
    }

    public void ForceFinish()
    {
        // Unlike the normal hide, this stops the pending fade and reports isForce as true without
        // deactivating the object.
        CancelInvoke("StartHide");

        Singleton<UIAlphaProcessor>.Instance.Remove(gameObject);
        if (hideListener != null)
            hideListener(this, true);
    }

    public void SetDepth(int depth)
    {
        _uiPanel.depth = depth;
    }

    void StartHide()
    {
        Singleton<UIAlphaProcessor>.Instance.AddUI(_uiPanel, 1f, 0f, -_fadeSpeed, DeactiveSelf);
    }

    void DeactiveSelf(UIRect ui, float finalAlpha)
    {
        gameObject.SetActive(false);

        if (hideListener != null)
            hideListener(this, false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (Singleton<UIAlphaProcessor>.IsExistInstance())
            Singleton<UIAlphaProcessor>.Instance.Remove(gameObject);
    }

    protected enum State
    {
        Reduce,
        Bounce,
    }
}
