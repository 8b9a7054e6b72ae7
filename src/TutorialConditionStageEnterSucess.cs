/*
 * Latches true once the bookshelf reports a stage entry. Init subscribes on UI_BookShelf.Instance
 * directly, so the bookshelf must exist by then. While waiting, UpdateCondition re-enables touch
 * on the tutorial background on each call.
 */
using UnityEngine;

public class TutorialConditionStageEnterSucess : TutorialCondition
{
    public bool sucess;

    public override void Init()
    {
        UI_BookShelf.Instance.OnStageEnterListener += this.OnNotify_StageEnter;
    }

    public override bool UpdateCondition()
    {
        if (this.sucess)
        {
            return true;
        }
        if (Singleton<UIManager>.Instance.GetUI("TutorialBG") != null)
        {
            Singleton<UIManager>.Instance.GetUI<UI_TutorialBG>("TutorialBG")._touchEnable = true;
        }
        return false;
    }

    public void OnNotify_StageEnter()
    {
        this.sucess = true;
    }

    public void OnDestroy()
    {
        if (UI_BookShelf.IsExistInstance())
        {
            UI_BookShelf.Instance.OnStageEnterListener -= this.OnNotify_StageEnter;
        }
    }
}
