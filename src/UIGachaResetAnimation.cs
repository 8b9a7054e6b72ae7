/*
 * Scrolls a clipped gacha list through a reset animation. Play eases the view by moveRange along
 * the begin curve, and Loop then scrolls at moveSpeed. SetList starts a coroutine that waits for
 * Loop, sends every new GachaInfo through onChangeGachaInfo one per frame, and then calls Finish.
 * Finish eases to a goal aligned on whole moveRange laps from awakePos. Skip finishes at once and
 * sends any entries left. The shared position fields orgPos, goalPos and awakePos link these
 * steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIGachaResetAnimation : MonoBehaviour
{
    public UIPanel panel;
    public UI_ShopGacha shopGacha;
    public UIScrollView scrollView;
    public TweenScrollViewMove tweenScroll;

    public bool isSkip = false;
    public bool isPlay = false;
    public float animCurveTime = 0;
    public float elapsedTime = 0;
    public float moveRange = -1920;
    public GachaAnimState gachaAnimState = GachaAnimState.None;

    public List<GachaInfo> changeGachaList;
    public Action<GachaInfo, int> onChangeGachaInfo;
    [HideInInspector]
    public float moveSpeed = 100;

    [HideInInspector]
    public List<GachaAnim> anim_BeginList;

    public float finishDelay = 0f;

    [HideInInspector]
    public List<GachaAnim> anim_FinishList;

    private int index;
    private GachaAnim currentAnim;
    private Coroutine coroutineUpdateGachaList;

    [HideInInspector]
    public float delay_FinishEvent = 1f;
    [HideInInspector]
    public List<EventDelegate> onStartFinished = new List<EventDelegate>();
    [HideInInspector]
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private GachaAnim emptyAnim = new GachaAnim();

    /// <summary>
    /// awakePos is the resting local position that Finish aligns its goal to.
    /// </summary>
    private Vector3 awakePos = Vector3.zero;
    private Vector3 orgPos = Vector3.zero;
    private Vector3 goalPos = Vector3.zero;

    // 시작할 때 사운드만 멈추기위한 것.
    public float soundDelay = 0.2f;
    public int loopSoundKey = -1;
    public bool useSound = true;

    void Awake()
    {
        awakePos = transform.localPosition;
    }

    void Start()
    {
        awakePos = transform.localPosition;
    }

    public void Play()
    {
        isSkip = false;
        
        orgPos = transform.localPosition;
        goalPos = orgPos;
        // With the default moveRange of -1920, the Begin goal lies 1920 units lower on Y than the
        // starting position.
        goalPos.y += moveRange;
        animCurveTime = 0;

        // Uses the first entry directly, so anim_BeginList must not be empty.
        currentAnim = anim_BeginList.First();
        gachaAnimState = GachaAnimState.Begin;

        PlaySound(SoundName.SE_ListRenewStart);
        
        // Sound
        Invoke("PlayLoopSound", soundDelay);

        isPlay = true;
    }

    // 사운드 재생
    public void PlayLoopSound()
    {
        if (useSound == false) return;

        SoundName soundName = SoundName.SE_ListRenewing;
        loopSoundKey = Singleton<SoundManager>.Instance.PlaySoundStoppable(soundName, 1f, true);
    }

    public void Finish()
    {
        animCurveTime = 0f;

        currentAnim = anim_FinishList.First();
        gachaAnimState = GachaAnimState.Finish;
        // Cancels the loop sound if it has not started yet and stops it if it is already playing.
        CancelInvoke("PlayLoopSound");

        if (loopSoundKey != -1)
        {
            Singleton<SoundManager>.Instance.StopSe(loopSoundKey);
            loopSoundKey = -1;
        }
        
        SoundName eventSoundName = isSkip ? SoundName.SE_ListRenewStop : SoundName.SE_ListRenewEnd;
        Singleton<SoundManager>.Instance.PlaySE(eventSoundName);

        if (onStartFinished.IsNullOrEmpty() == false)
        {
            EventDelegate.Execute(onStartFinished);
        }

        orgPos = transform.localPosition;
        goalPos = orgPos;

        float posY = Mathf.Abs(orgPos.y);
        // Counts the whole laps already covered; for example, with y -2500 and moveRange -1920,
        // |2500/-1920| is 1.3, which truncates to 1.
        int lapCount = (int)Mathf.Abs((posY / moveRange));
        // With 1 lap covered and a Finish anim of 5 laps, the goal is 6 × -1920 = -11520 from
        // awakePos.y.
        float range = (lapCount + currentAnim.lapCount) * moveRange;        
        goalPos.y = range + awakePos.y;
    }

    public void Skip()
    {
        if (gachaAnimState == GachaAnimState.None)
        {
            return;
        }

        isSkip = true;

        if (gachaAnimState != GachaAnimState.Finish)
        {
            Finish();
        }

        if (coroutineUpdateGachaList != null)
        {
            StopCoroutine(coroutineUpdateGachaList);
            coroutineUpdateGachaList = null;
        }

        // Starts from the coroutine's last index and sends each remaining entry, so every list
        // entry is applied even when skipped.
        for (int i = index; i < changeGachaList.Count; ++i)
        {
            if (onChangeGachaInfo != null)
            {
                onChangeGachaInfo.Invoke(changeGachaList[i], i);
            }
        }

        // Calling Update right away with the curve at its end snaps the view to goalPos and ends
        // the animation in the same call.
        animCurveTime = 1f;
        Update();
    }

    void Update()
    {
        switch (gachaAnimState)
        {
            case GachaAnimState.Begin:
                UpdateBgine();
                break;

            case GachaAnimState.Loop:
                UpdateLoop();
                break;

            case GachaAnimState.Finish:
                UpdateFinish();
                break;
        }
    }

    void UpdateBgine()
    {
        animCurveTime = Mathf.Clamp01(animCurveTime + Time.deltaTime / currentAnim.duraion);
        float curveValue = currentAnim.curve.Evaluate(animCurveTime);

        // LerpUnclamped lets curves that go past 1 overshoot the goal.
        Vector3 movePos = Vector3.LerpUnclamped(orgPos, goalPos, curveValue);
        SetView_Location(movePos);

        if (animCurveTime >= 1f)
        {
            gachaAnimState = GachaAnimState.Loop;
        }
    }

    void UpdateLoop()
    {
        // Loop scrolls at moveSpeed units per second with no end condition; only Finish or Skip
        // moves it out of this state.
        Vector3 deltaPos = new Vector3(0, moveSpeed * Time.deltaTime);
        MoveView_Location(deltaPos);
    }

    void UpdateFinish()
    {
        animCurveTime = Mathf.Clamp01(animCurveTime + Time.deltaTime / currentAnim.duraion);
        float curveValue = currentAnim.curve.Evaluate(animCurveTime);

        Vector3 movePos = Vector3.LerpUnclamped(orgPos, goalPos, curveValue);
        SetView_Location(movePos);

        if (animCurveTime >= 1f)
        {
            gachaAnimState = GachaAnimState.None;
            isPlay = false;
            
            if(delay_FinishEvent > 0)
            {
                Invoke("DispatchFinishEvent", delay_FinishEvent);
            }
            else
            {
                DispatchFinishEvent();
            }
        }
    }

    void SetView_Location(Vector3 newPos)
    {
        // Moving the panel and offsetting clipOffset by the opposite amount keeps the clip window
        // still while the contents scroll; X is kept on both.
        Vector2 clipOffet = newPos;
        clipOffet.x = panel.transform.localPosition.x;
        panel.transform.localPosition = clipOffet;

        Vector2 viewLocalPos = -newPos;
        viewLocalPos.x = panel.clipOffset.x;
        panel.clipOffset = viewLocalPos;
    }

    void MoveView_Location(Vector3 delta)
    {
        SetView_Location(panel.transform.localPosition + delta);
    }

    public void SetList(List<GachaInfo> gachaList)
    {
        changeGachaList = gachaList;
        // The coroutine handle is kept so Skip can stop it.
        coroutineUpdateGachaList = StartCoroutine(UpdateGachaList());
    }

    public void PlaySound(SoundName soundName)
    {
        if (useSound == false) return;
        Singleton<SoundManager>.Instance.PlaySE(soundName);
    }

    private IEnumerator UpdateGachaList()
    {
        index = 0;
        // Checks every 0.1 seconds and proceeds only once Begin has handed over to Loop.
        while (gachaAnimState != GachaAnimState.Loop)
        {
            yield return new WaitForSeconds(0.1f);
        }

        for (int i = 0; i < changeGachaList.Count; ++i)
        { 
            index = i;
            if (onChangeGachaInfo != null)
            {
                onChangeGachaInfo.Invoke(changeGachaList[i], i);
            }
            // Sends one entry per frame; index records progress for Skip.
            yield return null;
        }//end of for

        yield return new WaitForSeconds(0.1f);
        Finish();
        coroutineUpdateGachaList = null;
    }

    void DispatchFinishEvent()
    {
        if(onFinished.IsNullOrEmpty()) {
            return;
        }
        EventDelegate.Execute(onFinished);
    }
}
