using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Test-side conditions, functions and AI steps that plug into the game's trigger and AI classes.
public class RulesFlag : TriggerCondition { public bool on; public override bool CheckCondition() => on; }
public class RulesCount : TriggerFunction { public int used; public override void UseTriggerFunction() { used++; base.UseTriggerFunction(); } }
public class RulesStep : AI_Base { public static List<string> Log = new List<string>(); public int updates = 1; int n;
    public override void PlayAI() { base.PlayAI(); n = 0; Log.Add("play " + name); }
    public override void UpdateAI(float dt) { if (++n >= updates) SetCompleteAI(); } }

// Buffs, castle-defense waves, triggers, AI, units and pooling.
public class RulesBattleTests : RulesTest
{
    static BuffData Buff(BuffType t, BuffMixType mix, int group, int v, BuffContainerType c = BuffContainerType.Item, BuffTargetType target = BuffTargetType.None, float time = -1)
        => new BuffData { buffType = t, mix = mix, mixGroup = group, buffVal1 = v, buffConationerType = c, target = target, time = time };

    // Stacking groups sum every buff, other mix types fold into the group's first buff;
    // containers and linked (stage) lists add into the unit's totals; a wrong target is refused.
    [Fact]
    public void BuffListMergesGroupsContainersAndLinkedLists()
    {
        Game();
        var stage = new BuffList(); stage.Init(BuffTargetType.ALL_ENEMY, null);
        Enemy e = Unit("buffed", Vector3.zero, true), other = Unit("other", Vector3.zero, true);
        var unit = new UnitBuffList(); unit.Init(BuffTargetType.EACH_UNIT, e);
        unit.AddLinkedBuffList(stage);
        unit.AddBuff(Buff(BuffType.HP_RATE, BuffMixType.MultipleApplicationsOfSameGroup, 1, 1000), 0);
        unit.AddBuff(Buff(BuffType.HP_RATE, BuffMixType.MultipleApplicationsOfSameGroup, 1, 1000), 0);
        unit.AddBuff(Buff(BuffType.HP_RATE, BuffMixType.Replaced, 1, 500, BuffContainerType.Stage), 0);
        unit.AddBuff(Buff(BuffType.HP_RATE, BuffMixType.Replaced, 1, 700, BuffContainerType.Stage), 0);
        unit.AddBuff(Buff(BuffType.POWER_RATE, BuffMixType.AddForce, 2, 100), 0);
        unit.AddBuff(Buff(BuffType.POWER_RATE, BuffMixType.AddForce, 2, 150), 0);
        unit.AddBuff(Buff(BuffType.DEFENCE, BuffMixType.AddForce, 3, 50, target: BuffTargetType.ALL_PLAYER), 0);
        stage.AddBuff(Buff(BuffType.HP_RATE, BuffMixType.Replaced, 1, 300, BuffContainerType.Stage, BuffTargetType.ALL_ENEMY), 0, true);
        unit.UpdateDirty();
        var r = unit.GetFinalBuffTypeResult();
        Assert.Equal((4, 2800), (r[(int)BuffType.HP_RATE].applyCount, r[(int)BuffType.HP_RATE].buffVal[0]));
        Assert.Equal((1, 250), (r[(int)BuffType.POWER_RATE].applyCount, r[(int)BuffType.POWER_RATE].buffVal[0]));
        Assert.Equal(0, r[(int)BuffType.DEFENCE].applyCount);
        Assert.Equal(2, unit.GetItemBuffs()[2][0].stackCount);
        Assert.True(unit.HaveBuffByMixGroup(BuffContainerType.Stage, 1));
        Assert.False(unit.IsDirty());
        // The unit's max HP takes the HP rate only, its power the power rate only.
        var bv = e.GetUnitStatusVariation(EUnitStatusVariationType.Buff);
        Assert.Equal((28f, 2.5f), (bv.maxHp.rate, bv.power.rate));
        // A change in the linked list marks the unit's list dirty and reaches its totals.
        stage.AddBuff(Buff(BuffType.DEFENCE, BuffMixType.Replaced, 4, 20, BuffContainerType.Stage, BuffTargetType.ALL_ENEMY), 0, true);
        Assert.True(unit.IsDirty());
        unit.UpdateDirty();
        Assert.Equal(20, r[(int)BuffType.DEFENCE].buffVal[0]);
        Assert.Equal(2.5f, e.GetUnitStatusVariation(EUnitStatusVariationType.Buff).power.rate);
        unit.RemoveLinkedBuffListOfTargetType(BuffTargetType.ALL_ENEMY);
        unit.SetDirty(true); unit.UpdateDirty();
        Assert.Equal((3, 2500), (r[(int)BuffType.HP_RATE].applyCount, r[(int)BuffType.HP_RATE].buffVal[0]));
        // A bump buff changes this unit's bounciness; another unit on the default material keeps 0.75.
        unit.AddBuff(Buff(BuffType.BERSERKER, BuffMixType.AddForce, 5, 50), 0); unit.UpdateDirty();
        float Bounce(Enemy u) => u.physics2DProperty.collider2DExes[0].collider2D.sharedMaterial.bounciness;
        Assert.Equal((0.5f, 0.75f), (Bounce(e), Bounce(other)));
    }

