/*
 * Waits for the stage-enter screen to register the item at registerItemIndex. Each
 * registerItemEvent overwrites the flag, so only a matching index passes. On a match the handler
 * unsubscribes at once and, if removeEffectKey is set, removes and destroys that tutorial effect
 * through TutorialManager. Until the condition passes, UpdateCondition keeps enabling touch on the
 * tutorial background.
 */
using System;
using UnityEngine;

public class TutorialConditionStageEnterRegisterItem : TutorialCondition
{
    public int registerItemIndex;

    public bool sucess;

    /// <summary>
    /// The value -1 means no effect to remove. A value of 0 or more names an effect key registered
    /// with TutorialManager, such as the one used by TutorialFunctionArrowEffect.
    /// </summary>
    public int removeEffectKey = -1;

    public override void Init()
    {
        this.AddEvent();
    }

    public override bool UpdateCondition()
    {
        if (!this.sucess && Singleton<UIManager>.Instance.GetUI("TutorialBG") != null)
        {
            Singleton<UIManager>.Instance.GetUI<UI_TutorialBG>("TutorialBG")._touchEnable = true;
        }
        return this.sucess;
    }

    public void AddEvent()
    {
        if (!Singleton<UIManager>.IsExistInstance())
        {
            return;
        }
        if (Singleton<UIManager>.Instance.GetUI("StageEnter") == null)
        {
            return;
        }
        Singleton<UIManager>.Instance.GetUI<UI_StageEnter>("StageEnter").registerItemEvent -= this.OnNotify_RegisterItem;
        Singleton<UIManager>.Instance.GetUI<UI_StageEnter>("StageEnter").registerItemEvent += this.OnNotify_RegisterItem;
    }

    public void RemoveEvent()
    {
        if (!Singleton<UIManager>.IsExistInstance())
        {
            return;
        }
        if (Singleton<UIManager>.Instance.GetUI("StageEnter") == null)
        {
            return;
        }
        Singleton<UIManager>.Instance.GetUI<UI_StageEnter>("StageEnter").registerItemEvent -= this.OnNotify_RegisterItem;
    }

    public void OnNotify_RegisterItem(int itemIndex)
    {
        this.sucess = (this.registerItemIndex == itemIndex);
        if (this.sucess)
        {
            // Unsubscribing here stops a later registration of another index from turning the flag
            // false again.
            this.RemoveEvent();
            if (this.removeEffectKey > -1)
            {
                // The object is fetched before RemoveEffect, so it is still held when its key is
                // dropped and can then be destroyed.
                GameObject effect = Singleton<TutorialManager>.Instance.GetEffect(this.removeEffectKey);
                Singleton<TutorialManager>.Instance.RemoveEffect(this.removeEffectKey);
                UnityEngine.Object.Destroy(effect);
            }
        }
    }

    private void OnDestroy()
    {
        this.RemoveEvent();
    }
}
