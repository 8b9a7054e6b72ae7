/*
 * Reconfigures the stage-enter background panel. It sets the clipping mode, supplies a mask
 * texture when that mode is TextureMask, and adds offset and clip-region tweens copied from
 * template tweens assigned in the inspector.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionStageEnterBGPanelAdjust : TutorialFunction
{
    public UIDrawCall.Clipping clipping;

    public Texture2D textureMask;

    public TweenPanelOffset tweenOffset;

    public TweenPanelClipRegion tweenClipRegion;
    protected override void OnUpdateFunction()
    {
        UI_StageEnter stageEnter = Singleton<UIManager>.Instance.GetUI<UI_StageEnter>("StageEnter");
        if (null == stageEnter)
            return;

        stageEnter.panelBackGround.clipping = clipping;

        if (UIDrawCall.Clipping.TextureMask == clipping)
        {
            stageEnter.panelBackGround.clipTexture = textureMask;
        }

        if (null != tweenOffset)
        {
            // AddComponent creates a fresh tweener on every run; the template's from and to values
            // are copied, then its shared settings.
            TweenPanelOffset tween = stageEnter.panelBackGround.gameObject.AddComponent<TweenPanelOffset>();
            tween.from = tweenOffset.from;
            tween.to = tweenOffset.to;

            DefaultTweenCopy(tween, tweenOffset);
        }

        if (null != tweenClipRegion)
        {
            TweenPanelClipRegion tween = stageEnter.panelBackGround.gameObject.AddComponent<TweenPanelClipRegion>();
            tween.from = tweenClipRegion.from;
            tween.to = tweenClipRegion.to;

            DefaultTweenCopy(tween, tweenClipRegion);
        }
    }

    /// <summary>
    /// Copies the timing and playback settings shared by every UITweener from targetTween onto
    /// tween; from and to are left to the caller.
    /// </summary>
    public void DefaultTweenCopy(UITweener tween, UITweener targetTween)
    {
        tween.delay = targetTween.delay;
        tween.duration = targetTween.duration;
        tween.style = targetTween.style;
        tween.method = targetTween.method;
        tween.actionType = targetTween.actionType;
        tween.ignoreTimeScale = targetTween.ignoreTimeScale;
        tween.enableFromValue = targetTween.enableFromValue;
    }



}
