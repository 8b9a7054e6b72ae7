/*
 * Animates one flying gauge fragment. Start picks a random upward and sideways speed. Each Update
 * moves the piece, lets gravity change the rise speed and lets a resist slow the sideways motion
 * to a stop. After startAlphaTime the piece fades out through UIAlphaProcessor and destroys itself
 * when the fade ends.
 */
using UnityEngine;

public class UI_GaugePiece : UIBase
{
    public float riseSpeed;
    public float riseSpeedMax;
    public float moveSpeedX;
    public float moveSpeedXMax;
    public bool isEnableMinusValue;
    public float gravity;
    public float moveXResist;
    public float lifeTime;
    public float startAlphaTime;

    float _riseSpeed;
    float _moveSpeedX;
    float _decelerateX;
    float _gravity;
    bool _isReverseX;

    Vector3 _currentPos;


    void Start()
    {
        _currentPos = transform.localPosition;

        _riseSpeed = UnityEngine.Random.Range(riseSpeed, riseSpeedMax);

        _moveSpeedX = UnityEngine.Random.Range(moveSpeedX, moveSpeedXMax);
        _decelerateX = -moveXResist;

        _gravity = gravity;

        // Random.Range(0, 2) returns 0 or 1, so when negatives are allowed half the pieces fly the
        // other way, with the resist flipped so it still opposes the motion.
        if(isEnableMinusValue && UnityEngine.Random.Range(0, 2) == 0)
        {
            _moveSpeedX *= -1;
            _decelerateX *= -1;

            _isReverseX = true;
        }

        Invoke("StartHide", this.startAlphaTime);
    }

    void StartHide()
    {
        // The negative rate spreads the fade over the remaining life: lifeTime 1.5 and
        // startAlphaTime 0.5 give a rate of -1. lifeTime must be greater than startAlphaTime for
        // this rate to be finite and negative.
        Singleton<UIAlphaProcessor>.Instance.AddUI(GetComponent<UISprite>(), 1.0f, 0.0f, -( 1.0f / (lifeTime - startAlphaTime) ), RemoveGaugePiece);
    }
        
    void RemoveGaugePiece(UIRect ui, float finalAlpha)
    {
        // Unity's overloaded == makes a destroyed component compare equal to null, so a callback
        // that arrives after destruction does nothing.
        if(null == this)
        {
            return;
        }

        Destroy(ui.gameObject);
    }

    void Update()
    {
        _currentPos.x += _moveSpeedX * TimeManager.GetDeltaTime();
        _currentPos.y += _riseSpeed * TimeManager.GetDeltaTime();

        // 파편이 점점빨라짐.
        _riseSpeed += _gravity * TimeManager.GetDeltaTime();

        // 파편이 좌우로 가는 속도 점점 느려짐.
        _moveSpeedX += (_decelerateX * TimeManager.GetDeltaTime());


        // 파편이 좌우로 가는 속도가 데드존에 갈때 좌우 속도 0으로.
        if (_isReverseX)
        {
            // Once the sideways speed reaches or passes zero, it is pinned at zero with no further
            // resist, so the piece stops drifting instead of reversing.
            if (_moveSpeedX >= 0.0f)
            {
                _moveSpeedX = 0.0f;
                _decelerateX = 0.0f;
            }
        }
        else
        {
            if (_moveSpeedX <= 0.0f)
            {
                _moveSpeedX = 0.0f;
                _decelerateX = 0.0f;
            }
        }

        transform.localPosition = _currentPos;
    }
}