    // A timed buff ends after its time (AddTime stacking extends it), an endless one stays.
    [Fact]
    public void TimedBuffsExpireAndAddTimeExtends()
    {
        Game();
        var list = new BuffList(); list.Init(BuffTargetType.None, null);
        list.AddBuff(Buff(BuffType.HP_RATE, BuffMixType.Replaced, 1, 10, time: 1), 0);
        list.AddBuff(Buff(BuffType.POWER_RATE, BuffMixType.AddTime, 2, 10, time: 1), 0);
        list.AddBuff(Buff(BuffType.POWER_RATE, BuffMixType.AddTime, 2, 10, time: 1), 0);
        list.AddBuff(Buff(BuffType.DEFENCE, BuffMixType.Replaced, 3, 10), 0);
        for (int i = 0; i < 15; i++) list.UpdateBuffs(0.1f);
        var r = list.GetFinalBuffTypeResult();
        Assert.Equal((0, 1, 1), (r[(int)BuffType.HP_RATE].applyCount, r[(int)BuffType.POWER_RATE].applyCount, r[(int)BuffType.DEFENCE].applyCount));
        for (int i = 0; i < 6; i++) list.UpdateBuffs(0.1f);
        Assert.Equal((0, 1), (r[(int)BuffType.POWER_RATE].applyCount, r[(int)BuffType.DEFENCE].applyCount));
    }

    // Castle-defense buff conditions over a line-up [a, c, b, c] (slots 1-4); {0}{1}{2} = a b c.
    [Theory]
    [InlineData("Adjoin", "1;AND;{0};{1}", 2, true)]
    [InlineData("Adjoin", "1;AND;{0};{2}", 2, false)]   // own slot never counts, c at slot 4 is out of range
    [InlineData("Adjoin", "1;OR;{2};{1}", 2, true)]
    [InlineData("Adjoin", "1;OR;{1}", 1, false)]
    [InlineData("NoOne", "1;AND;{2}", 2, true)]
    [InlineData("NoOne", "1;AND;{0}", 2, false)]
    [InlineData("NoOne", "1;OR;{0};{2}", 2, true)]
    [InlineData("Turn", "BEFORE;3", 3, true)]
    [InlineData("Turn", "AFTER;3", 2, false)]
    [InlineData("Turn", "EQUAL;3", 3, false)]
    [InlineData("Spraddle", "1;{2}", 2, true)]
    [InlineData("Spraddle", "1;{0}", 2, false)]
    [InlineData("Spraddle", "1;{0}", 3, true)]
    public void CastleDefenseBuffConditions(string kind, string value, int mySlot, bool expected)
    {
        Game();   // the data tables as the started game loads them
        var ids = GameDataManager.Instance.DefUnitDataHandler.GetDataList().Select(d => d.id).Distinct().Take(3).ToArray();
        Assert.Equal(3, ids.Length);
        var lineup = new[] { ids[0], ids[2], ids[1], ids[2] }.Select((u, i) => new cCastleDefenseUnit { unitNo = u, slot = i + 1 }).ToArray();
        IBuffConditionValueData c = kind switch
        {
            "Adjoin" => new DefBuffConditionAdjoinHero(), "NoOne" => new DefBuffConditionNoOneHero(),
            "Turn" => new DefBuffConditionTurnNumber(), _ => new DefBuffConditionSpraddleSpaceHero()
        };
        c.Parse(string.Format(value, ids[0], ids[1], ids[2]));
        Assert.Equal(expected, c.Check(mySlot, lineup));
    }

