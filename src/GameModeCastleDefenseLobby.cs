/*
 * Sets up the castle defense lobby. It registers a scene-leave handler and creates the lobby UI,
 * plus a global menu in castle defense mode. Exit destroys both UIs and removes the handler.
 */
using UnityEngine;

public class GameModeCastleDefenseLobby : GameModeBase
{
	protected override void OnInit()
	{
		base.OnInit();
		
		// Removing before adding keeps a single subscription even if Init runs twice.
		Singleton<SceneManager>.Instance.OnLeaveSceneEventListener -= OnLeaveScene;
		Singleton<SceneManager>.Instance.OnLeaveSceneEventListener += OnLeaveScene;
		
        initUI();
	}
	
	public override void Exit()
	{
		base.Exit();
		
		Singleton<UIManager>.Instance.DestroyUI("CastleDefenseLobby");
		Singleton<UIManager>.Instance.DestroyUI("GlobalMenu");
		
		Singleton<SceneManager>.Instance.OnLeaveSceneEventListener -= OnLeaveScene;
	}

	void OnLeaveScene()
	{

	}
	
	void initUI()
	{
		Singleton<UIManager>.Instance.CreateUI("CastleDefenseLobby", true);
        // The global menu is created only if none exists, and goes under the top static UI.
        if (null == Singleton<UIManager>.Instance.GetUI("GlobalMenu"))
		{
			UI_GlobalMenu uiGlobalMenu = 
                Singleton<UIManager>.Instance.CreateUI<UI_GlobalMenu>("GlobalMenu", true, true, Singleton<UIManager>.Instance.topStaticUI.transform);
			uiGlobalMenu.SetMode(UI_GlobalMenu.Mode.CastleDefense);
		}
	}
}
