/*
 * Game mode whose initialization runs the base setup, then loads the title scene named in the
 * scene manager's settings.
 */
using UnityEngine;

public class GameModeInitialize : GameModeBase
{	
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void OnInit()
	{
		base.OnInit();
		Singleton<SceneManager>.Instance.LoadSceneByName(Singleton<SceneManager>.Instance.settingVariable.titleSceneName);
	}	
}
