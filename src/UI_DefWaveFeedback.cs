/*
 * Plays a two-stage wave banner: an optional feedback grade sprite, then the next wave number,
 * then removal of the UI. Init resets the state and chooses the stage to start at. Update advances
 * a timer that runs only while the object is active in the hierarchy, and StateFeedBack and
 * StateNextWave each handle their own stage, showing its content on first entry and hiding it once
 * its duration passes. Both run every frame, so the wave stage starts in the same frame that
 * feedback ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_DefWaveFeedback : UIBase 
{
	public string spriteName_Good;
	public string spriteName_Great;
	public string spriteName_Exellent;
	public string spriteName_Perfect;

	public float feedback_ShowDuraion = 2f;
	public float wave_ShowDuraion = 2f;

	public float destoryTime = 3.0f;

	public GameObject objFeedback;
	public GameObject objNextWave;

	public TweensPlayer tweensFeedback;
	public TweensPlayer tweensNextWave;

	public List<ParticleSystem> fxEffectList;
	public UISprite spriteFeedback;

	public UI_ImageNumFont imageNumFontWave;

	public enum EWaveFeedBackState
	{
		None,
		FeedBack,
		Wave,
	}

	private EWaveFeedBackState _feedBackState;

	private float _elapseTime = 0f;

	private bool _activeFeedbak = false;
	private bool _activeNextWave = false;

	public void Init( EWaveFeedBack feedbackType , int nextWave)
	{
		_elapseTime = 0f;

		// Starts at the wave stage; a non-empty sprite name for the grade moves it to the feedback
		// stage first.
		_feedBackState = EWaveFeedBackState.Wave;

		objFeedback.SetActive(false);
		if( objNextWave.activeSelf)
		{
			objNextWave.SetActive(false);
		}
		
		_activeFeedbak = false;
		_activeNextWave = false;

		string spriteName = FindSpriteName(feedbackType);
		if( !string.IsNullOrEmpty(spriteName))
		{
			spriteFeedback.spriteName = spriteName;
			spriteFeedback.MakePixelPerfect();
			_feedBackState = EWaveFeedBackState.FeedBack;
		}


		imageNumFontWave.CreateImageNumber(nextWave, imageNumFontWave.transform);

		// Cancelling a pending removal lets a UI that is already counting down be reused by
		// calling Init again.
		CancelInvoke("DestroySelf");
	}

	private void Update()
	{
		// Example with the defaults: feedback shows from 0 to 2 s, the wave number from 2 to 4 s,
		// and removal follows 3 s later at about 7 s. Time spent inactive is not counted.
		_elapseTime += this.gameObject.activeInHierarchy ?Time.deltaTime :0f;

		StateFeedBack();
		StateNextWave();
	}

	private void StateFeedBack()
	{
		if( _feedBackState != EWaveFeedBackState.FeedBack)
		{
			return;
		}

		if( !_activeFeedbak)
		{
			_activeFeedbak = true;
			objFeedback.SetActive(true);
			tweensFeedback.PlayTween_Children(UITweener.ActionType.Show,false);
			if( null != fxEffectList)
			{
				for( int index = 0; index < fxEffectList.Count; ++index)
				{
					fxEffectList[index].Play();
				}
			}
		}

		if( _elapseTime < feedback_ShowDuraion)
		{
			return;
		}

		// The timer restarts from zero, dropping any overshoot past the duration.
		_elapseTime = 0;
		_feedBackState = EWaveFeedBackState.Wave;
		tweensFeedback.PlayTween_Children(UITweener.ActionType.Hide,false);
	}

	private void StateNextWave()
	{
		if( _feedBackState != EWaveFeedBackState.Wave)
		{
			return;
		}

		if( !_activeNextWave)
		{
			_activeNextWave = true;
			objNextWave.SetActive(true);
			tweensNextWave.PlayTween_Children(UITweener.ActionType.Show,false);
		}
		if( _elapseTime < wave_ShowDuraion)
		{
			return;
		}
		_elapseTime = 0;
		_feedBackState = EWaveFeedBackState.None;

		tweensNextWave.PlayTween_Children(UITweener.ActionType.Hide,false);
		Invoke("DestroySelf", destoryTime);
	}

	public string FindSpriteName( EWaveFeedBack feedbackType)
	{
		switch( feedbackType )
		{
			case EWaveFeedBack.Good:
				{
					return spriteName_Good;
				}
			case EWaveFeedBack.Great:
				{
					return spriteName_Great;
				}
			case EWaveFeedBack.Exellent:
				{
					return spriteName_Exellent;
				}
			case EWaveFeedBack.Perfect:
				{
					return spriteName_Perfect;
				}
		}

		// Any other value gives an empty name, as does an unset sprite field, and the feedback
		// stage is then skipped.
		return string.Empty;
	}


	private void DestroySelf()
	{
		if( Singleton<UIManager>.IsExistInstance())
		{
			Singleton<UIManager>.Instance.DestroyUI(GDEUIType.DefWaveFeedback.ToString());
		}
	}

	#region Override

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Stops a scheduled removal from firing after destruction.
		CancelInvoke("DestroySelf");
	}

	#endregion

}