    // The wave time is rated against DefWaveData thresholds scaled by the pattern's multiple (strict <).
    [Theory]
    [InlineData(14.9f, 1.5f, EWaveFeedBack.Perfect)]
    [InlineData(15f, 1.5f, EWaveFeedBack.Exellent)]
    [InlineData(25f, 1f, EWaveFeedBack.Great)]
    [InlineData(39.9f, 1f, EWaveFeedBack.Good)]
    [InlineData(40f, 1f, EWaveFeedBack.None)]
    public void WaveFeedbackGrades(float time, float multiple, EWaveFeedBack expected)
    {
        Bare();
        var sys = Add<StageWaveSystem>("waves");
        var data = new DefWaveData { perfect = 10, exellent = 20, great = 30, good = 40 };
        Assert.Equal(expected, sys.GetWaveFeedBackResult(time, data, multiple));
    }

    // WaveInfo picks one child pattern by weight, leaves only it active; all-zero weights pick none.
    [Fact]
    public void WavePatternIsPickedByWeight()
    {
        Bare();
        var wave = new GameObject("wave"); wave.SetActive(false);
        var ps = new[] { 0, 3, 0, 1 }.Select((w, i) => { var p = Add<WavePattern>("p" + i, wave.transform); p.wavePatternRate = w; return p; }).ToArray();
        var info = wave.AddComponent<WaveInfo>();
        wave.SetActive(true);
        var picks = new int[4];
        for (int i = 0; i < 800; i++)
        {
            var p = info.SelectWavePattern();
            picks[System.Array.IndexOf(ps, p)]++;
            Assert.Equal(new[] { p }, ps.Where(x => x.gameObject.activeSelf));
        }
        Assert.Equal(0, picks[0] + picks[2]);
        Assert.InRange(picks[1], 520, 680);
        var none = new GameObject("none").AddComponent<WaveInfo>();
        Add<WavePattern>("z", none.transform);
        none.Awake();
        Assert.Null(none.SelectWavePattern());
    }

    // Condition parameters compare the given value against the threshold with their operator;
    // a parameter of another kind never matches.
    [Theory]
    [InlineData("HP", 50f, EOperatorType.Greater, 60f, true)]
    [InlineData("HP", 50f, EOperatorType.GreaterEqual, 50f, true)]
    [InlineData("Mass", 2f, EOperatorType.Less, 1f, true)]
    [InlineData("Mass", 2f, EOperatorType.LessEqual, 3f, false)]
    [InlineData("Time", 3f, EOperatorType.Equal, 3f, true)]
    [InlineData("HPvsTime", 0f, EOperatorType.GreaterEqual, 5f, false)]
    public void TriggerConditionParams(string kind, float threshold, EOperatorType op, float given, bool expected)
    {
        TriggerConditionParamBase a, b;
        switch (kind)
        {
            case "HP": a = new TCP_HP { hp = threshold, oper = op }; b = new TCP_HP { hp = given }; break;
            case "Mass": a = new TCP_Mass { mass = threshold, oper = op }; b = new TCP_Mass { mass = given }; break;
            case "Time": a = new TCP_Time { time = threshold, oper = op }; b = new TCP_Time { time = given }; break;
            default: a = new TCP_HP { hp = threshold, oper = op }; b = new TCP_Time { time = given }; break;
        }
        Assert.Equal(expected, a.CheckConditionParam(b));
        Assert.Equal(expected, a.Clone().CheckConditionParam(b));
    }

