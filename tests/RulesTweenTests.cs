using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Tweens, time and legacy animation (LTweenMotionPlayer, UITweener, TimeManager, Animation, FxBehaviour).
public class RulesTweenTests : RulesTest
{
    // Nested time-scale requests: each SetTimeScale returns a key; releasing restores the scale
    // saved before, a pause keeps the last physics step, key 0 is ignored.
    [Fact]
    public void TimeScaleRequestsNestAndRelease()
    {
        Bare();
        var tm = TimeManager.Instance;
        int slow = tm.SetTimeScale(0.5f);
        Assert.Equal((0.5f, 0.01f), (Time.timeScale, Time.fixedDeltaTime));
        int pause = tm.SetTimeScale(0f);
        Assert.True(slow > 0 && pause > slow);
        Assert.Equal((0f, 0.01f), (Time.timeScale, Time.fixedDeltaTime));
        Frames(3);
        Assert.Equal(0f, Time.deltaTime);
        tm.ReleaseTimeScale(TimeManager.None_TimeKey);
        Assert.Equal(0f, Time.timeScale);
        tm.ReleaseTimeScale(pause);
        Assert.Equal(0.5f, Time.timeScale);
        tm.ReleaseTimeScale(slow);
        Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
        tm.SetTimeScale(2f);
        tm.ResetTimeScale();
        Assert.Equal(1f, Time.timeScale);
    }

    // A UITweener waits its delay, moves linearly, lands exactly on its end value and reports once.
    [Fact]
    public void UITweenerOnceWaitsDelayAndFinishesOnce()
    {
        Bare();
        var tw = Add<TweenPosition>("w", active: false);
        tw.from = Vector3.zero; tw.to = new Vector3(10, 0, 0); tw.duration = 1f; tw.delay = 0.5f;
        tw.ignoreTimeScale = false; tw.method = UITweener.Method.Linear;
        tw.animationCurve = null;
        int finished = 0;
        tw.AddOnFinished(() => finished++);
        tw.gameObject.SetActive(true);
        var xs = new List<float>();
        for (int i = 0; i < 60; i++) { Frames(1); xs.Add(tw.transform.localPosition.x); }
        Assert.Equal(0f, xs[10]);                       // 0.37 s: still waiting
        Assert.InRange(xs[29], 4.5f, 5.5f);             // ~1 s: half way
        Assert.Equal(10f, xs[59]);
        Assert.Equal(1, finished);
        Assert.False(tw.enabled);
        tw.PlayReverse();
        Frames(40);
        Assert.Equal(0f, tw.transform.localPosition.x);
        Assert.Equal(2, finished);
    }

    [Fact]
    public void UITweenerPingPongTurnsAtTheEnds()
    {
        Bare();
        var tw = Add<TweenPosition>("w", active: false);
        tw.to = new Vector3(1, 0, 0); tw.duration = 0.5f; tw.ignoreTimeScale = false;
        tw.style = UITweener.Style.PingPong; tw.animationCurve = null;
        int finished = 0;
        tw.AddOnFinished(() => finished++);
        tw.gameObject.SetActive(true);
        float max = 0, last = 0; int turns = 0; bool up = true;
        for (int i = 0; i < 70; i++)
        {
            Frames(1);
            float x = tw.transform.localPosition.x;
            Assert.InRange(x, 0f, 1f);
            if (up != x >= last && i > 1) { turns++; up = !up; }
            max = Mathf.Max(max, x); last = x;
        }
        Assert.True(max > 0.95f);
        Assert.InRange(turns, 3, 5);                    // 2.3 s at 0.5 s a leg
        Assert.Equal(0, finished);
    }

    // The motion player copies its motion prefab and plays it on its own object; local moves add
    // up over repeats and the arrive callback runs once.
    [Fact]
    public void MotionPlayerRepeatsLocalMovesAndArrivesOnce()
    {
        Bare();
        var proto = new GameObject("motion");
        var m = proto.AddComponent<LTweenMotion>(); m.totalDuration = 0.5f; m.repeat = 2;
        var mv = proto.AddComponent<LTweenMove>(); mv.isLocal = true; mv.dest = new Vector3(1, 0, 0); mv.duration = 0.4f; mv.tweenType = LeanTweenType.linear;
        m.Init();
        var player = Add<LTweenMotionPlayer>("mover");
        player.pfMotion = proto;
        int arrived = 0;
        player.OnDelegateArrive = () => arrived++;
        player.Play();
        Frames(8);
        float midway = player.transform.position.x;
        Frames(60);
        Assert.InRange(midway, 0.3f, 0.9f);
        Assert.Equal(2f, player.transform.position.x, 3);
        Assert.Equal(1, arrived);
        player.Play(1f, false);
        player.Stop();
        Frames(30);
        Assert.Equal(2f, player.transform.position.x, 1);
    }

    // An effect with autoComplete and the default zero duration completes inside StartFx: its
    // listener runs once and it no longer plays.
    [Fact]
    public void FxWithZeroDurationCompletesOnStart()
    {
        Bare();
        var fx = Add<FxBehaviour>("fx");
        int done = 0;
        fx.OnComplteFxListener = f => done++;
        fx.StartFx();
        Frames(2);
        Assert.Equal((1, false), (done, fx.IsPlaying()));
    }

    // The book shelf's slide clip: its start and complete events reach the animated object when the
    // playback time reaches them, forward and back, and the clip stops at its end.
    [Fact]
    public void LegacyAnimationSendsClipEventsAndStopsAtTheEnd()
    {
        Bare();
        var events = Add<UI_AnimationEvent>("Shelf");
        var anim = events.gameObject.AddComponent<Animation>();
        anim.AddClip(Resources.Load<AnimationClip>("1.Prefabs/5.UI/Animation/AnimBookSlide"), "AnimBookSlide");
        var got = new List<string>();
        events.OnEventStart = () => got.Add("start");
        events.OnEventComplete = () => got.Add("complete");
        anim.Play("AnimBookSlide");
        Frames(1);
        Assert.Equal(new[] { "start" }, got);
        Frames(28);
        Assert.True(anim.IsPlaying("AnimBookSlide"));
        Assert.Single(got);
        Frames(2);
        Assert.Equal(new[] { "start", "complete" }, got);
        Assert.False(anim["AnimBookSlide"].enabled);

        got.Clear();
        anim["AnimBookSlide"].speed = -2f;
        anim["AnimBookSlide"].time = 1f;
        anim.Play("AnimBookSlide");
        Frames(14);
        Assert.Equal(new[] { "complete" }, got);
        Frames(2);
        Assert.Equal(new[] { "complete", "start" }, got);
        Frames(5);
        Assert.Equal(2, got.Count);
        Assert.False(anim.isPlaying);
    }
}
