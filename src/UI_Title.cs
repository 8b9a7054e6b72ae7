/*
 * Title screen that shows the tap-to-start collider and prompt. When terms of service are in use,
 * both stay off until UI_TermsService reports completion; otherwise they are enabled at once. Each
 * tap raises OnGameStartListener and adds a count to a CountInTimeLimitChecker built from the
 * debug activation settings.
 */
using UnityEngine;

public class UI_Title : UIBase
{
	public System.Action		OnGameStartListener;

	public UnityEngine.BoxCollider	collider;
	public GameObject				objTapToStart;
    public UILabel titleVersionLabel;

	private CountInTimeLimitChecker	_checker;

	public bool useTermsService = true;

	public int debugActivatorCheckCount = 2;
	public float debugActivatorLimitTime = 0.9f;

	public float duration = 1.0f;

	public void Awake()
	{
		// The checker is set up with the time limit and the count, which default to 0.9 seconds
		// and 2 taps.
		_checker = gameObject.AddComponent<CountInTimeLimitChecker>();
		_checker.Init(debugActivatorLimitTime, debugActivatorCheckCount);

		if (useTermsService)
		{
			collider.enabled = false;
			objTapToStart.SetActive(false);

			UI_TermsService.Open(OnNotify_TermsServiceComplete, duration);
		}
		else
		{
			OnNotify_TermsServiceComplete();
		}

	}

    public void Update()
    {
        // The version text is refreshed from GameFramework every frame while the label exists.
        if (titleVersionLabel != null)
        {
            titleVersionLabel.text = Singleton<GameFramework>.Instance.GetVersion();
        }
    }

	public void OnStartGame()
	{
		if (OnGameStartListener != null)
		{
			OnGameStartListener();
		}



		if (!_checker.AddCount())
		{
			return;
		}
	}

	public void FinishTouchToStart()
	{
		// Finish on the child prompt stops its next fade-in.
		UI_TouchToStart touchToStart = GetComponentInChildren<UI_TouchToStart>() as UI_TouchToStart;
		if (touchToStart != null)
		{
			touchToStart.Finish();
		}
	}

	public void OnNotify_TermsServiceComplete()
	{
		collider.enabled = true;
		objTapToStart.SetActive(true);
	}
	
}
