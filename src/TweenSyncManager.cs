/*
 * Keeps UITweeners that share a group ID in lockstep. Each TweenSync turns off its tween's own
 * updating and registers under its groupID with the TweenSyncManager singleton. Every frame it
 * samples the tween at the group's shared factor. The manager advances each group's factor once
 * per frame by Time.deltaTime. It drops a group when its reference count reaches zero, and the
 * first tween registered for a group fixes that group's style and duration.
 */
using UnityEngine;
using System.Collections.Generic;
public class TweenSyncData
{
    public int refCount = 0;
    public float amountPerDelta = 0;
    public UITweener.Style style ;
    public float duration = 0;
    public float factor = 0;

    public void Update(float delta)
    {
        // A duration of 0 jumps a whole step each frame. Loop wraps back into range, so 1.25
        // becomes 0.25.
        factor += duration == 0 ? 1f : (amountPerDelta * delta);
        if (style == UITweener.Style.Loop)
        {
            if (factor > 1f)
            {
                factor -= Mathf.Floor(factor);
            }
        }
        else if (style == UITweener.Style.PingPong)
        {

            if (factor > 1f)
            {
                // PingPong reflects off either end and flips direction. 1.25 becomes 0.75 counting
                // down; -0.2 becomes 0.2 counting up.
                factor = 1f - (factor - Mathf.Floor(factor));
                amountPerDelta = -amountPerDelta;
            }
            else if (factor < 0)
            {
                factor = -factor;
                factor -= Mathf.Floor(factor);
                amountPerDelta = -amountPerDelta;
            }
        }
    }
}

public class TweenSyncManager : Singleton<TweenSyncManager>
{
    public Dictionary<int, TweenSyncData> dict = new Dictionary<int, TweenSyncData>();

    public void Update()
    {
        // The manager switches itself off when no group is left, and Register switches it back on.
        if (dict.Count <= 0)
        {
            enabled = false;
            return;
        }
        Dictionary<int, TweenSyncData>.Enumerator itr = dict.GetEnumerator();
        while (itr.MoveNext())
        {
            itr.Current.Value.Update(Time.deltaTime);
        }
    }

    public TweenSyncData Register(UITweener tween, int groupID)
    {
        TweenSyncData syncData = null;
        // Later registrants share the existing data; their own style and duration are not used.
        if (dict.TryGetValue(groupID, out syncData))
        {
            syncData.refCount++;
            return syncData;
        }
        syncData = new TweenSyncData();
        syncData.style = tween.style;
        syncData.duration = tween.duration;
        // Abs keeps the rate positive, so a duration of 0.5 gives 2 per second. With duration 0
        // the rate is infinite, but Update takes its duration-zero branch instead.
        syncData.amountPerDelta = Mathf.Abs(1f / tween.duration);
        syncData.refCount = 1;
        dict.Add(groupID, syncData);

        if (!enabled)
        {
            enabled = true;
        }
        return syncData;
    }

    public void UnRegister(int groupID)
    {
        TweenSyncData syncData = null;
        if (dict.TryGetValue(groupID, out syncData) == false)
        {
            return;
        }
        syncData.refCount--;
        if (syncData.refCount <= 0)
        {
            dict.Remove(groupID);
        }
    }
}

public class TweenSync : MonoBehaviour
{
    public int groupID;
    public UITweener tween;
    TweenSyncData syncData = null;
    void Awake()
    {
        if (null == tween)
        {
            enabled = false;
            return;
        }
        // The tween is disabled so that only the shared factor, applied in Update, drives it.
        tween.enabled = false;
        syncData = TweenSyncManager.Instance.Register(tween, groupID);
    }
    void Update()
    {
        if (syncData == null)
        {
            return;
        }
        tween.Sample(syncData.factor, false);
    }
    void OnDestroy()
    {
        // Each TweenSync that registered returns exactly one reference here.
        if (syncData != null && TweenSyncManager.IsExistInstance())
        {
            TweenSyncManager.Instance.UnRegister(groupID);
        }
    }
}
