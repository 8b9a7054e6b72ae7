/*
 * Base component for UI screens that prepares and plays their entrance when they awake. Awake
 * hides widgets whose enabled alpha tweens start from 0, starts camera grey-scale and blur effects
 * according to the flags, and plays the Show tweens through a TweensPlayer. ReleseUIBase turns
 * those camera effects off again under the same flags. OnDestroy tells UIManager about the
 * destruction when a UIManager instance exists.
 */
using UnityEngine;

public class UIBase : MonoBehaviour
{
    public bool playBlurOnAwake = false;
    public bool playGreyScaleOnAwake = false;
	public bool playTweensPlayShow = true;

	[HideInInspector]
    public int createOrder = 0;
    [HideInInspector]
    public bool removeNoFixedUIWhenABB = true; //앱종료버튼이 클릭시 NoFixedUI를 지움. UnityIAP팝업시 앱종료 방지 

    /// <summary>
    /// Subclasses may override this. The base version returns false.
    /// </summary>
    public virtual bool AndroidBackButton()
    {
        return false;
    }

	public virtual void Awake()
	{
        // Widgets are zeroed before the tweens are played, so fade-ins start invisible instead of
        // showing at full alpha first.
        this.InitTweenAlpha();
        this.PlayEffects();
		this.PlayTweensPlayShow();
	}

	protected void InitTweenAlpha()
	{
		TweenAlpha[] tweenAlphas = this.GetComponentsInChildren<TweenAlpha>();
		if (tweenAlphas == null) return;

		for (int i = 0; i < tweenAlphas.Length; i++)
		{
			TweenAlpha tween = tweenAlphas[i];

			// Only enabled tweens that start from alpha 0 are pre-hidden. Other widgets keep their
			// current alpha.
			if (tween.enabled && tween.from == 0)
			{
				UIWidget widget = tween.GetComponent<UIWidget>();
				if (widget != null)
				{
					widget.alpha = 0;
				}
			}
		}
	}

    protected void PlayEffects()
    {
        if(this.playGreyScaleOnAwake == true)
        {
            // When PlayColorCorrection returns false, RePlayColorCorrection is called with the
            // same arguments.
            if( Singleton<CameraManager>.Instance.PlayColorCorrection(0.3f, 0.0f, 100000.0f, (int)MainUIManager.LAYER_SORT.NOFIXED) == false )
            {
                Singleton<CameraManager>.Instance.RePlayColorCorrection( 0.3f, 0.0f, 100000.0f, (int)MainUIManager.LAYER_SORT.NOFIXED);
            }
        }
        if(this.playBlurOnAwake ==true )
        {
            Singleton<CameraManager>.Instance.PlayBlur(1f, true);
        }
    }

	protected void PlayTweensPlayShow()
	{
		if (true == this.playTweensPlayShow)
		{
			TweensPlayer tween = this.GetComponent<TweensPlayer>();
			if (tween != null)//tween list는 초기화 하기때문에 강제로 플레이 시킴
			{
				tween.PlayTween_Children(UITweener.ActionType.Show, false);
			}
		}
	}

    /// <summary>
    /// Stops only the effects whose flags are set, mirroring PlayEffects. Changing a flag between
    /// Awake and this call makes the two calls mismatch.
    /// </summary>
    public virtual void ReleseUIBase() {

        if( this.playGreyScaleOnAwake == true){
            Singleton<CameraManager>.Instance.StopColorCorrection();
        }
        if( this.playBlurOnAwake == true )
        {
            Singleton<CameraManager>.Instance.EnableBlur(false);
        }
    }

    protected virtual void OnDestroy()
	{
        // When no UIManager instance exists, there is nothing to notify, so the method returns
        // early.
        if(! Singleton<UIManager>.IsExistInstance() )
        {
            return;
        }
        Singleton<UIManager>.Instance.NotifyDestroy(this);
    }
}
