/*
 * Runs the splash scene: it spawns the splash UI, waits four seconds, plays the opening movie on
 * first launch only, then loads the Title scene. Start is a coroutine that polls isMovieFinish,
 * which OnMovieEnd sets when the player reports the end or Escape skips playback. A PlayerPrefs
 * flag records that the movie was seen, and Fade animates the alpha of the UI_Loading panel inside
 * the spawned UI.
 */
using UnityEngine;
using System.Collections;

public class PreTitle : MonoBehaviour
{
	private bool isPlayOpeningMovie;
	private bool isMovieFinish;
	private GameObject uiManagerObj;
	private MediaPlayerCtrl mediaPlayerCtrl;
	private UI_SplashLoading uiSplashLoading;

	// Use this for initialization
	private IEnumerator Start()
	{
    // Any nonzero stored value means the movie has already been shown.
    isPlayOpeningMovie = PlayerPrefs.GetInt("SavePlayOpeningMovie", 0) != 0;

		//ムービー起動状態を取得

		GameObject uiManagerPrefab = Resources.Load("1.Prefabs/5.UI/UI_Splash") as GameObject;

		uiManagerObj = GameObject.Instantiate(uiManagerPrefab) as GameObject;

		mediaPlayerCtrl = uiManagerObj.GetComponentInChildren<MediaPlayerCtrl>();
		uiSplashLoading = uiManagerObj.GetComponent<UI_SplashLoading>();

		uiSplashLoading.skip.SetActive(false);

		yield return new WaitForSeconds(4);

		if (!isPlayOpeningMovie)
		{
            uiSplashLoading.skip.SetActive(true);

            // Fading in lowers the overlay alpha from 1 to 0, uncovering the movie.
            StartCoroutine(Fade(true, 0.3f));

            if (mediaPlayerCtrl != null)
            {
                mediaPlayerCtrl.OnEnd += OnMovieEnd;
                mediaPlayerCtrl.Play();
            }
		}
		else
		{
			isMovieFinish = true;
		}

		while (!isMovieFinish)
		{
			yield return null;
		}

		uiSplashLoading.skip.SetActive(false);

		yield return new WaitForSeconds(1.5F);

		// The flag is saved only after the movie ends or is skipped, so quitting earlier replays
		// it next launch.
		PlayerPrefs.SetInt("SavePlayOpeningMovie", 1);

		AsyncOperation async = Application.LoadLevelAsync("Title");
		yield return async;

		//ロゴの削除
		Destroy(uiManagerObj);
	}

	public void OnMovieEnd()
	{
		mediaPlayerCtrl.Stop();

		isMovieFinish = true;

		// Fading out raises the overlay back to opaque before the scene switch.
		StartCoroutine(Fade(false, 0.3f));
	}

	private IEnumerator Fade(bool fadeIn, float duration)
	{
		Transform fadeImage = uiManagerObj.transform.FindChild("UI_Loading");
		UIPanel uiPanel = fadeImage.GetComponent<UIPanel>();

		float time = 0;

		// Alpha changes linearly over unscaled time, so it still runs when timeScale is 0; with
		// duration 0.3 and time 0.15, alpha is 0.5 either way.
		while (duration > time)
		{
			if (fadeIn)
			{
				uiPanel.alpha = Mathf.Clamp01(1 - time / duration);
			}
			else
			{
				uiPanel.alpha = Mathf.Clamp01(time / duration);
			}

			time += Time.unscaledDeltaTime;

			yield return null;
		}

		// The loop stops short of the end value, so the final alpha is set here.
		if (fadeIn)
		{
			uiPanel.alpha = 0;
		}
		else
		{
			uiPanel.alpha = 1;
		}
	}

	// Update is called once per frame
	private void Update()
	{
		// Escape skips the movie only while it is playing, going through the same path as a
		// natural end.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (mediaPlayerCtrl != null && mediaPlayerCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
				OnMovieEnd();
		}
	}
}