    static TriggerObj Trigger(string name, Transform parent, EConditionOperator op, bool[] flags, int[] rates = null)
    {
        var go = new GameObject(name); go.SetActive(false);
        if (parent != null) go.transform.parent = parent;
        var t = go.AddComponent<TriggerObj>();
        t.conditionOperator = op;
        foreach (var f in flags) { var c = go.AddComponent<RulesFlag>(); c.on = f; t.triggerConditions.Add(c); }
        foreach (var r in rates ?? new[] { 0 }) { var f = go.AddComponent<RulesCount>(); f.randomSelectRate = r; t.triggerFunctions.Add(f); }
        t.randomSelectTriggerFunction = rates != null;
        go.SetActive(true);
        t.Init();
        return t;
    }

    // And needs every condition, Or any one, none means fire; checks wait out checkDelay; once stops after the first.
    [Theory]
    [InlineData(EConditionOperator.And, new[] { true, true }, true)]
    [InlineData(EConditionOperator.And, new[] { true, false }, false)]
    [InlineData(EConditionOperator.Or, new[] { false, true }, true)]
    [InlineData(EConditionOperator.Or, new[] { false, false }, false)]
    [InlineData(EConditionOperator.And, new bool[0], true)]    // no condition fires with either operator
    public void TriggerConditionsCombine(EConditionOperator op, bool[] flags, bool fires)
    {
        Bare();
        var t = Trigger("t", null, op, flags);
        t.UpdateObj(0.1f);
        Assert.Equal(fires ? 1 : 0, ((RulesCount)t.triggerFunctions[0]).used);
        Assert.Equal(fires, t.isFunctionComplete);
    }

    [Fact]
    public void TriggerWaitsCheckDelayAndOnceFiresOnce()
    {
        Bare();
        var t = Trigger("t", null, EConditionOperator.And, new[] { true });
        t.checkDelay = 1f;
        var f = (RulesCount)t.triggerFunctions[0];
        for (int i = 0; i < 25; i++) t.UpdateObj(0.1f);   // fires at 0.1, 1.1, 2.1 s (a check needs the delay to reach 0)
        Assert.Equal(3, f.used);
        var once = Trigger("once", null, EConditionOperator.And, new[] { true });
        once.isOnce = true;
        for (int i = 0; i < 5; i++) once.UpdateObj(0.1f);
        Assert.Equal(1, ((RulesCount)once.triggerFunctions[0]).used);
        Assert.True(once.IsFinishTrigger());
    }

    // A random trigger runs one function picked by randomSelectRate.
    [Fact]
    public void RandomTriggerPicksOneFunctionByRate()
    {
        Bare();
        var t = Trigger("t", null, EConditionOperator.And, new bool[0], new[] { 0, 30, 0, 10 });
        for (int i = 0; i < 400; i++) t.UseTriggerFuctions();
        var used = t.triggerFunctions.Select(x => ((RulesCount)x).used).ToArray();
        Assert.Equal(400, used.Sum());
        Assert.Equal(0, used[0] + used[2]);
        Assert.InRange(used[1], 260, 340);
    }

