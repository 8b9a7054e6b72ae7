/*
 * Moves a selector around a ring of gacha slots in three phases. Begin turns a set number of laps
 * along an animation curve. Loop steps one cell per moveInterval until Finish is requested. Finish
 * runs a second curve timed to stop on the chosen index. Play starts a round and Finish(index)
 * sets the target. AnimSkip jumps straight to the end, and ForceStop aborts the round. The phase
 * is kept in gachaAnimState, and the loop sound is tracked by loopSoundKey.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// duraion is the time in seconds for a phase, and the curve maps normalized time to progress along
/// totalDistance; the default curve is linear.
/// </summary>
[Serializable]
public class GachaAnim
{
    public int lapCount = 5;
    public float duraion = 2;
    public AnimationCurve curve = new AnimationCurve(new Keyframe[]
    {
        new Keyframe(0f, 0f),
        new Keyframe(1f, 1f)
    });
}

public class UIGachaAnimation : MonoBehaviour
{
    public UIPanel panel;
    public TweenAlpha twAlpha;
    public UI_ShopGacha shopGacha;
    public AudioClip audioGachaPlay_Normal;
    public AudioClip audioGachaPlay_Premium;

    public int itemCount;
    public float animCurveTime;
    public float elapsedTime;
    public float loopElapsedTime;
    public GachaAnimState gachaAnimState;
    [HideInInspector]
    public int curveIndex_begin;
    [HideInInspector]
    public bool useRandomCurve_begin;
    [HideInInspector]
    public List<GachaAnim> anim_BeginList;

    [HideInInspector]
    public int curveIndex_Finish;
    [HideInInspector]
    public bool useRandomCurve_Finish;
    [HideInInspector]
    public List<GachaAnim> anim_FinishList;

    public float selecterOffset = -20;
    public bool smoothFinish = true;
    [HideInInspector]
    public float moveInterval = 1;
    [HideInInspector]
    public float changeFinishTime = 2f;
    [HideInInspector]
    public float delay_FinishEvent = 1f; 
    [HideInInspector]
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    [HideInInspector]
    public List<EventDelegate> onFinished_Dealy = new List<EventDelegate>();

    private int totalDistance;
    private int finishedStartIndex;
    private int finishedIndex;
    /// <summary>
    /// currentIndex is -1 when no cell is selected, so the first NextMoveSelecter call always moves
    /// the selector.
    /// </summary>
    private int currentIndex = -1;
    private eGachaType _gachaType;

    private GachaAnim currentAnim_Bgine;
    private GachaAnim currentAnim_Finish;
    private GachaAnim emptyAnim = new GachaAnim();

    private bool skip;
    private bool reserveFinish;

    // 시작할 때 사운드만 멈추기위한 것.
    public float soundDelay = 0.2f;
    public float stopLoopDelay = 0.2f;
    public int loopSoundKey = -1;

    public void Play(eGachaType type)
    {
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }

        twAlpha.enabled = false;
        panel.alpha = 1;

        enabled = true;
        skip = false;
        elapsedTime = 0;
        loopElapsedTime = 0;
        animCurveTime = 0;
        _gachaType = type;

        gachaAnimState = GachaAnimState.Begin;
        Singleton<SoundManager>.Instance.PlaySE(SoundName.SE_ItemWheelUseStart);

        // Sound
        Invoke("PlayLoopSound", soundDelay);

        currentIndex = -1;
        // When the list is empty or no item is found, the fallback below uses emptyAnim: 5 laps, 2
        // seconds, linear curve.
        currentAnim_Bgine = useRandomCurve_begin ? anim_BeginList.FindItem_Random() : anim_BeginList.First();
        if (currentAnim_Bgine == null)
        {
            currentAnim_Bgine = emptyAnim;
        }
        // For example, 5 laps over 8 items gives a Begin phase that covers 40 cells.
        totalDistance = (currentAnim_Bgine.lapCount * itemCount);

        NextMoveSelecter(0);

        // 끝내기 이벤트
        CancelInvoke("DispatchFinishEvent");
    }

    // 사운드 재생
    public void PlayLoopSound()
    {
        SoundName soundName = SoundName.SE_ItemWheelNormalUsing;
        if (_gachaType == eGachaType.GachaType_Special)
        {
            soundName = SoundName.SE_ItemWheelRareUsing;
        }

        // The returned key is stored so StopLoop can stop this looping sound; -1 means no loop is
        // playing.
        loopSoundKey = Singleton<SoundManager>.Instance.PlaySoundStoppable(soundName, 1f, true);
    }

    public void Finish(int index)
    {
        finishedIndex = index;

        currentAnim_Finish = useRandomCurve_Finish ? anim_FinishList.FindItem_Random() : anim_FinishList.FindItem_Index(curveIndex_Finish);
        if (currentAnim_Finish == null)
        {
            currentAnim_Finish = emptyAnim;
        }

        // With smoothFinish on, the stop is deferred until the Loop phase has lasted
        // changeFinishTime; a request made during Begin waits until Loop starts.
        if (smoothFinish)
        {
            reserveFinish = true;
        }
        else
        {
            NeedFinish();
        }
    }

    public void ForceStop()
    {
        gameObject.SetActive(false);
        gachaAnimState = GachaAnimState.None;

        CancelInvoke("PlayLoopSound");
        CancelInvoke("StopLoop");
        // Stops a loop sound already playing, after both pending invokes have been cancelled so
        // neither can restart or repeat the work.
        StopLoop();

        // 끝내기 이벤트
        CancelInvoke("DispatchFinishEvent");
    }

    void NeedFinish()
    {
        this.reserveFinish = false;
        this.finishedStartIndex = this.currentIndex;
        this.animCurveTime = 0f;

        gachaAnimState = GachaAnimState.Finish;
        // Sets the distance so the curve ends exactly on finishedIndex. For example, with 5 laps,
        // 8 items, current 3 and target 6, the distance is 43, and Update lands on (43+3)%8 = 6.
        this.totalDistance = this.currentAnim_Finish.lapCount * this.itemCount + this.finishedIndex - this.currentIndex;

        if (this.stopLoopDelay > 0)
        {
            Invoke("StopLoop", this.stopLoopDelay);
        }
        else
        {
            StopLoop();
        }

        SoundName soundName = SoundName.SE_ItemWheelNormalEnd;
        if (_gachaType == eGachaType.GachaType_Special)
        {
            soundName = SoundName.SE_ItemWheelRareEnd;
        }
        Singleton<SoundManager>.Instance.PlaySE(soundName);
    }

    public void StopLoop()
    {
        if (loopSoundKey != -1)
        {
            Singleton<SoundManager>.Instance.StopSe(loopSoundKey);
            loopSoundKey = -1;
        }
    }

    public void AnimSkip()
    {
        if (gachaAnimState == GachaAnimState.None)
        {
            return;
        }

        // skip makes the finish event dispatch at once instead of after delay_FinishEvent.
        skip = true;

        if (gachaAnimState != GachaAnimState.Finish)
        {
            NeedFinish();
        }

        // Puts the Finish curve at its end, so the next Update places the selector on the target
        // and fires the events.
        animCurveTime = 1f;
    }

    void Update()
    {
        if (gachaAnimState == GachaAnimState.None)
        {
            return;
        }

        if (gachaAnimState == GachaAnimState.Begin)
        {
            animCurveTime = Mathf.Clamp01(animCurveTime + Time.deltaTime / currentAnim_Bgine.duraion);
            var curveValue = currentAnim_Bgine.curve.Evaluate(animCurveTime);

            // For example, with a total of 40 and a curve value of 0.5, distance is 20, which maps
            // to index 4 on 8 items.
            int distance = (int)(totalDistance * curveValue);
            NextMoveSelecter(distance % itemCount);

            if (animCurveTime >= 1f)
            {
                gachaAnimState = GachaAnimState.Loop;
            }
        }
        else if (gachaAnimState == GachaAnimState.Loop)
        {
            this.elapsedTime += Time.deltaTime;
            this.loopElapsedTime += Time.deltaTime;
            if (elapsedTime >= moveInterval)
            {
                // Steps one cell per moveInterval; NextMoveSelecter wraps an index equal to or
                // past itemCount back to 0.
                NextMoveSelecter(currentIndex + 1);
                elapsedTime = 0;
            }
            // loopElapsedTime measures how long the Loop phase has run, so the reserved finish
            // waits until changeFinishTime has passed.
            if (reserveFinish && this.loopElapsedTime >= this.changeFinishTime)
            {
                NeedFinish();
                this.loopElapsedTime = 0;
            }
        }

        else if (gachaAnimState == GachaAnimState.Finish)
        {
            animCurveTime = Mathf.Clamp01(animCurveTime + Time.deltaTime / currentAnim_Finish.duraion);
            var curveValue = currentAnim_Finish.curve.Evaluate(animCurveTime);

            int distance = (int)(totalDistance * curveValue);
            NextMoveSelecter((distance + finishedStartIndex) % itemCount);

            if (animCurveTime >= 1f)
            {
                gachaAnimState = GachaAnimState.None;

                // onFinished fires immediately; onFinished_Dealy fires after delay_FinishEvent
                // unless the animation was skipped or the delay is not positive.
                EventDelegate.Execute(this.onFinished);
                if (skip == false && delay_FinishEvent > 0)
                {
                    Invoke("DispatchFinishEvent", delay_FinishEvent);
                }
                else
                {
                    DispatchFinishEvent();
                }

                // Restarts the alpha tween, which Play disabled, to fade the selector after the
                // stop.
                twAlpha.ResetToBeginning();
                twAlpha.PlayForward();
            }
        }
    }

    // 끝내기 이벤트
    void DispatchFinishEvent()
    {
        EventDelegate.Execute(this.onFinished_Dealy);
    }

    void NextMoveSelecter(int newIndex)
    {
        if (newIndex >= itemCount)
        {
            newIndex = 0;
        }

        // Returning on an unchanged index keeps the move sound to one play per new cell.
        if (currentIndex == newIndex)
        {
            return;
        }

        // currentIndex is updated even when no slot is found, so the following steps still count
        // from it.
        currentIndex = newIndex;

        var gachaItemCell = shopGacha.FindGachaSlot(_gachaType, currentIndex);
        if (null == gachaItemCell)
        {
            return;
        }

        var pos = gachaItemCell.transform.position;
        this.transform.position = pos;
        // The selector sits at the slot's world position and is then shifted by selecterOffset on
        // its local Y axis.
        this.transform.AddLocalY(selecterOffset);

        AudioClip sound = _gachaType == eGachaType.GachaType_Normal ? audioGachaPlay_Normal : audioGachaPlay_Premium;
        Singleton<SoundManager>.Instance.PlaySeByAudioClip(sound);
    }
}
