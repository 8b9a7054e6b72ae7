/*
 * Cinematic overlay: Start stops the background music. Skipping, also triggered by the Android
 * back button, which it reports as handled, sets the option game info flag, loads the lobby scene,
 * reactivates the game camera, removes this UI and calls SkillAll on any CinematicPlayer. On
 * destroy it resets the time scale if a time manager still exists.
 */
#region

using UnityEngine;

#endregion

public class UI_Cinematic : UIBase
{
	public void OnSkip()
    {
		Singleton<PlayDataManager>.Instance.OpenOptionGameInfo = true;
        Singleton<SceneManager>.Instance.LoadSceneByName(Singleton<SceneManager>.Instance.settingVariable.lobbySceneName);
		
		Camera gameCamera = Singleton<CameraManager>.Instance.GetGameCamera();
		if (gameCamera) gameCamera.gameObject.SetActive(true);

		Singleton<UIManager>.Instance.DestroyUI("Cinematic");

        CinematicPlayer cinematicPlayer = FindObjectOfType<CinematicPlayer>();
        if (null != cinematicPlayer)
        {
            cinematicPlayer.SkillAll();
        }
    }

	// Use this for initialization
	public void Start ()
    {
		Singleton<SoundManager>.Instance.StopBGM(false);
    }

	public override bool AndroidBackButton()
	{
		OnSkip();
		return true;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (Singleton<TimeManager>.IsExistInstance())
		{
			Singleton<TimeManager>.Instance.ResetTimeScale();
		}
	}
}