    // Once a trigger under Stage/TriggerRoot finishes, its child triggers become active and move up
    // to the root, and the finished trigger is deleted.
    [Fact]
    public void FinishedTriggerActivatesItsChildren()
    {
        Game();
        var stage = new GameObject("Stage");
        var root = new GameObject("TriggerRoot"); root.transform.parent = stage.transform;
        var parent = Trigger("parent", root.transform, EConditionOperator.And, new bool[0]); parent.isOnce = true;
        var child = Trigger("child", parent.transform, EConditionOperator.And, new[] { false }); child.isOnce = true;
        var grandchild = Trigger("grandchild", child.transform, EConditionOperator.And, new bool[0]);
        var sm = StageManager.Instance; sm.stage = stage;
        var objs = sm.GetComponent<StageObjSystem>(); var triggers = sm.GetComponent<StageTriggerSystem>();
        objs.Init(); triggers.Init();
        Assert.Equal((true, false, false), (parent.GetEnableObj(), child.GetEnableObj(), grandchild.GetEnableObj()));
        void Step() { objs.UpdateObjSystem(0.1f); triggers.UpdateTriggerSystem(0.1f); Frames(1); }
        Step();
        Assert.True(parent == null);
        Assert.Equal(root.transform, child.transform.parent);
        Assert.True(child.GetEnableObj());
        Assert.Equal(0, ((RulesCount)child.triggerFunctions[0]).used);
        Step(); Step();
        Assert.False(grandchild.GetEnableObj());
        ((RulesFlag)child.triggerConditions[0]).on = true;
        Step(); Step();
        Assert.Equal(1, ((RulesCount)child.triggerFunctions[0]).used);
        Assert.True(grandchild.GetEnableObj());
        Assert.True(child == null);
    }

    static AIBehaviour Behaviour(string name, Transform parent, params int[] stepUpdates)
    {
        var b = Add<AIBehaviour>(name, parent);
        for (int i = 0; i < stepUpdates.Length; i++) Add<RulesStep>(name + i, b.transform).updates = stepUpdates[i];
        b.Init(null);
        return b;
    }

    // An AIBehaviour runs its child steps in order, each started one frame and updated until complete.
    [Fact]
    public void AIBehaviourRunsItsStepsInOrder()
    {
        Bare();
        RulesStep.Log.Clear();
        var b = Behaviour("b", null, 2, 1);
        b.PlayAIBehaviour();
        var seen = new List<string>();
        for (int i = 0; i < 10 && b.IsPlaying(); i++) { seen.Add(b.GetCurrentAI_Base().name); b.UpdateAI(0.1f); }
        Assert.Equal(new[] { "b0", "b0", "b0", "b0", "b1", "b1", "b1" }, seen);
        Assert.False(b.IsPlaying());
        Assert.Equal(new[] { "play b0", "play b1" }, RulesStep.Log);
        // A facing step turns the unit to its target when started and completes on its first update.
        var unit = Add<Enemy>("u"); var aim = Add<AITargetPrefabData>("aim");
        aim.aiTargets = new[] { new AITarget { aiTargetType = AITargetType.GlobalPos, pos = new Vector3(5, 0, 0) } };
        unit.aiProperty = unit.gameObject.AddComponent<ComplexAIProperty>(); ((ComplexAIProperty)unit.aiProperty)._aiTargets = new[] { aim };
        var seq = Add<AIBehaviour>("seq"); Add<AI_Transform>("face", seq.transform); Add<RulesStep>("after", seq.transform);
        seq.Init(unit); seq.PlayAIBehaviour();
        for (int i = 0; i < 10 && seq.IsPlaying(); i++) seq.UpdateAI(0.1f);
        Assert.Equal(("play after", Quaternion.LookRotation(Vector3.right, Vector3.up)), (RulesStep.Log.Last(), unit.transform.rotation));
    }

