/*
 * Plays a sprite sequence by evaluating a curve at the elapsed seconds and truncating the result
 * to a frame index. Enabling the component runs Play, which restarts timing through
 * ResetToBeginning. Update then advances elapsed time from the real or scaled clock and disables
 * the component after the curve's last key when the curve does not wrap.
 */
using UnityEngine;


public class UI2DSpriteAnimation2 : MonoBehaviour
{
	public AnimationCurve animationCurve;
	public Sprite[] frames;

	SpriteRenderer mUnitySprite = null;
	UI2DSprite mNguiSprite = null;
	int mIndex = 0;

	float mElapsedTime = 0f;
	float mLastUpdateTime = 0f;
	float lastKeyframeTime = 0f;

	public bool ignoreTimeScale = true;

    public bool isPlaying
    {
        get
        {
            return enabled;
        }
    }

    /// <summary>
    /// Play the animation from the beginning.
    /// </summary>

    public void Play()
    {
        if (frames != null && frames.Length > 0)
        {
            enabled = true;
            ResetToBeginning();
        }
    }

    /// <summary>
    /// Pause the animation.
    /// </summary>

    public void Pause()
    {
        enabled = false;
    }

    /// <summary>
    /// Reset the animation to the beginning.
    /// </summary>

	public void ResetToBeginning () {
		mLastUpdateTime = this.ignoreTimeScale ? RealTime.time : Time.time;
		mElapsedTime = 0f;
		mIndex = 0;
		if (animationCurve != null && animationCurve.keys.Length > 0) {
			// Once, Default and ClampForever make the last key's time the stop point; other modes
			// leave 0, which Update treats as never stopping.
			if(animationCurve.postWrapMode == WrapMode.Once || 
				animationCurve.postWrapMode == WrapMode.Default || animationCurve.postWrapMode == WrapMode.ClampForever) {
				lastKeyframeTime = animationCurve.keys[animationCurve.keys.Length - 1].time;
			} else {
				lastKeyframeTime = 0f;
			}
		}
		UpdateSprite ();
	}

	void Start()
	{
	}

    void OnEnable()
    {
        Play();
    }

	void Update ()
	{
		if (frames == null || frames.Length == 0)
		{
			enabled = false;
			return;
		}

		if( animationCurve != null ) {
			float index = animationCurve.Evaluate(mElapsedTime);
			// A curve value of 2.7 shows frame 2; out-of-range values clamp to the first or last
			// frame.
			mIndex = ( int )( index );
			mIndex = Mathf.Clamp( mIndex, 0, frames.Length - 1 );
			UpdateSprite();
			// The frame is drawn before the stop check, so the final frame stays visible.
			if(lastKeyframeTime != 0f && lastKeyframeTime <= mElapsedTime) {
				enabled = false;
				return;
			}
			float currentTime = this.ignoreTimeScale ? RealTime.time : Time.time;
			// Elapsed time grows after evaluation, so the first Update shows the curve's value at
			// time 0.
			mElapsedTime += currentTime - mLastUpdateTime;
			mLastUpdateTime = currentTime;
		}
	}

	private void UpdateSprite()
	{
		if (mUnitySprite == null && mNguiSprite == null)
		{
			mUnitySprite = GetComponent<SpriteRenderer>();
			mNguiSprite = GetComponent<UI2DSprite>();

			if (mUnitySprite == null && mNguiSprite == null)
			{
				enabled = false;
				return;
			}
		}

		// A SpriteRenderer takes precedence when both components exist.
		if (mUnitySprite != null)
		{
			mUnitySprite.sprite = frames[mIndex];
		}
		else if (mNguiSprite != null)
		{
			mNguiSprite.nextSprite = frames[mIndex];
		}
	}
}
