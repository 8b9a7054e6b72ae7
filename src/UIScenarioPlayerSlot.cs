/*
 * Fills one scenario slot from a StageData. It looks up the prologue and epilogue scenes, the
 * unlocked-stage record and the theme order. From these it sets the labels, the thumbnail, the
 * lock sprite and whether the two buttons are enabled. The button handlers pass the stored scene
 * to their listeners. OnDestroy removes OnDialogEnd from the dialog's before-end listener.
 * ShowDialogWithCinematic loads a scene's cinematic level before showing the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIScenarioPlayerSlot : MonoBehaviour
{
    public UITexture textureStageThumbnail;
    
    public UILabel labelBookNumber;
    public UILabel labelChapter;
    public UILabel labelChapterTitle;
    public UILabel labelStoryLine;

    public UISprite spriteLock;
    
    public UIButton buttonPrologue;
    public UIButton buttonEpilogue;

    StageData _stageData;
    SceneData _sceneDataPrologue;
    SceneData _sceneDataEpilogue;

    cUnlockedStageInfo _unlockedStageInfo;

    public System.Action<SceneData> OnPrologueListener;
    public System.Action<SceneData> OnEpilogueListener;

    public System.Action OnScenarioEndListener;

    bool _loadCinematicScene;
    
    public void SetSceneData(StageData stageData)
    {
        _stageData = stageData;

        // Both scene lookups run even when an ID is 0. The zero checks at the end of SetSceneData
        // only affect the buttons.
        _sceneDataPrologue = Singleton<ScenarioDataManager>.Instance.GetSceneDataByID(stageData.startScenarioChapterID, stageData.startScenarioSceneID);
        _sceneDataEpilogue = Singleton<ScenarioDataManager>.Instance.GetSceneDataByID(stageData.endScenarioChapterID, stageData.endScenarioSceneID);

        _unlockedStageInfo = Singleton<PlayDataManager>.Instance.GetUnlockedStageInfo(_stageData.id);

        // The theme's order fills the book-number label. The stage's own orderId fills the chapter
        // label.
        int orderId = Singleton<GameDataManager>.Instance.ThemeTable.GetThemeDataByStageId(_stageData.id).themeOrder;

        // The label's own text ID supplies the format template, for example a "{0}" template with
        // orderId 3 gives "3".
        labelBookNumber.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(labelBookNumber.GetTextId()), orderId);
        labelChapter.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(labelChapter.GetTextId()), _stageData.orderId);
        
        // The thumbnail is loaded only when a name is set. Otherwise the texture already on the
        // slot stays.
        if(0 != _stageData.mapThumbnail.Length)
            textureStageThumbnail.mainTexture = ProjectA.Util.ResourceLoad<Texture>(Singleton<GameFramework>.Instance.GetResourceType(), "5.Textures/3.UI/Scenario/Background/Thumbnail/" + _stageData.mapThumbnail);

        // A null record marks the stage as locked, and the else branch disables both buttons and
        // shows the lock sprite.
        if (null != _unlockedStageInfo)
        {
            // A positive best clearing type reveals the real story line and enables the epilogue.
            // Otherwise text 10310 is formatted with the stage order.
            if (0 < _unlockedStageInfo.bestClearingTypeEver)
                labelStoryLine.text = _stageData.storyLine;
            else
                labelStoryLine.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(10310), _stageData.orderId);

            labelChapterTitle.gameObject.SetActive(0 != _unlockedStageInfo.bestClearingTypeEver);

            if (0 != _unlockedStageInfo.bestClearingTypeEver)
                labelChapterTitle.text = _stageData.name;

            spriteLock.gameObject.SetActive(false);
            buttonPrologue.isEnabled = true;
            buttonEpilogue.isEnabled = 0 < _unlockedStageInfo.bestClearingTypeEver;
        }
        else
        {            
            labelStoryLine.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(10310), _stageData.orderId);
            labelChapterTitle.text = string.Empty;

            buttonPrologue.isEnabled = false;
            buttonEpilogue.isEnabled = false;
            spriteLock.gameObject.SetActive(true);
        }

        // These checks run after the lock branch, so a scene ID of 0 disables its button even on
        // an unlocked stage.
        if (0 == _stageData.startScenarioSceneID)
        {
            buttonPrologue.isEnabled = false;
        }

        if (0 == _stageData.endScenarioSceneID)
        {
            buttonEpilogue.isEnabled = false;
        }
    }

    /// <summary>
    /// The listener receives the prologue scene before ShowScenario is called with it.
    /// </summary>
    public void OnShowPrologue()
    {
        if (null != OnPrologueListener)
            OnPrologueListener(_sceneDataPrologue);

        ShowScenario(_sceneDataPrologue);
    }

    public void OnShowEpilogue()
    {
        if (null != OnEpilogueListener)
            OnEpilogueListener(_sceneDataEpilogue);

        ShowScenario(_sceneDataEpilogue);
    }

    void ShowScenario(SceneData sceneData)
    {
    }

    void OnDialogEnd()
    {
        if (null != OnScenarioEndListener)
            OnScenarioEndListener();
    }

    void OnDestroy()
    {
        // IsExistInstance is checked first, so the unsubscribe is skipped when no UIManager
        // exists.
        if (Singleton<UIManager>.IsExistInstance() &&
            null != Singleton<UIManager>.Instance.Dialog)
        {
            Singleton<UIManager>.Instance.Dialog.dialogBeforeEndListener -= OnDialogEnd;
        }
    }

    /// <summary>
    /// Branches on the resource type. In-house builds load the cinematic scene through
    /// SceneManager, while other builds load it from the asset bundle path built from "scene" and
    /// the scene name. Only after the load finishes is any existing dialog destroyed and
    /// Dialog.Show called.
    /// </summary>
    IEnumerator ShowDialogWithCinematic(SceneData sceneData)
    {
        if(ProjectA.ResourceType.InHouse == Singleton<GameFramework>.Instance.GetResourceType())
        {
            AsyncOperation syncOper = Singleton<SceneManager>.Instance.LoadSceneAsync(sceneData.cinematicSceneName, true);
            yield return syncOper;
        }
        else
        {
            AssetBundleLoadOperation syncOper = AssetBundleManager.LoadLevelAsync(ProjectA.Util.GetAssetBundlePath("scene", sceneData.cinematicSceneName), sceneData.cinematicSceneName, true);
            yield return syncOper;
        }

        if (null != Singleton<UIManager>.Instance.Dialog)
        {
            Singleton<UIManager>.Instance.DestroyDialog();
        }

        Singleton<UIManager>.Instance.Dialog.Show(sceneData, true);
    }
}
