/*
 * Runs a two-step tutorial overlay. UpdateFirstTexture shows the first image and starts a 0.4
 * second delay before taps count. The first accepted tap loads the second texture from Resources,
 * adds the button effect and restarts the delay. The next accepted tap raises OnCloseEvent and
 * destroys the object. Update counts down only while _needCheck is set.
 */
using System;
using UnityEngine;

public class UI_AssaultSoldierTutorial : UIBase
{
	public delegate void CloseEvent();
	private enum Phase
	{
		SetTapAble,
		FirstImage,
		SecondImage
	}
	public UITexture textureTutorial;
	public string tutorial2TexturePath;
	public GameObject prefabAssaultButtonFx;
	public UI_AssaultSoldierTutorial.CloseEvent OnCloseEvent;
	private UI_AssaultSoldierTutorial.Phase _phase = UI_AssaultSoldierTutorial.Phase.FirstImage;
	private bool _tapAble;
	private bool _needCheck;
	/// <summary>
	/// OnTap ignores taps for this many seconds after each image appears, so a tap on one step
	/// cannot also skip the next.
	/// </summary>
	private float _waitTime = 0.4f;
	private float _remainTime;
	private ParticleSystem _particleSystem;
	public void UpdateFirstTexture()
	{
		NGUITools.SetActive(this.textureTutorial.gameObject, true);
		this.textureTutorial.MakePixelPerfect();
		base.GetComponent<Collider>().enabled = true;
		this._needCheck = true;
		this._remainTime = this._waitTime;
	}
	private void Update()
	{
		if (!this._needCheck)
		{
			return;
		}
		this._remainTime -= TimeManager.GetUnscaledDeltaTime();
		if (this._remainTime > 0f)
		{
			return;
		}
		this.SetTapAble();
	}
	private void SetTapAble()
	{
		this._needCheck = false;
		this._tapAble = true;
	}
	public void UpdateSecondTexture()
	{
		this.textureTutorial.mainTexture = (Resources.Load("5.Textures/" + this.tutorial2TexturePath) as Texture);
		this.textureTutorial.MakePixelPerfect();
		GameObject gameObject = UnityEngine.Object.Instantiate(this.prefabAssaultButtonFx) as GameObject;
		Transform transform = gameObject.transform;
		transform.parent = base.transform;
		transform.localScale = Vector3.one;
		// The effect keeps the prefab's own local position, now relative to this object, with unit
		// scale.
		transform.localPosition = this.prefabAssaultButtonFx.transform.localPosition;
	}
	public void RaiseUpDepth()
	{
		UIPanel component = base.GetComponent<UIPanel>();
		// Adds 30 to the panel depth and 3 to its sorting order so it draws above panels with
		// lower values.
		component.depth += 30;
		component.sortingOrder += 3;
	}
	public void OnTap()
	{
		if (!this._tapAble)
		{
			return;
		}
		switch (this._phase)
		{
		case UI_AssaultSoldierTutorial.Phase.FirstImage:
			this._phase = UI_AssaultSoldierTutorial.Phase.SecondImage;
			// Taps stay blocked again until the delay for the second image runs out.
			this._tapAble = false;
			this._needCheck = true;
			this._remainTime = this._waitTime;
			this.UpdateSecondTexture();
			break;
		case UI_AssaultSoldierTutorial.Phase.SecondImage:
			this.HideUI();
			break;
		}
	}
	private void HideUI()
	{
		if (this.OnCloseEvent != null)
		{
			this.OnCloseEvent();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
