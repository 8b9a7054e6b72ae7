/*
 * Runs the legion level-up popup. Awake starts the show tweens and activates the popup camera.
 * Init fills in the final level and cost with their increases and shows the previous grade's
 * icons. If the grade changed, PlayGradeUp swaps in the new grade before hiding; otherwise the
 * hide tween starts after destroyTime. OnNotify_Close destroys the popup through UIManager, and
 * OnDestroy reports the notice as finished and deactivates the camera opened in Awake.
 */
using UnityEngine;
using System.Collections;

public class UI_LegionLevelUp : UIBase {
    public UITexture textureIcon;
    public UITexture textureCoverIcon;
    public UITexture textureFinalIcon;
    public UITexture textureFinalCoverIcon;
    public UILabel labelLevel;
    public UILabel labelLevel_Inc;
    public UILabel labelCost;
    public UILabel labelCost_inc;
    public UILabel labelGradeUp;
    public TweensPlayer tweensPlayer;
    public GameObject objGradeUpFx;
    public TweenAlpha twAlpha_ChangeInfo;
    public float destroyTime = 2f;

    private void Awake() {
        tweensPlayer.PlayTween_Children(UITweener.ActionType.Show, false);
        if (Singleton<UIManager>.IsExistInstance()) {
            Singleton<UIManager>.Instance.uiPopupCameraHandler.Active();
        }
    }

    public void Init(int prevLevel, int finalLevel) {
        // level setting
        int level_inc = ProjectA.Util.MinusToZero(finalLevel - prevLevel);
        labelLevel.text = finalLevel.ToString();
        labelLevel_Inc.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(5194, new object[1] { level_inc }); //+{0}
        // cost setting
        int prevLegionCost = CastleDefenseUtil.CalcMaxCost(prevLevel);
        int finalLegionCost = CastleDefenseUtil.CalcMaxCost(finalLevel);
        int cost_inc = ProjectA.Util.MinusToZero(finalLegionCost - prevLegionCost);
        labelCost.text = finalLegionCost.ToString();
        labelCost_inc.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(5194, new object[1] { cost_inc });
        // grade setting
        var prevGradeData = Singleton<GameDataManager>.Instance.CombatGradeDataHandler.FIndLeagueGrade(prevLevel);
        var finalGradeData = Singleton<GameDataManager>.Instance.CombatGradeDataHandler.FIndLeagueGrade(finalLevel);
        InitGradeInfo(prevGradeData);
        // The fx, final icon and grade-up label start hidden so that only PlayGradeUp reveals
        // them.
        InitGradeUp();
        // Grade data are compared as references. If either lookup fails, or both levels map to the
        // same grade, no grade animation runs.
        if (prevGradeData != null && finalGradeData != null && prevGradeData != finalGradeData) {
            labelGradeUp.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10216, new object[1] { finalGradeData.name });
            StartCoroutine(PlayGradeUp(finalGradeData));
        } else {
            Invoke("PlayHide", destroyTime);
        }
    }

    void InitGradeInfo(CombatGradeData gradeData) {
        if (gradeData == null) return;
        textureIcon.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(gradeData.icon);
        textureCoverIcon.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(gradeData.coverIcon);
    }

    void InitGradeUp(){
        objGradeUpFx.SetActive(false);
        textureFinalIcon.gameObject.SetActive(false);
        labelGradeUp.transform.parent.gameObject.SetActive(false);
    }

    IEnumerator PlayGradeUp(CombatGradeData finalGradeData)
    {
        // Timeline: after 1s the old icon fades over 0.5s and the fx starts, 0.2s later the new
        // icons appear, 0.2s after that the label appears, and destroyTime later the popup hides.
        // With the default that is 3.4s in total.
        yield return new WaitForSeconds(1f);
        TweenAlpha.Begin(textureIcon.gameObject, 0.5f, 0);
        objGradeUpFx.SetActive(true);
        twAlpha_ChangeInfo.ResetToBeginning();
        twAlpha_ChangeInfo.PlayForward();
        yield return new WaitForSeconds(0.2f);
        textureFinalIcon.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(finalGradeData.icon);
        textureFinalCoverIcon.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(finalGradeData.coverIcon);
        textureFinalIcon.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        labelGradeUp.transform.parent.gameObject.SetActive(true);
        yield return new WaitForSeconds(destroyTime);
        PlayHide();
    }

    void PlayHide() {
        tweensPlayer.PlayTween_Children(UITweener.ActionType.Hide, false);
    }

    void DestroySelf() {
        Singleton<UIManager>.Instance.DestroyUI("LegionLevelUp");
    }

    // Called from TweensPlayer
    public void OnNotify_Close() {
        DestroySelf();
    }

    /// <summary>
    /// Runs whichever path destroyed the popup and balances the camera activation in Awake; each
    /// manager is called only when its instance exists.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        if (Singleton<NoticeFlowManager>.IsExistInstance()) {
            Singleton<NoticeFlowManager>.Instance.NoticeFinished(NoticeType.LegionLevelUp);
        }
        if (Singleton<UIManager>.IsExistInstance()) {
            Singleton<UIManager>.Instance.uiPopupCameraHandler.Deactive();
        }
    }
}
