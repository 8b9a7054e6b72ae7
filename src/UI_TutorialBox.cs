/*
 * A tutorial message box that steps through an array of entries, each with a text id, an image and
 * a visible time. Init turns the visible times into running totals and shows the first entry.
 * While the box is open, Init hides the pause button and scenario pause menu and turns off
 * power-gauge touch, remembering which of these it changed; OnDestroy restores only those and
 * unfreezes the time scale. Update moves to the next entry based on unscaled elapsed time. The
 * layout is either worked out from the image and label sizes on every change or, with
 * dontRecalcPos, once in Init. Touching the box destroys it and then calls endListener.
 */
using UnityEngine;

public class UI_TutorialBox : UIBase
{
    public UILabel labelTitle;
	public UILabel labelDesc;
	public UISprite spriteTitleBg;
	public UISprite spriteBg;

	public UISprite spriteBlackShadow;

	public UITexture textureImage;

	public float centerVertMargine;

	public bool visibleBlackShadow;

	public int fixWidth;				// 설정하면 고정 폭이 정해진다
	public int fixHeight;

	/// <summary>
	/// When true, the layout is worked out once in Init; when false, every SetData recomputes it.
	/// </summary>
	public bool dontRecalcPos;

	/// <summary>
	/// Records whether Init turned these off, so OnDestroy restores only what was changed.
	/// </summary>
	private bool _powerGaugeTouchEnabled = false;
	private bool _pauseButtonEnabled = false;
	private bool _pauseMenuEnabled = false;

	public float horMargine = 60;
	public float topMargine = 30;
	public float bottomMargine = 46;
	public float bottomShadowMargine = 20;

	[HideInInspector]
	public TutorialBoxData[] tutorialBoxDataArray = null;

	public System.Action endListener = null;


    private float _elapsedTime = 0f;
	private int _imageIndex = 0;

	public void Init()
    {
		// With no entries the image is cleared and nothing else runs, including the time-scale
		// freeze and the hiding of other UI.
		if( tutorialBoxDataArray == null || tutorialBoxDataArray.Length == 0)
		{
			textureImage.mainTexture = null;
			return;
		}


		// 텀 재설정
		float nowTerm = 0.0f;
		for( int i = 0; i < tutorialBoxDataArray.Length; i++)
		{

			var tutorData = tutorialBoxDataArray[i];
			nowTerm += tutorData.visibleTime;
			// E.g. visible times 2, 3 and 4 give accumulated times 2, 5 and then MaxValue for the
			// last entry, so the last entry stays up until the box is closed.
			tutorData.accumTime = nowTerm;

			// 마지막거는 무지막지하게 해주는게 맘 편함
			if( i == tutorialBoxDataArray.Length - 1)
				tutorData.accumTime = float.MaxValue;
		}


		_imageIndex = 0;
		SetData(0);

		if(dontRecalcPos)
		{
			// Runs after SetData so the first texture is already set when sizes are measured.
			AdjustSize();
		}
		_elapsedTime = 0f;

		spriteBlackShadow.gameObject.SetActive (visibleBlackShadow);

		// PowerGauge touch 막는 처리
		if (null == Singleton<UIManager>.Instance.GetUI("PowerGauge3"))
		{
			_powerGaugeTouchEnabled = false;
		}
		else
		{
			_powerGaugeTouchEnabled = Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3").GetEnableTouch();
		}

		_pauseButtonEnabled = null != Singleton<UIManager>.Instance.GetUI("PauseButton");
		_pauseMenuEnabled = null != Singleton<UIManager>.Instance.GetUI("ScenarioPause");

		if (_powerGaugeTouchEnabled)
		{
			Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3").SetEnableTouch(false);
		}

		if (_pauseButtonEnabled)
		{
			Singleton<UIManager>.Instance.GetUI<UI_PauseButton>("PauseButton").Hide();
		}

		if (_pauseMenuEnabled)
		{
			Singleton<UIManager>.Instance.GetUI<UI_ScenarioPause>("ScenarioPause").Hide();
		}

		Singleton<PlayDataManager>.Instance.FreezeTimeScale = true;
    }

	private void SetLabel(string text)
	{
		if( string.IsNullOrEmpty(text))
		{
			return;
		}

		if( "0" == text)
		{
			return;
		}

		// int.Parse throws on text that is not a number; "0" and empty text keep the current
		// label.
		var descIndedx = int.Parse(text);
		labelDesc.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(descIndedx);
	}