    // ComplexAI picks the highest-valued group whose condition holds; a group with executeDelay
    // leaves the choice for that long; an EliminateOrder group uses each behaviour up by its count.
    [Fact]
    public void ComplexAIChoosesGroupsByValueAndCondition()
    {
        Bare();
        var ai = Add<ComplexAI>("ai");
        AIBehaviourGroup Group(string n, int value, bool cond, float delay, params (int count, int steps)[] bs)
        {
            var g = Add<AIBehaviourGroup>(n, ai.transform);
            g.condition = g.gameObject.AddComponent<RulesFlag>(); ((RulesFlag)g.condition).on = cond;
            g.executeDelay = delay;
            g.desicionType = AIBehviourGroupDesicionType.EliminateOrder;
            g._aiBehaviours = bs.Select((b, i) => new DesicionAIBehaviour { desicionValue = b.count, aiBehaviour = Behaviour(n + i, g.transform, b.steps) }).ToArray();
            return g;
        }
        var low = Group("low", 1, true, 0, (2, 1), (1, 1));
        var high = Group("high", 5, false, 0.5f, (1, 1));
        ai.aiBehaviourGroups = new[] { new DesicionAIBehaviourGroup { desicionValue = 1, aiBehaviourGroup = low }, new DesicionAIBehaviourGroup { desicionValue = 5, aiBehaviourGroup = high } };
        ai.reactions = new Reaction[0];
        ai.Init(null);
        var picked = new List<string>();
        string last = null;
        for (int i = 0; i < 200 && picked.Count < 8; i++)
        {
            if (picked.Count == 3) ((RulesFlag)high.condition).on = true;
            ai.UpdateComplexAI(1f / 30);
            Frames(1);
            var cur = ai.GetSelectedAI().selectedAIBehaviour;
            string now = cur != null && cur.IsPlaying() ? cur.name : null;
            if (now != null && now != last) picked.Add(now);
            last = now;
        }
        // low0 twice, low1 once (then low refills); high once its condition holds, low while high
        // waits out its 0.5 s delay (a choice every 0.3 s), then high again.
        Assert.Equal(new[] { "low0", "low0", "low1", "high0", "low0", "high0" }, picked.Take(6));
    }
    static DamageInfo Hit(int d) => new DamageInfo(d, DamageType.Normal, EDeadStateType.Normal, null, Vector3.zero);

    // Defence takes its percent off a hit, heals clamp at max HP, the master part takes no damage
    // until its broken-parts condition holds, hits on a broken part pass to the master part, and
    // death is judged on the HP at the start of the unit's update.
    [Fact]
    public void UnitPartsTakeDamageBreakAndPassHitsOn()
    {
        Game();
        var e = Unit("pfRulesEnemy", Vector3.zero, setup: u =>
        {
            u.parts = new[] { new Parts { partsName = "Arm" } };
            u.masterPartsDamageCondition = new MasterPartsDamageCondition { brokenPartsCount = 1 };
        });
        var usp = e.unitStatusProperty;
        var v = new UnitStatusVariation();
        v.defence.rate = -100; v.defence.value = 50; v.block.rate = -100;
        e.SetUnitStatusVariation(EUnitStatusVariationType.StatusChange, v);
        Parts body = usp.GetParts(0), arm = usp.GetParts(1);
        int max = body.inGameStatus.maxHp, armMax = arm.inGameStatus.maxHp;
        Assert.True(max > 40 && armMax > 40);
        e.TakeDamage(0, Hit(40));
        Assert.Equal(max, e.GetHP());
        e.TakeDamage(1, Hit(40));
        Assert.Equal(armMax - 20, arm.inGameStatus.hp);
        e.TakeDamage(1, Hit(-10));
        Assert.Equal(armMax - 10, arm.inGameStatus.hp);
        e.TakeDamage(1, Hit(-1000));
        Assert.Equal(armMax, arm.inGameStatus.hp);
        e.UpdateObj(0.1f);
        e.TakeDamage(1, Hit(armMax * 4));
        Assert.False(arm.IsDead());
        e.UpdateObj(0.1f);
        Assert.True(arm.IsDead());
        Assert.False(usp.EnableDamageMasterParts());
        e.UpdateObj(0.1f);
        Assert.True(usp.EnableDamageMasterParts());
        e.TakeDamage(1, Hit(40));
        Assert.Equal(max - 20, e.GetHP());
        e.TakeDamage(0, Hit(max * 4));
        Assert.Equal(0, e.GetHP());
        Assert.False(e.IsDead());
        e.UpdateObj(0.1f);
        Assert.True(e.IsDead());
    }

