/*
 * Drives a tutorial focus marker: its panel fades in from alpha 0 through the shared alpha
 * processor, then Start picks one of two animation paths. The custom guide-box path sizes two
 * extra sprites to match the main one and restarts every child tweener. The scale path chains the
 * appear tween into a looping idle tween when it finishes. TweenScaleParam holds the duration,
 * scale range and curve type each scale tween reads. The marker keeps a tutorial-manager effect
 * key and a spotlight clip index with its sequence, and releases both on destroy so the manager
 * entry and the background cutout go away with it.
 */
using UnityEngine;

[System.Serializable]
public class TweenScaleParam
{
	public float		duration = 0.5f;
	public Vector3		from = Vector3.one;
	public Vector3		to   = Vector3.one;
	public AnimCurveType curveType = AnimCurveType.SineEaseOut;
}

public class UI_TutorialGuideFocusEffect : MonoBehaviour
{
	public UIPanel		panel;
	public UISprite		imageEffect;

	public UISprite		imageEffect2;
	public UISprite		imageEffect3;

	public bool			playAnim_Idle		   = false;
	public bool			playAnim_CustomGuideBox = false;
	public bool			playAnim_Appear    = true;


	public TweenScaleParam appearTween;
	public TweenScaleParam idleTween;


	[HideInInspector]
	public int			effectKey	= -1;

	/// <summary>
	/// Starts as Box, so a first SetFocusType(Box) does nothing and the sprite keeps the name it
	/// was authored with.
	/// </summary>
	private ETutorialGuidType _guideType			= ETutorialGuidType.Box;
	/// <summary>
	/// A value of -1 means there is no clip region to release; SetClip fills this with the
	/// sequence, and OnDestroy resets it.
	/// </summary>
	private int _clipIndex = -1;
	private uint _clipSequence = 0;


    void Awake()
    {
        // Starts fully transparent, so the fade registered below begins from invisible instead of
        // popping in.
        panel.alpha = 0f;
		
		Singleton<UIAlphaProcessor>.Instance.AddUI(panel, 0.0f, 1.0f, 4.0f, null);
    }

	void Start()
	{
		if (playAnim_CustomGuideBox)
		{
			PlayTween_Custom();
		}
		else
		{
			// PlayTween_Appear returns at once when playAnim_Appear is false, so in that case idle
			// is started here directly; otherwise idle starts from the appear tween's finish
			// callback.
			PlayTween_Appear();

			if (playAnim_Appear == false)
				PlayTween_Idle();
		}
	}

	public void SetPosition( Vector3 pos)
	{
		this.transform.localPosition = pos;
	}

	public void SetSize(float width, float height)
	{
		// Fractions are truncated, e.g. 120.9 becomes 120. Only the main sprite is resized here,
		// and PlayTween_Custom later copies this size to the two extra sprites.
		imageEffect.width = (int)width;
		imageEffect.height = (int)height;
	}
    
	private void PlayChildTween( GameObject gameObject)
	{
		// The search includes tweeners on the object itself. Each one is rewound before playing,
		// so a replay starts from its first frame.
		var tweeners = gameObject.GetComponentsInChildren<UITweener>();
		if (tweeners == null || tweeners.Length <= 0)
		{
			return;
		}

		foreach (var tweener in tweeners)
		{
			tweener.ResetToBeginning();
			tweener.PlayForward(0.0f);
		}
	}

	public void PlayTween_Custom()
	{
		// The flag guard means outside calls do nothing unless the custom guide-box mode is set.
		if( playAnim_CustomGuideBox == false)
		{
			return;
		}
		imageEffect2.gameObject.SetActive( true);
		imageEffect3.gameObject.SetActive( true);
		// The extra layers copy the main sprite's size so they line up with it, which means
		// SetSize must run before this for the sizes to match.
		imageEffect2.width = imageEffect.width;
		imageEffect2.height = imageEffect.height;
		imageEffect3.width = imageEffect.width;
		imageEffect3.height = imageEffect.height;
		

		PlayChildTween(imageEffect.gameObject);
		PlayChildTween(imageEffect2.gameObject);
		PlayChildTween(imageEffect3.gameObject);

	}

	public void PlayTween_Appear()
	{
		if( playAnim_Appear == false)
		{
			return;
		}

		// Begin is given Vector3.one as its target, but from and to are overwritten next, so the
		// configured range is what actually animates.
		var tween = TweenScale.Begin(this.gameObject, appearTween.duration, Vector3.one);
		tween.from = appearTween.from;
		tween.to = appearTween.to;
		tween.animationCurve = AnimationCurveUtil.FindCurve(appearTween.curveType);
		tween.SetOnFinished( PlayTween_Idle);
	}

	public void PlayTween_Idle()
	{
		if( playAnim_Idle == false)
		{
			return;
		}

		var tween = TweenScale.Begin(this.gameObject, idleTween.duration, Vector3.one);
		tween.from = idleTween.from;
		tween.to = idleTween.to;
		// PingPong makes the scale swing back and forth between from and to without end.
		tween.style = UITweener.Style.PingPong;
		tween.animationCurve = AnimationCurveUtil.FindCurve(idleTween.curveType);

		// Removes any finish callbacks still attached to the returned tween, such as the
		// PlayTween_Idle handler added on the appear path, so the idle loop does not restart
		// itself.
		if(tween.onFinished != null)
		{
			tween.onFinished.Clear();
		}
	}

	public void SetFocusType( ETutorialGuidType value)
	{
		// Unchanged values are skipped. Values other than Box and Round update the stored type but
		// leave the sprite as it is.
		if( _guideType == value)
			return;

		_guideType = value;
		switch( _guideType)
		{
		case ETutorialGuidType.Box:
			imageEffect.spriteName = "Tutorial_GuideBox_Img";
			break;

		case ETutorialGuidType.Round:
			imageEffect.spriteName = "Tutorial_GuideCircle82x82_Img";
			break;
		}
	}

	public void SetClip(ClipRegion value)
	{
		// A null region, e.g. when the background had no free slot, leaves the earlier clip index
		// untouched.
		if( value == null)
			return;

		_clipIndex  = value.index;
		_clipSequence = value.sequenceID;
	}

	public void OnDestroy()
	{
		if (effectKey != -1)
		{
			// When no tutorial manager exists this returns early, so the clip region below is not
			// released and _clipIndex keeps its value.
			if (Singleton<TutorialManager>.IsExistInstance() == false)
			{
				return;
			}

			if( Singleton<TutorialManager>.Instance.HasEffect(effectKey))
			{
				Singleton<TutorialManager>.Instance.RemoveEffect(effectKey);
			}
			effectKey = -1;
		}


		if (_clipIndex != -1)
		{
			// The sequence is passed along so the background clears the slot only if nothing has
			// claimed it since SetClip.
			var ui = Singleton<UIManager>.Instance.GetUI<UI_TutorialBG>("TutorialBG");
			if (null != ui)
			{
				ui.ClearClipRegion(_clipIndex, _clipSequence);
			}

			_clipIndex = -1;
		}
	}
}