	private void SetTexture(Texture2D texture)
	{
		if( null == texture)
		{
			return;
		}

		// Skipping the same texture avoids running MakePixelPerfect again, which resets the image
		// to its native size.
		if( texture .Equals( textureImage.mainTexture))
		{
			return;
		}

		textureImage.mainTexture = texture;
		textureImage.MakePixelPerfect();
	}

	private void AdjustSize()
    {
		// Width is the image width plus horMargine on each side. Height stacks the title, margins,
		// image and description, e.g. title 60, margins 30+46+20, centerVertMargine 10, image 200
		// and label 80 give 446.
		float w = textureImage.mainTexture.width + horMargine * 2.0f;
		float h = spriteTitleBg.height + topMargine + bottomMargine + bottomShadowMargine + 
			centerVertMargine + textureImage.mainTexture.height + labelDesc.height;

		if( fixWidth != 0)
		{
			w = fixWidth;
		}

		if(fixHeight != 0)
		{
			h = fixHeight;
		}

		spriteBg.width = (int)w;
		spriteBg.height = (int)h;

		// Positions are measured down from the top edge at h/2: the title sits flush at the top,
		// the image is topMargine below it, and the description is centerVertMargine below the
		// image.
		spriteTitleBg.transform.localPosition = new Vector3(0, (h / 2.0f) - (spriteTitleBg.height / 2.0f), 0);
		textureImage.transform.localPosition = new Vector3(0, (h / 2.0f) - spriteTitleBg.height - topMargine - (textureImage.mainTexture.height / 2.0f), 0);
		labelDesc.transform.localPosition = new Vector3(0, textureImage.transform.localPosition.y - textureImage.mainTexture.height / 2.0f - centerVertMargine  - labelDesc.height/ 2.0f, 0);
    }
	
    private void Update()
	{
		if (tutorialBoxDataArray == null || tutorialBoxDataArray.Length == 0) 
		{
			return;
		}

		// Once the last entry is showing nothing else can change, so the timer stops counting.
		if (_imageIndex == tutorialBoxDataArray.Length - 1) 
		{
			return;
		}
		
		_elapsedTime += TimeManager.GetUnscaledDeltaTime();

		// 루프를 돌며 경과시간에 따라 맞는 인덱스를 찾음
		int index = 0;
		// Counts the entries whose accumulated time has passed, e.g. with totals 2, 5 and MaxValue
		// and 3.1 s elapsed the index is 1; a long frame can jump over entries.
		foreach( var tutorData in tutorialBoxDataArray)
		{
			if( _elapsedTime < tutorData.accumTime)
				break;

			index++;
		}

		// 변화 없으면 별도 처리 안 함
		if (_imageIndex == index) 
		{
			return;
		}

		// 순환 재생이 아니다.
		SetData(index);
		_imageIndex = index;
	}

	private void SetData(int index)
	{
		SetLabel(tutorialBoxDataArray[index].tutorialText);
		SetTexture(tutorialBoxDataArray[index].texture);

		// dontRecalcPos 옵션 켜져있다, 창 크기에 상관없이 위치는 baseline 에 있다
		//		- dontRecalcPos == true			: Edit Inspector 에서 수동으로 예쁘게 정리해놓음
		//		- dontRecalcPos == false		: 코드에서 수동으로 계산
		if (!dontRecalcPos)
		{
			AdjustSize();
		}
	}

	public void OnTouch()
	{
		Singleton<UIManager>.Instance.DestroyUI("TutorialBox");
		if (endListener != null) 
		{
			endListener();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (_powerGaugeTouchEnabled)
		{
			// Each restore looks the UI up again, since it may have been closed while the box was
			// open.
			if (null != Singleton<UIManager>.Instance.GetUI("PowerGauge3"))
			{
				Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3").SetEnableTouch(true);
			}
		}

		if (_pauseButtonEnabled)
		{
			if (null != Singleton<UIManager>.Instance.GetUI("PauseButton"))
			{
				Singleton<UIManager>.Instance.GetUI<UI_PauseButton>("PauseButton").Show(UI_PauseButton.ePauseButtonType.Pause);
			}
		}

		if (_pauseMenuEnabled)
		{
			if (null != Singleton<UIManager>.Instance.GetUI("ScenarioPause"))
			{
				Singleton<UIManager>.Instance.GetUI<UI_ScenarioPause>("ScenarioPause").Show();
			}
		}

		Singleton<PlayDataManager>.Instance.FreezeTimeScale = false;
	}
}