    // The pool hands out idle copies oldest first, grows only when asked, takes copies back
    // once, and forgets everything on RemoveAll.
    [Fact]
    public void PoolHandsOutAndTakesBackCopies()
    {
        Bare();
        var proto = Add<GameObjectExtend>("proto");
        var pool = Add<GameObjectPoolManager>("pool");
        pool.PrepareAvaliableGameObjects(proto, 2);
        var a = pool.GetGameObject(proto, false);
        var b = pool.GetGameObject(proto, false);
        Assert.Null(pool.GetGameObject(proto, false));
        var c = pool.GetGameObject(proto, true);
        Assert.Equal(3, new[] { a, b, c }.Distinct().Count());
        Assert.True(a.gameObject.activeSelf && a.transform.parent == null);
        Assert.Equal(pool, a.GetGameObjectPoolManager());
        Assert.Equal(3, pool.GetBusyGameObjectCount());
        a.transform.position = new Vector3(5, 0, 0);
        pool.ReturnPoolObject(a); pool.ReturnPoolObject(a);
        Assert.Equal(2, pool.GetBusyGameObjectCount());
        Assert.False(a.gameObject.activeSelf);
        Assert.Equal((pool.transform, Vector3.zero), (a.transform.parent, a.transform.localPosition));
        pool.ReturnPoolObject(b);
        Assert.Same(a, pool.GetGameObject(proto, false));
        pool.RemoveAllGameObjectPool();
        Frames(1);
        Assert.True(a == null && b == null);
        Assert.Null(pool.GetGameObject(proto, false));
    }
    // An enemy unit (default soldier data) with one body part; hitArea: a collider of that part.
    static Enemy Unit(string name, Vector3 pos, bool hitArea = false, System.Action<UnitStatusProperty> setup = null)
    {
        var go = new GameObject(name); go.SetActive(false);
        go.transform.position = pos;
        var e = go.AddComponent<Enemy>();
        e.unitStatusProperty = go.AddComponent<UnitStatusProperty>();
        e.unitStatusProperty.masterParts = new Parts { partsName = "Body", connectedPhysics2DParts = new[] { "P" } };
        if (hitArea)
        {
            var c = Add<CircleCollider2D>("hit", go.transform); c.radius = 0.5f; c.transform.localPosition = Vector3.zero;
            var area = new[] { new Collider2DExtend { collider2D = c } };
            e.physics2DProperty = go.AddComponent<Physics2DProperty>();
            e.physics2DProperty.physics2DParts = new[] { new Physics2DParts { physics2DPartsName = "P", collider2DExtends = area, joint2dExtends = new Joint2DExtend[0] } };
            e.physics2DProperty.collider2DExes = area; e.physics2DProperty.joint2Ds = new Joint2D[0];
        }
        setup?.Invoke(e.unitStatusProperty);
        go.SetActive(true);
        e.Init();
        return e;
    }

