/*
 * Starts a battle by initializing the stage first. When no scenario should play, it plays the
 * stage BGM directly. Otherwise it runs the tutorial object if the scene has one, or plays the
 * scenario dialog with that BGM.
 */
using UnityEngine;
using ProjectA;

public class GameModeBattle : GameModeBase
{
    protected override void OnInit()
    {
        base.OnInit();
        
        Singleton<StageManager>.Instance.Init();

        ScenarioSetup scenarioSetup = Singleton<StageManager>.Instance.GetScenarioSetup();
       
        if (IsPlayableScenario(scenarioSetup) == false)
        {
            Singleton<SoundManager>.Instance.PlayBGM(Singleton<StageManager>.Instance.stageSettingVariable.bgm, 0);
        }
        else
        {
            // The tutorial object is found by its exact scene name; when present it replaces the
            // scenario dialog.
            GameObject tutorialObject = GameObject.Find("TutorialObject1");

            if (null != tutorialObject)
            {
                Singleton<TutorialManager>.Instance.StopTutorial = false;
                TutorialObject to = tutorialObject.GetComponent<TutorialObject>();
                to.Execute();
            }
            else
            {
                Singleton<UIManager>.Instance.PlayScenarioDialog(scenarioSetup, Singleton<StageManager>.Instance.stageSettingVariable.bgm, DialogComplete);
            }
        }
    }

    /// <summary>
    /// Callback handed to the scenario dialog; it does nothing.
    /// </summary>
    private void DialogComplete()
    {
    }

    private bool IsPlayableScenario(ScenarioSetup setup)
    {
        // The scenario is skipped when turned off, or when the loaded level is the restart scene,
        // so a restart goes straight to the BGM.
        if (setup.playScenario == false || Singleton<UIManager>.Instance.RestartSceneName.Equals(Application.loadedLevelName))
        {
            return false;
        }

        // A scenario already played, by chapter and scene id, is not shown again.
        if (Singleton<PlayDataManager>.Instance.WasPlayedScenario(setup.chapterID, setup.sceneID))
        {
            return false;
        }

        return true;
    }
}
