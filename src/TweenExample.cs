/*
 * Builds a curve gallery: each child, up to 41, gets a scale tween on its sprite using the curve
 * for the enum value matching its index, and is labelled and renamed with that value's name. Play
 * restarts every tween from the beginning, and hover notifications show the hovered object's name
 * as a tooltip.
 */
using UnityEngine;

public class TweenExample : MonoBehaviour {
	
	[HideInInspector]
	public GameObject[] childObjects;
	
	[HideInInspector]
	public TweenScale[] childTweens;
	
	public GameObject buttonObject;
	
	[HideInInspector]
	public UITweener.Style	style		= UITweener.Style.PingPong;
	
	[HideInInspector]
	public float			duration	= 0.5f;
	
	[HideInInspector]
	public Vector3			from = Vector3.one;
	
	[HideInInspector]
	public Vector3			to = Vector3.one;	
	
	void Awake()
	{
		int count = Mathf.Min(transform.childCount, 41);
		childObjects = new GameObject[count];
		childTweens = new TweenScale[count];
		for (int i = 0; i < count; ++i)
		{
			// The child index is cast straight to the enum, so child 2 uses the curve whose enum
			// value is 2.
			AnimCurveType curveType = (AnimCurveType)i;
			Transform child = transform.GetChild(i);
			UISprite sprite = child.GetComponentInChildren<UISprite>();
			UILabel  label  = child.GetComponentInChildren<UILabel>();
			
			// The settings assigned below override what Begin set up.
			TweenScale tween = TweenScale.Begin(sprite.gameObject, duration, Vector3.one);
			tween.from = from;
			tween.to = to;
			tween.duration = duration;
			tween.style = style;
			tween.animationCurve = AnimationCurveUtil.FindCurve(curveType);
			label.text = curveType.ToString();
			child.name = curveType.ToString();
			childTweens[i] = tween;
			childObjects[i] = child.gameObject;
		}
	}
	
	public void Play()
	{
		foreach (var tween in childTweens)
		{
			tween.ResetToBeginning();
			tween.PlayForward(0f);
		}
	}	
	
	public void OnNotify_Over()
	{
		if (null == UICamera.hoveredObject)
		{
			return;
		}
		UITooltip.Show(UICamera.hoveredObject.name);
	}
	
	public void OnNotify_Out()
	{
		UITooltip.Hide();
	}		
}
