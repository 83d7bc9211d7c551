/*
 * Checks that PlayMaker FSM actions give the game's components the expected effects when run
 * inside real FSMs, stepped by FrameLoop. Each test calls World.Start, builds its objects and an
 * FSM with the action under test (through EffectsScene or by adding states by hand), and advances
 * frames. It then asserts the resulting variable values, component states and the FSM's active
 * state. Timed cases use FrameLoop.Run with seconds chosen to fall either side of the expected
 * moment.
 */
using System.Linq;
using com.lanbenex.dotween;
using com.lanbenex.fps.AI.Projectiles;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class FsmActionsTests
{
    /// <summary>
    /// Looks an event up by name through FsmEvent.GetFsmEvent, so the event an action sends matches
    /// the string given to AddTransition.
    /// </summary>
    static FsmEvent Event(string name) { return FsmEvent.GetFsmEvent(name); }

    // ---- J37 generic FSM actions ----

    [Fact]
    public void GenericActionsSetTheirVariablesFromTheOwner()
    {
        World.Start();
        GameObject soldier = new GameObject("Soldier");
        // Places the owner at (3, 4, 0), so its distance to Vector3.zero is sqrt(9 + 16) = 5, the
        // value asserted below.
        soldier.transform.position = new Vector3(3f, 4f, 0f);
        Animator body = new GameObject("Body").AddComponent<Animator>();
        body.transform.parent = soldier.transform;
        FsmGameObject self = new FsmGameObject();
        FsmObject animator = new FsmObject { ObjectType = typeof(Animator) };
        FsmInt rest = new FsmInt();
        FsmFloat distance = new FsmFloat();
        PlayMakerFSM fsm = EffectsScene.Fsm(soldier, "Soldier",
            new BindFsmGameObject { storeFSMGameObject = self },
            new GetComponentInChildren { storeComponent = animator },
            new IntRemainder { integer1 = 7, integer2 = 3, storeResult = rest },
            new GetVectorDistance { target = Vector3.zero, storeResult = distance });
        FrameLoop.Step();
        Assert.Equal("Done", fsm.ActiveStateName);
        Assert.Same(soldier, self.Value);
        Assert.Same(body, animator.Value);
        // IntRemainder of 7 and 3 gives 7 % 3 = 1.
        Assert.Equal(1, rest.Value);
        Assert.Equal(5f, distance.Value);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void CompareMaterialSendsTheEventOfItsResult(bool same)
    {
        World.Start();
        Material mine = new Material((Shader)null);
        FsmBool result = new FsmBool();
        PlayMakerFSM fsm = new GameObject("Skin").AddComponent<PlayMakerFSM>();
        // With same true, both fields hold one instance; otherwise compareTo is a copy made with
        // the Material copy constructor, which is expected to count as not equal.
        fsm.Fsm.AddState("Compare", new CompareMaterial { materialVariable = mine, compareTo = same ? mine : new Material(mine),
            equalEvent = Event("EQUAL"), notEqualEvent = Event("OTHER"), storeResult = result })
            .AddTransition("EQUAL", "Equal").AddTransition("OTHER", "Other");
        fsm.Fsm.AddState("Equal");
        fsm.Fsm.AddState("Other");
        FrameLoop.Step();
        Assert.Equal(same ? "Equal" : "Other", fsm.ActiveStateName);
        Assert.Equal(same, result.Value);
    }

    [Fact]
    public void ExecuteMethodPollsABoolMethodAndSendsTheEventOfItsAnswer()
    {
        World.Start();
        EffectsScene.Make<TimeManager>("TimeManager");
        OptimizedTrail trail = EffectsScene.Make<OptimizedTrail>("Trail", null, typeof(LineRenderer));
        trail.InitTrail(Vector3.zero, false);
        FsmBool visible = new FsmBool();
        PlayMakerFSM fsm = trail.gameObject.AddComponent<PlayMakerFSM>();
        fsm.Fsm.AddState("Watch", new ExecuteMethod { behaviour = "OptimizedTrail", methodName = "IsVisible", falseEvent = Event("GONE"),
            storeResult = new FsmVar(visible), everyFrame = true }).AddTransition("GONE", "Gone");
        fsm.Fsm.AddState("Gone");
        // The trail is expected to stay visible through 2.9 s and turn invisible by 3.1 s. Since
        // everyFrame is set, the action keeps polling IsVisible and sends GONE on the first false
        // answer.
        FrameLoop.Run(2.9f);
        Assert.Equal("Watch", fsm.ActiveStateName);
        Assert.True(visible.Value);
        FrameLoop.Run(0.2f);
        Assert.Equal("Gone", fsm.ActiveStateName);
        Assert.False(visible.Value);
    }

    [Fact]
    public void ExecuteMethodPassesTheFsmValuesAsParameters()
    {
        World.Start();
        OptimizeMaps maps = EffectsScene.Make<OptimizeMaps>("Maps");
        // Builds one "Piece" under each of five named children of the Maps object, in order Sky,
        // 2, 3, 4, 5.
        GameObject[] pieces = new[] { "Sky", "2", "3", "4", "5" }.Select(name =>
        {
            GameObject piece = new GameObject("Piece");
            piece.transform.parent = new GameObject(name) { transform = { parent = maps.transform } }.transform;
            return piece;
        }).ToArray();
        FsmInt level = new FsmInt { Value = 4 };
        // Initialize is listed before Optimize, so it runs first. The FsmInt is passed as
        // Optimize's argument.
        EffectsScene.Fsm(maps.gameObject, "Maps",
            new ExecuteMethod { behaviour = "OptimizeMaps", methodName = "Initialize" },
            new ExecuteMethod { behaviour = "OptimizeMaps", methodName = "Optimize", parameters = new[] { new FsmVar(level) } });
        FrameLoop.Step();
        // With level 4, the expected result is that only the piece under "2" ends up inactive.
        Assert.Equal(new[] { true, false, true, true, true }, pieces.Select(p => p.activeSelf));
    }

    [Theory]
    [InlineData("OptimizeMaps", "NoSuchMethod")]
    [InlineData("NoSuchBehaviour", "Initialize")]
    public void ExecuteMethodWithABadNameEndsItsActionWithoutACall(string behaviour, string method)
    {
        World.Start();
        OptimizeMaps maps = EffectsScene.Make<OptimizeMaps>("Maps");
        // A missing method or a missing behaviour must still let the action finish, so the FSM
        // reaches "Done" instead of hanging.
        PlayMakerFSM fsm = EffectsScene.Fsm(maps.gameObject, "Maps", new ExecuteMethod { behaviour = behaviour, methodName = method });
        FrameLoop.Step();
        Assert.Equal("Done", fsm.ActiveStateName);
    }

    [Fact]
    public void PlayerActionsReadTheHealthAndTheWieldedWeapon()
    {
        World.Start();
        FPSEventHandler player = EffectsScene.Player();
        // One frame is stepped before the health and weapon are set.
        FrameLoop.Step();
        player.GetComponent<PlayerDamageHandler>().CurrentHealth = 40f;
        player.GetComponent<FPSWeaponHandler>().SetWeapon(2);
        FsmFloat health = new FsmFloat();
        FsmInt weapon = new FsmInt();
        // GetPlayerHealth is read once; GetPlayerCurrentWeaponIndex has everyFrame set, so later
        // steps keep refreshing its variable.
        EffectsScene.Run(new GetPlayerHealth { healthRestore = health }, new GetPlayerCurrentWeaponIndex { resut = weapon, everyFrame = true });
        Assert.Equal(40f, health.Value);
        Assert.Equal(2, weapon.Value);
        player.GetComponent<FPSWeaponHandler>().SetWeapon(1);
        // One step is enough for the every-frame action to pick up the switch from weapon 2 to
        // weapon 1.
        FrameLoop.Step();
        Assert.Equal(1, weapon.Value);
    }

    [Fact]
    public void MonsterActionsCheckTheModelAndRestartItsMoveFsm()
    {
        World.Start();
        GameController level = EffectsScene.Level();
        GameObject monster = level.AllLiveMonsters.Keys.Single();
        MonsterInfo info = level.AllLiveMonsters[monster];
        // The move FSM is disabled first, so the later assert proves RestartFSMCompo turned it
        // back on, in its "Walk" state.
        info.FSMMoveCompo.enabled = false;
        // Starts at -1 so the assert of 1 shows GenderCheck wrote the value.
        FsmInt gender = new FsmInt { Value = -1 };
        EffectsScene.Fsm(monster, "Check", new GenderCheck { storeResult = gender }, new RestartFSMCompo());
        FrameLoop.Step();
        Assert.Equal(1, gender.Value);
        Assert.True(info.FSMMoveCompo.enabled);
        Assert.Equal("Walk", info.FSMMoveCompo.ActiveStateName);
    }

    [Theory]
    [InlineData("MonsterMove", true)]
    [InlineData("MonsterAttack", false)]
    public void EnableFPSFSMSwitchesTheMonstersFsmWhileItsStateLasts(string fsmName, bool enable)
    {
        World.Start();
        GameController level = EffectsScene.Level();
        GameObject monster = level.AllLiveMonsters.Keys.Single();
        PlayMakerFSM target = monster.GetComponents<PlayMakerFSM>().Single(f => f.FsmName == fsmName);
        // The target starts in the opposite of the wanted state, so the first assert can only pass
        // if the action switched it.
        target.enabled = !enable;
        PlayMakerFSM fsm = monster.AddComponent<PlayMakerFSM>();
        fsm.Fsm.AddState("Hold", new EnableFPSFSM { fsmName = fsmName, enable = enable, resetOnExit = true }).AddTransition("LET_GO", "Free");
        fsm.Fsm.AddState("Free");
        FrameLoop.Step();
        Assert.Equal(enable, target.enabled);
        if (enable) Assert.Equal("Walk", target.ActiveStateName);
        // The assert follows SendEvent with no frame step, so the resetOnExit restore is expected
        // to happen during the transition itself.
        fsm.SendEvent("LET_GO");
        Assert.Equal(!enable, target.enabled);
    }

    [Fact]
    public void EnableFPSFSMFindsAnAllysAttackFsmByName()
    {
        World.Start();
        AllyInfo ally = EffectsScene.Make<AllyInfo>("ally01");
        PlayMakerFSM attack = ally.gameObject.AddComponent<PlayMakerFSM>();
        attack.FsmName = "AllyAttack";
        attack.enabled = false;
        // The FSM is found by its FsmName on the ally, and the asserts expect it enabled and
        // stored as the ally's FSMAttackCompo.
        EffectsScene.Fsm(ally.gameObject, "AllyMain", new EnableFPSFSM { fsmName = "AllyAttack", enable = true });
        FrameLoop.Step();
        Assert.True(attack.enabled);
        Assert.Same(attack, ally.FSMAttackCompo);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void EnableRigdollHandsTheBodyToPhysicsOrBackToItsAnimator(bool enable)
    {
        World.Start();
        GameObject body = new GameObject("monster02", typeof(Animator));
        Rigidbody arm = new GameObject("Arm").AddComponent<Rigidbody>();
        arm.transform.parent = body.transform;
        // The arm starts with isKinematic equal to enable, the opposite of what the action should
        // leave, so the assert can detect the change.
        arm.isKinematic = enable;
        ParticleSystem blood = new GameObject("Blood").AddComponent<ParticleSystem>();
        ParticleSystem drops = new GameObject("Drops").AddComponent<ParticleSystem>();
        drops.transform.parent = blood.transform;
        // The particle system is given as the parent "Blood", yet the assert checks its child
        // "Drops", so playing must reach child systems.
        PlayMakerFSM fsm = EffectsScene.Fsm(body, "Dead", new EnableRigdoll { enable = enable }, new PlayParticleSystem { ps = blood });
        FrameLoop.Step();
        Assert.Equal(!enable, arm.isKinematic);
        Assert.Equal(!enable, body.GetComponent<Animator>().enabled);
        Assert.True(drops.isPlaying);
        // After these actions the FSM is expected to be in "Run", not "Done".
        Assert.Equal("Run", fsm.ActiveStateName);
    }

    [Fact]
    public void MessengerVector3AndQuaternionMovesTheAudioListener()
    {
        World.Start();
        Transform listener = AudioController.Instance.GetComponentInChildren<AudioListener>().transform;
        EffectsScene.Run(new MessengerVector3AndQuaternion { messengerEvent = "AudioController_SetListenerPositionAndRotation",
            position = new Vector3(1f, 2f, 3f), rotation = Quaternion.Euler(0f, 90f, 0f) });
        Assert.Equal(new Vector3(1f, 2f, 3f), listener.position);
        // Only the yaw is checked, to 3 decimal places, because Euler angles read back as floats.
        Assert.Equal(90f, listener.eulerAngles.y, 3);
    }

    [Fact]
    public void DOTweenMoveToMovesTheOwnerInRealTimeAndSendsItsCompleteEvent()
    {
        World.Start();
        // Game time is frozen with a time scale of 0, so any movement seen must come from unscaled
        // time.
        Time.timeScale = 0f;
        PlayMakerFSM fsm = new GameObject("Lift").AddComponent<PlayMakerFSM>();
        fsm.Fsm.AddState("Move", new DOTweenMoveTo { toPosition = new Vector3(0f, 0f, 10f), OnComplete = Event("ARRIVED") }).AddTransition("ARRIVED", "There");
        fsm.Fsm.AddState("There");
        FrameLoop.Run(0.5f);
        Assert.Equal("Move", fsm.ActiveStateName);
        // About half of the 10-unit move is expected after 0.5 s, and the full move with ARRIVED
        // sent by 1.1 s.
        Assert.InRange(fsm.transform.position.z, 4f, 6f);
        FrameLoop.Run(0.6f);
        Assert.Equal(new Vector3(0f, 0f, 10f), fsm.transform.position);
        Assert.Equal("There", fsm.ActiveStateName);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DOTweenScaleToFollowsTheSlowMotionAndStopsWhenItsStateIsLeft(bool leave)
    {
        World.Start();
        EffectsScene.Make<TimeManager>("TimeManager");
        FrameLoop.Step();
        // Slows game time to half speed before the tween starts.
        TimeManager.SlowTime(0.5f, 100f);
        PlayMakerFSM fsm = new GameObject("Balloon").AddComponent<PlayMakerFSM>();
        fsm.Fsm.AddState("Grow", new DOTweenScaleTo { vectorScale = new Vector3(2f, 2f, 2f), time = 1f, stopOnExit = true })
            .AddTransition("FINISHED", "Big").AddTransition("POP", "Popped");
        fsm.Fsm.AddState("Big");
        fsm.Fsm.AddState("Popped");
        FrameLoop.Run(1f);
        // At half speed, one real second covers about half of the 1 s tween, so scale goes from 1
        // to about 1.5.
        Assert.InRange(fsm.transform.localScale.x, 1.4f, 1.6f);
        if (leave) fsm.SendEvent("POP");
        FrameLoop.Run(1.2f);
        Assert.Equal(leave ? "Popped" : "Big", fsm.ActiveStateName);
        // Leaving through POP with stopOnExit must freeze the scale below 1.7. Staying lets the
        // tween finish, send FINISHED and reach "Big".
        Assert.Equal(leave, fsm.transform.localScale.x < 1.7f);
    }

    // ---- J2 the save store's FSM actions ----

    [Theory]
    [InlineData("")]
    [InlineData("J2Fsm")]
    public void PrefsActionsWriteAndReadTheSavedValuesAndNoneRemovesThem(string index)
    {
        World.Start();
        EffectsScene.Run(new xDataPrefsSetInt { index = index, key = "J2FsmCoins", value = 7 }, new xDataPrefsSetBool { index = index, key = "J2FsmVip", value = true });
        // An empty index means the plain store, read with the key-only Get; any other index is
        // read through the indexed Get.
        Assert.Equal(7, index == "" ? xDataPrefs.Get("J2FsmCoins", 0) : xDataPrefs.Get(index, "J2FsmCoins", 0));
        FsmInt coins = new FsmInt();
        FsmBool vip = new FsmBool();
        EffectsScene.Run(new xDataPrefsGetInt { index = index, key = "J2FsmCoins", variable = coins }, new xDataPrefsGetBool { index = index, key = "J2FsmVip", variable = vip });
        Assert.Equal(7, coins.Value);
        Assert.True(vip.Value);
        // Setting a None variable is expected to remove the key, so the bool read back falls to
        // its default of false.
        EffectsScene.Run(new xDataPrefsSetInt { index = index, key = "J2FsmCoins", value = EffectsScene.None<FsmInt>() },
            new xDataPrefsSetBool { index = index, key = "J2FsmVip", value = EffectsScene.None<FsmBool>() });
        Assert.False(index == "" ? xDataPrefs.Get("J2FsmVip", false) : xDataPrefs.Get(index, "J2FsmVip", false));
        // Once the key is removed, GetInt must leave the variable untouched, so the 3 set here
        // survives the read.
        coins.Value = 3;
        EffectsScene.Run(new xDataPrefsGetInt { index = index, key = "J2FsmCoins", variable = coins });
        Assert.Equal(3, coins.Value);
    }
}