    // A skill applies each damage entry once when its delay has passed, to the units inside its
    // damage range only, and the skill player drops and destroys the copy when the duration ends.
    [Fact]
    public void SkillHitsInRangeOnSchedule()
    {
        Game();
        Enemy near = Unit("near", new Vector3(5, 0, 0), true), far = Unit("far", new Vector3(20, 0, 0), true);
        Enemy user = Unit("user", new Vector3(5.5f, 0, 0));
        foreach (var u in new[] { near, far }) u.TakeDamage(0, Hit(60));
        int hp = near.GetHP();
        var proto = new GameObject("skill"); proto.SetActive(false);
        var range = new GameObject("range"); range.transform.parent = proto.transform;
        var data = proto.AddComponent<SkillPrefabData>();
        SkillDamage Heal(float delay, int amount) => new SkillDamage { delay = delay, skillDamageType = SkillDamageType.Heal, damage = amount, damageRate = -100 };
        data.skill = new Skill { damageRange = range.AddComponent<CircleCollider2D>(), skillData = new SkillData {
            duration = 1f, actionName = "Cast", skillTargetType = SkillTargetType.NonTargeting, targetingFx = new FxInfo(""),
            skillDamage = new[] { Heal(0.2f, 10), Heal(0.6f, 15) }, projectileDatas = new ProjectileData[0], spawnDatas = new SpawnData[0] } };
        ((CircleCollider2D)data.skill.damageRange).radius = 2f;
        var player = new SkillPlayer();
        player.PlaySkill(data, user, user.transform.position);
        var seen = new List<int>();
        for (int i = 0; i < 12; i++) { player.UpdateSkill(0.1f); seen.Add(near.GetHP() - hp); }
        Assert.Equal(new[] { 0, 0, 10, 10, 10, 10, 25, 25, 25, 25, 25, 25 }, seen);
        Assert.Equal(far.GetMaxHP() - 60, far.GetHP());
        Assert.Empty(player._skillList);
        // Entries listed out of delay order still hit once each, when their delays have passed.
        data.skill.skillData.skillDamage = new[] { Heal(0.6f, 15), Heal(0.2f, 10) };
        hp = near.GetHP(); seen.Clear();
        player.PlaySkill(data, user, user.transform.position);
        for (int i = 0; i < 12; i++) { player.UpdateSkill(0.1f); seen.Add(near.GetHP() - hp); }
        Assert.Equal(new[] { 0, 0, 10, 10, 10, 10, 25, 25, 25, 25, 25, 25 }, seen);
        // A user without a status property has no damage roll: its entries land as 0.
        var bare = Add<Enemy>("bare"); bare.transform.position = user.transform.position; bare.Init();
        hp = near.GetHP();
        player.PlaySkill(data, bare, bare.transform.position);
        for (int i = 0; i < 12; i++) player.UpdateSkill(0.1f);
        Assert.Equal(hp, near.GetHP());
        // A DamageAndAbsorb projectile heals its source 2% of its max HP per enemy its hit kills.
        Enemy src = Unit("src", new Vector3(30, 0, 0), setup: u => u.masterParts.unitIdx = 30), foe = Unit("foe", new Vector3(30, 0, 0), true, u => u.masterParts.unitIdx = 20);
        foe.unitStatusProperty.GetParts(0).GetUnitData().camp = 2;   // the tables hold camps 0 (never an enemy) and 1 only
        foe.TakeDamage(0, Hit(foe.GetHP() - 1)); foe.UpdateObj(0.1f); src.TakeDamage(0, Hit(100));
        StageManager.Instance.GetComponent<StageObjSystem>().Init(); StageManager.Instance.AddObj(src);
        hp = src.GetHP();
        var motion = new GameObject("motion"); motion.SetActive(false); motion.AddComponent<LTweenDynamicMove>(); motion.AddComponent<LTweenMotion>().dynamic = true;
        var shot = Add<CircleCollider2D>("shot").gameObject.AddComponent<ProjectileBehaviour>(); shot.transform.position = foe.transform.position;
        shot.StartProjectile(new ProjectileData { speed = 1, projectileFx = new FxInfo(""), explosionFx = new FxInfo(""), projectileSound = new SoundInfo(""), explosionSound = new SoundInfo(""), projectileFxParamData = new FxParamData(),
            skillDamage = new[] { new SkillDamage { skillDamageType = SkillDamageType.DamageAndAbsorb } }, spawnDatas = new SpawnData[0] }, src, shot.transform.position, motion, null);
        Frames(5);
        Assert.Equal((0, hp + (int)(0.02f * src.GetMaxHP())), (foe.GetHP(), src.GetHP()));
    }
}
