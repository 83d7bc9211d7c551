/*
 * Exercises the time, audio and effects code through simulated frames: slow motion and pausing in
 * TimeManager, PersistentCoroutine timers, the combo counter, audio sent over Messenger, pooled
 * particle effects and bullets, and several single-purpose components. Every test calls
 * World.Start(), builds its objects with EffectsScene helpers or plain GameObjects, then advances
 * time with FrameLoop.Step, Run or RunUntil before asserting. The expected values follow from the
 * durations each test sets. Changing a duration means rechecking the run lengths that come after
 * it.
 */
using System.Linq;
using HutongGames.PlayMaker;
using com.lanbenex.fps.AI.Projectiles;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class EffectsTests
{
    /// <summary>
    /// A bare clip is told apart only by reference, which is how Playing matches it.
    /// </summary>
    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    static AudioSource Playing(AudioClip clip)
    {
        // SingleOrDefault gives null when nothing plays the clip and throws if two sources do, so
        // each call also checks that the clip is not playing twice.
        return AudioController.Instance.GetComponentsInChildren<AudioSource>().SingleOrDefault(s => s.clip == clip && s.isPlaying);
    }

    // ---- J29 slow motion and timers ----

    [Fact]
    public void SlowMotionFromAnFsmSlowsTheClockAndTimedObjectsThenEasesBack()
    {
        World.Start();
        EffectsScene.Make<TimeManager>("TimeManager");
        // Make adds the Animator before the timed component and only then activates the object, so
        // the Animator already exists when the timed object wakes.
        Animator anim = EffectsScene.Make<TimeManagerTimedGameObject>("Enemy", null, typeof(Animator)).GetComponent<Animator>();
        // A single frame is enough: the scale of 0.5 reaches both the clock and the animator at
        // once.
        EffectsScene.Run(new TimeManagetSetTimeScaleForTime { timeScale = 0.5f, duration = 1f, realTime = true });
        Assert.Equal(0.5f, TimeManager.TimeScale);
        Assert.Equal(0.5f, anim.speed);
        FrameLoop.Step();
        // Scaled delta is the real step times 0.5, and the unscaled delta stays one full step.
        Assert.Equal(FrameLoop.step * 0.5f, TimeManager.DeltaTime(true), 5);
        Assert.Equal(FrameLoop.step, TimeManager.DeltaTime(false), 5);
        // By 1.5 s the 1 s hold has ended and the scale is partway back, between 0.6 and 0.99; at
        // 2.1 s it is back to 1.
        FrameLoop.Run(1.5f);
        Assert.InRange(TimeManager.TimeScale, 0.6f, 0.99f);
        FrameLoop.Run(0.6f);
        Assert.Equal(1f, TimeManager.TimeScale, 4);
        Assert.Equal(1f, anim.speed, 4);
    }

    [Fact]
    public void ADestroyedTimedObjectNoLongerFollowsTheScale()
    {
        World.Start();
        EffectsScene.Make<TimeManager>("TimeManager");
        TimeManagerTimedGameObject timed = EffectsScene.Make<TimeManagerTimedGameObject>("Enemy", null, typeof(Animator));
        Animator anim = timed.GetComponent<Animator>();
        // Only the timed component is destroyed, and a frame passes so the destroy completes. The
        // Animator left on the object keeps speed 1 through the slow-down.
        Object.Destroy(timed);
        FrameLoop.Step();
        TimeManager.SlowTime(0.5f, 1f);
        Assert.Equal(1f, anim.speed);
    }

    [Fact]
    public void APausedManagerStopsItsClockAndWaitsUntilUnpaused()
    {
        World.Start();
        EffectsScene.Make<TimeManager>("TimeManager");
        PlayMakerFSM fsm = new GameObject("Wave").AddComponent<PlayMakerFSM>();
        // Pause finishes at once and hands over to Wait. Wait counts 0.5 s of manager time and
        // then sends GO.
        fsm.Fsm.AddState("Pause", new TimeManagerPause { pause = true }).AddTransition("FINISHED", "Wait");
        fsm.Fsm.AddState("Wait", new TimeManagerWait { time = 0.5f, affectByTimeManager = true, finishEvent = FsmEvent.GetFsmEvent("GO") }).AddTransition("GO", "Go");
        fsm.Fsm.AddState("Go");
        // With the manager paused, its scaled delta is 0, so two full seconds leave Wait
        // unfinished while the real delta still ticks one step per frame.
        FrameLoop.Run(2f);
        Assert.Equal("Wait", fsm.ActiveStateName);
        Assert.Equal(0f, TimeManager.DeltaTime(true));
        Assert.Equal(FrameLoop.step, TimeManager.RealDeltaTime, 5);
        EffectsScene.Run(new TimeManagerPause { pause = false });
        // The paused time is not counted. 0.4 s after unpausing is short of the 0.5 s wait, and
        // 0.6 s is past it.
        FrameLoop.Run(0.4f);
        Assert.Equal("Wait", fsm.ActiveStateName);
        FrameLoop.Run(0.2f);
        Assert.Equal("Go", fsm.ActiveStateName);
    }

    [Fact]
    public void APauseWhileTheScaleEasesBackStillEndsAtFullSpeed()
    {
        World.Start();
        EffectsScene.Make<TimeManager>("TimeManager");
        // The 0.1 s hold is over by 0.5 s, so the pause lands while the scale is easing back. 1.1
        // s after unpausing it must still reach 1.
        TimeManager.SlowTime(0.5f, 0.1f);
        FrameLoop.Run(0.5f);
        EffectsScene.Run(new TimeManagerPause { pause = true });
        FrameLoop.Run(1.5f);
        EffectsScene.Run(new TimeManagerPause { pause = false });
        FrameLoop.Run(1.1f);
        Assert.Equal(1f, TimeManager.TimeScale, 4);
    }

    [Fact]
    public void TheSlowestLiveRequestWinsAndForceClearingEndsThemAll()
    {
        World.Start();
        EffectsScene.Make<TimeManager>("TimeManager");
        // Two live requests: 0.8 for 10 s and 0.5 for 0.5 s. A plain SetTimeScale of 0.9 is
        // refused while they last.
        TimeManager.SlowTime(0.8f, 10f);
        TimeManager.SlowTime(0.5f, 0.5f);
        Assert.False(TimeManager.SetTimeScale(0.9f));
        FrameLoop.Step();
        Assert.Equal(0.5f, TimeManager.TimeScale);
        // After 2.2 s the short request has ended, and the scale settles on the 0.8 request that
        // still has seconds to run.
        FrameLoop.Run(2.2f);
        Assert.Equal(0.8f, TimeManager.TimeScale, 4);
        // Force clearing drops the 10 s request too, so the scale returns to 1 within 1.1 s.
        EffectsScene.Run(new TimeManagerForceClearSlowMode());
        FrameLoop.Run(1.1f);
        Assert.Equal(1f, TimeManager.TimeScale, 4);
    }

    [Fact]
    public void ATimedObjectFreezesAtZeroScaleAndGetsItsMotionBack()
    {
        World.Start();
        EffectsScene.Make<TimeManager>("TimeManager");
        // The trail time of 2 is set before activation, so it is the value the timed object finds
        // when it wakes.
        TimeManagerTimedGameObject timed = EffectsScene.Make<TimeManagerTimedGameObject>("Crate", t => t.GetComponent<TrailRenderer>().time = 2f,
            typeof(Rigidbody), typeof(AudioSource), typeof(TrailRenderer));
        Rigidbody body = timed.GetComponent<Rigidbody>();
        // The velocity is set one frame after creation, so the freeze has to keep a velocity given
        // after the object started.
        FrameLoop.Step();
        body.velocity = new Vector3(0f, 0f, 3f);
        // At scale 0 the body turns kinematic, the pitch drops to 0.15 rather than to 0, and the
        // trail time goes to 0.
        TimeManager.SlowTime(0f, 1f);
        FrameLoop.Run(3f);
        Assert.True(body.isKinematic);
        Assert.Equal(0.15f, timed.GetComponent<AudioSource>().pitch);
        Assert.Equal(0f, timed.GetComponent<TrailRenderer>().time);
        // Once the scale is back to 1, the body is dynamic again with its velocity of 3 along z,
        // and pitch and trail time are back to 1 and 2.
        TimeManager.ForceStopTimeScale();
        FrameLoop.Run(1.2f);
        Assert.False(body.isKinematic);
        Assert.Equal(new Vector3(0f, 0f, 3f), body.velocity);
        Assert.Equal(1f, timed.GetComponent<AudioSource>().pitch, 4);
        Assert.Equal(2f, timed.GetComponent<TrailRenderer>().time, 4);
    }

    [Fact]
    public void AMovingTimedBodyKeepsItsMotionAndIsSlowedWithTheScale()
    {
        World.Start();
        EffectsScene.Make<TimeManager>("TimeManager");
        // These velocities are set before the object wakes, so they are the ones it starts from.
        TimeManagerTimedGameObject timed = EffectsScene.Make<TimeManagerTimedGameObject>("Crate", t =>
        {
            t.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 4f);
            t.GetComponent<Rigidbody2D>().velocity = new Vector2(4f, 0f);
        }, typeof(Rigidbody), typeof(Rigidbody2D));
        Rigidbody body = timed.GetComponent<Rigidbody>();
        Rigidbody2D body2D = timed.GetComponent<Rigidbody2D>();
        Assert.Equal(new Vector3(0f, 0f, 4f), body.velocity);
        // The change is immediate: both velocities are halved, 4 to 2, with no frame in between.
        TimeManager.SlowTime(0.5f, 0.5f);
        Assert.Equal(new Vector3(0f, 0f, 2f), body.velocity);
        Assert.Equal(new Vector2(2f, 0f), body2D.velocity);
        // 0.5 s of hold plus the ease back fits within 2.5 s, after which both speeds are back to
        // 4.
        FrameLoop.Run(2.5f);
        Assert.Equal(4f, body.velocity.z, 4);
        Assert.Equal(4f, body2D.velocity.x, 4);
    }

    [Fact]
    public void TimeActionsHoldTheScaleAndReadTheSlowedClock()
    {
        World.Start();
        EffectsScene.Make<TimeManager>("TimeManager");
        // The manager runs one frame before the FSM is built.
        FrameLoop.Step();
        FsmFloat scale = new FsmFloat(), delta = new FsmFloat();
        // The three actions run every frame in one state, so the scale is set to 0.5 each frame,
        // then read back, then used for the scaled delta.
        PlayMakerFSM fsm = EffectsScene.Fsm(new GameObject("Boss"), "Boss", new TimeManagetSetTimeScale { timeScale = 0.5f, everyFrame = true },
            new TimeManagetGetTimeScale { store = scale, everyFrame = true },
            new TimeManagerDeltaTime { storeValue = delta, affectByTimeManager = true, everyFrame = true });
        FrameLoop.Run(1f);
        // Read after 1 s, the held scale stays in 0.5–0.55, and the delta is that scale times one
        // step.
        Assert.InRange(scale.Value, 0.5f, 0.55f);
        Assert.InRange(delta.Value, 0.5f * FrameLoop.step, 0.55f * FrameLoop.step);
        // FINISHED moves the FSM to Done, and the set action stops running with it. The scale is
        // then back at 1 within 1.1 s.
        fsm.SendEvent("FINISHED");
        FrameLoop.Run(1.1f);
        Assert.Equal(1f, TimeManager.TimeScale, 4);
    }

    [Fact]
    public void AClosedTimerIsDroppedWithoutHoldingUpTheOthers()
    {
        World.Start();
        // This timer is closed without ever being started. It must not block the timer created
        // after it.
        PersistentCoroutine.Timer(1f, () => { }).Close();
        int fired = 0;
        PCT next = PersistentCoroutine.Timer(0f, () => fired++, PCTType.Once);
        next.Start();
        // A 0 s Once timer fires on the first frame and fires once.
        FrameLoop.Step();
        Assert.Equal(1, fired);
        // One more frame clears the list: the closed timer and the Once timer that closed after
        // firing are both gone.
        FrameLoop.Step();
        Assert.Empty(Singleton<PersistentCoroutine>.Instance.Timers);
    }

    [Theory]
    [InlineData(PCTType.Idle, 1, false)]
    [InlineData(PCTType.Loop, 2, true)]
    [InlineData(PCTType.Once, 1, false)]
    public void AfterFiringAnIdleTimerStopsALoopStartsOverAndOnceCloses(PCTType type, int fires, bool enabled)
    {
        World.Start();
        int fired = 0;
        // A 1 s timer run for 2.5 s. Idle fires at 1 s and stops, still open. Loop fires at 1 s
        // and 2 s and stays enabled. Once fires at 1 s and closes.
        PCT timer = PersistentCoroutine.Timer(1f, () => fired++, type);
        timer.Start();
        FrameLoop.Run(2.5f);
        Assert.Equal(fires, fired);
        Assert.Equal(enabled, timer.Enabled);
        Assert.Equal(type == PCTType.Once, timer.IsClosed);
    }

    [Fact]
    public void TimersStandStillWhileTheApplicationIsPaused()
    {
        World.Start();
        int fired = 0;
        PersistentCoroutine.Timer(1f, () => fired++).Start();
        // 0.5 s runs before the pause. The 3 s paused are not counted, so after unpausing 0.4 s
        // makes 0.9 s with no fire, and 0.2 s more makes 1.1 s and one fire.
        FrameLoop.Run(0.5f);
        FrameLoop.Pause(true);
        FrameLoop.Run(3f);
        FrameLoop.Pause(false);
        FrameLoop.Run(0.4f);
        Assert.Equal(0, fired);
        FrameLoop.Run(0.2f);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void AFuncTimerIsTriedAgainUntilItAnswersTrue()
    {
        World.Start();
        int tries = 0;
        // Timer2 takes a Func<bool>. Here the first try at 1 s answers false and the second at 2 s
        // answers true. The timer then stops, so 3.5 s holds no third try.
        PCT timer = PersistentCoroutine.Timer2(1f, () => ++tries == 2);
        timer.Start();
        FrameLoop.Run(3.5f);
        Assert.Equal(2, tries);
        Assert.False(timer.Enabled);
    }

    // ---- J30 combo ----

    [Fact]
    public void HitsCountIntoTheGlobalComboPlayTheirClipAndResetAfterTenSeconds()
    {
        World.Start();
        // Nine clips named combo10 to combo90. They are added in setup, before the manager wakes.
        AudioClip[] clips = Enumerable.Range(1, 9).Select(i => Clip("combo" + i * 10)).ToArray();
        ComboManager combo = EffectsScene.Make<ComboManager>("Combo", c => c.audioList.AddRange(clips));
        ComboController view = EffectsScene.Make<ComboController>("ComboView", null, typeof(UISprite), typeof(TweenAlpha));
        Assert.NotNull(AudioController.Instance);
        // Ten increments write 10 to the global GAMING_COMBO int and start the first clip,
        // combo10.
        for (int i = 0; i < 10; i++) combo.Combo++;
        Assert.Equal(10, FsmVariables.GlobalVariables.GetFsmInt("GAMING_COMBO").Value);
        Assert.NotNull(Playing(clips[0]));
        // At 9.9 s the count is still 10, but the view has already faded to alpha 0 and turned its
        // TweenAlpha off.
        FrameLoop.Run(9.9f);
        Assert.Equal(10, combo.Combo);
        Assert.Equal(0f, view.GetComponent<UISprite>().alpha);
        Assert.False(view.GetComponent<TweenAlpha>().enabled);
        // Passing 10 s resets the global count to 0.
        FrameLoop.Run(0.2f);
        Assert.Equal(0, FsmVariables.GlobalVariables.GetFsmInt("GAMING_COMBO").Value);
    }

    [Fact]
    public void OnlyARisingComboRestartsTheTenSecondWindow()
    {
        World.Start();
        ComboManager combo = EffectsScene.Make<ComboManager>("Combo");
        // Lowering 5 to 3 at 6 s leaves the window running from 0 s, so the count is 0 at 10.1 s.
        combo.Combo = 5;
        FrameLoop.Run(6f);
        combo.Combo = 3;
        FrameLoop.Run(4.1f);
        Assert.Equal(0, combo.Combo);
        combo.Combo = 5;
        FrameLoop.Run(6f);
        // Raising 5 to 8 at 6 s restarts the window. At 10.1 s only 4.1 s have passed since then,
        // so 8 remains.
        combo.Combo = 8;
        FrameLoop.Run(4.1f);
        Assert.Equal(8, combo.Combo);
    }

    // ---- J31 audio ----

    [Fact]
    public void BgmAndEffectsSentThroughMessengerPlayFromThePoolAndMuteIsKept()
    {
        World.Start();
        // Mute is cleared first because a mute outlives World.Start, as the end of this test
        // shows.
        AudioController.Mute = false;
        AudioClip bgm = Clip("bgm"), shot = Clip("shot");
        Messenger.Broadcast("PlayBGM", bgm);
        // After 0.7 s the BGM Source child is playing the broadcast clip at full volume.
        FrameLoop.Run(0.7f);
        AudioSource bgmSource = AudioController.Instance.transform.Find("BGM Source").GetComponent<AudioSource>();
        Assert.Same(bgm, bgmSource.clip);
        Assert.True(bgmSource.isPlaying);
        Assert.Equal(1f, bgmSource.volume, 4);
        // The "At" event carries a position, and the pooled source that plays the shot is moved
        // there.
        EffectsScene.Run(new MessengerPlayAudioClip { messengerEvent = "PlayAudioEffectAt", audioClip = shot, position = new Vector3(1f, 2f, 3f) });
        Assert.Equal(new Vector3(1f, 2f, 3f), Playing(shot).transform.position);
        AudioController.Mute = true;
        Assert.Equal(0f, AudioListener.volume);
        // Starting over still gives a controller, and the listener volume stays at 0 while muted.
        World.Start();
        Assert.NotNull(AudioController.Instance);
        Assert.Equal(0f, AudioListener.volume);
        // Unmuting here keeps the remaining tests audible.
        AudioController.Mute = false;
    }

    [Fact]
    public void StopAllStopsTheOneShotsButNotTheLoops()
    {
        World.Start();
        AudioClip shot = Clip("shot"), engine = Clip("engine");
        Assert.NotNull(AudioController.Instance);
        // The position is a None variable, so the plain PlayAudioEffect event is used.
        EffectsScene.Run(new MessengerPlayAudioClip { messengerEvent = "PlayAudioEffect", audioClip = shot, position = EffectsScene.None<FsmVector3>() });
        AudioSource first = Playing(shot);
        // Playing the same clip again stops the first source, and a single source is left playing
        // it.
        Messenger.Broadcast("PlayAudioEffect", shot);
        Assert.False(first.isPlaying);
        Assert.NotNull(Playing(shot));
        Messenger.Broadcast("PlayAudioEffectLoop", engine);
        // StopAllAudioEffect stops the one-shot but leaves the loop started just before it.
        Messenger.Broadcast("StopAllAudioEffect");
        Assert.Null(Playing(shot));
        AudioSource loop = Playing(engine);
        Assert.True(loop.loop);
        // The loop stops at once, and its object is switched off on the next frame.
        Messenger.Broadcast("StopAudioEffectLoop", engine);
        Assert.False(loop.isPlaying);
        FrameLoop.Step();
        Assert.False(loop.gameObject.activeSelf);
    }

    [Fact]
    public void TheAudioControllerStillHearsBroadcastsAfterALevelLoad()
    {
        World.Start();
        AudioClip shot = Clip("shot");
        Assert.NotNull(AudioController.Instance);
        // After a level load and one frame, the controller found earlier must still answer
        // broadcasts.
        Application.LoadLevel("Level1-1");
        FrameLoop.Step();
        Messenger.Broadcast("PlayAudioEffect", shot);
        Assert.NotNull(Playing(shot));
    }

    // ---- J38 effects and helpers ----

    static GameObject Spark(bool loop = false)
    {
        GameObject prefab = GameObject.CreatePrefab("Spark");
        ParticleSystem ps = prefab.AddComponent<ParticleSystem>();
        // With a duration and lifetime of 0.5 s each, a non-looping spark is finished about 1 s
        // after it starts.
        ps.duration = 0.5f;
        ps.startLifetime = 0.5f;
        ps.loop = loop;
        return prefab;
    }

    /// <summary>
    /// Finds the particle systems in the scene; the tests use it to pick out spawned instances.
    /// </summary>
    static ParticleSystem[] LiveSparks() { return Object.FindObjectsOfType<ParticleSystem>(); }

    static void EffectsWorld()
    {
        World.Start();
        EffectsScene.Make<TimeManager>("TimeManager");
        EffectsScene.Make<ParticleEffectManager>("Effects");
    }

    [Fact]
    public void ParticleEffectsPlayFromTheirPoolAndGoBackWhenTheyDie()
    {
        EffectsWorld();
        GameObject prefab = Spark();
        // The last argument is false, so a busy instance is not taken back when the pool is full.
        ParticleEffectManager.RegisterEffect(prefab, 2, 2, false);
        ParticleEffectManager.SpawnEffect(prefab, new Vector3(1f, 0f, 0f), Quaternion.identity);
        ParticleSystem spark = LiveSparks().Single();
        Assert.Equal(new Vector3(1f, 0f, 0f), spark.transform.position);
        Assert.True(spark.isPlaying);
        // 1.1 s is past the spark's 0.5 s duration plus 0.5 s lifetime, so it is back in the pool
        // and inactive.
        FrameLoop.Run(1.1f);
        Assert.False(spark.gameObject.activeSelf);
        // A prefab that was never registered gives null rather than an instance.
        Assert.Null(ParticleEffectManager.SpawnEffect(GameObject.CreatePrefab("Unregistered"), Vector3.zero, Quaternion.identity));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EffectsThatDieInTheSameFrameAreAllPutAway(bool slowed)
    {
        EffectsWorld();
        GameObject prefab = Spark();
        ParticleEffectManager.RegisterEffect(prefab, 3, 3, false);
        for (int i = 0; i < 3; i++) ParticleEffectManager.SpawnEffect(prefab, Vector3.zero, Vector3.forward, slowed);
        GameObject[] sparks = LiveSparks().Select(p => p.gameObject).ToArray();
        // Frames run until the first spark switches off, for at most 2 s. At that moment all three
        // must be off, whether slowed or not.
        FrameLoop.RunUntil(() => sparks.Any(go => !go.activeSelf), 2f);
        Assert.All(sparks, go => Assert.False(go.activeSelf));
    }

    [Fact]
    public void UnderSlowMotionEffectsPlayAtMostTwoAndAHalfTimesSlower()
    {
        EffectsWorld();
        GameObject prefab = Spark(true);
        ParticleEffectManager.RegisterEffect(prefab, 2, 2, false);
        // A scale of 0.2 that holds for 100 s stays in force for the whole check.
        TimeManager.SlowTime(0.2f, 100f);
        FrameLoop.Step();
        ParticleEffectManager.SpawnEffect(prefab, Vector3.zero, Quaternion.identity, true);
        ParticleEffectManager.SpawnEffect(prefab, Vector3.one, Quaternion.identity, false);
        ParticleSystem slowed = LiveSparks().Single(p => p.transform.position == Vector3.zero);
        ParticleSystem ignoring = LiveSparks().Single(p => p.transform.position == Vector3.one);
        // Under 0.2 scale the ignoring effect gets 5 (1/0.2), which plays at real speed. The
        // slowed one gets 2, giving 0.4 of real speed, 2.5 times slower.
        Assert.Equal(2f, slowed.playbackSpeed, 4);
        Assert.Equal(5f, ignoring.playbackSpeed, 4);
        TimeManager.ForceStopTimeScale();
        // Once the scale is back to 1, the ignoring effect follows it to 1, and the slowed one
        // keeps 2.
        FrameLoop.Run(1.2f);
        Assert.Equal(2f, slowed.playbackSpeed, 4);
        Assert.Equal(1f, ignoring.playbackSpeed, 4);
    }

    [Fact]
    public void AnAttachedEffectFollowsItsParent()
    {
        EffectsWorld();
        GameObject prefab = Spark(true);
        ParticleEffectManager.RegisterEffect(prefab, 1, 1, false);
        Transform gun = new GameObject("Gun").transform;
        ParticleEffect effect = ParticleEffectManager.SpawnEffect(prefab, new Vector3(1f, 0f, 0f), Quaternion.identity);
        // Attached at (1,0,0) with the gun at the origin, the effect keeps that offset. Moving the
        // gun to (0,5,0) brings it to (1,5,0).
        effect.Attach(gun);
        gun.position = new Vector3(0f, 5f, 0f);
        FrameLoop.Step();
        Assert.Equal(new Vector3(1f, 5f, 0f), LiveSparks().Single().transform.position);
        // After Detach, moving the gun back leaves the effect where it last was.
        effect.Detach();
        gun.position = Vector3.zero;
        FrameLoop.Step();
        Assert.Equal(new Vector3(1f, 5f, 0f), LiveSparks().Single().transform.position);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AFullPoolReusesItsOldestEffectOnlyWhenAllowed(bool reuse)
    {
        EffectsWorld();
        GameObject prefab = Spark(true);
        // A pool of one holds a looping spark that never dies, so the second spawn finds the pool
        // full.
        ParticleEffectManager.RegisterEffect(prefab, 1, 1, reuse);
        ParticleEffect first = ParticleEffectManager.SpawnEffect(prefab, Vector3.zero, Quaternion.identity);
        FrameLoop.Step();
        ParticleEffect second = ParticleEffectManager.SpawnEffect(prefab, Vector3.one, Quaternion.identity);
        // With reuse allowed, the oldest instance comes back as the second spawn; without it the
        // spawn gives null.
        Assert.Equal(reuse ? first : null, second);
    }

    [Fact]
    public void AnImpactZoomsAndShakesTheCameraEvenWhilePausedThenPutsItBack()
    {
        World.Start();
        ImpactCamera impact = EffectsScene.Make<ImpactCamera>("UICamera", c => c.GetComponent<Camera>().orthographicSize = 1f, typeof(Camera));
        // Time.timeScale of 0 means the zoom and shake have to advance on unscaled time.
        Time.timeScale = 0f;
        impact.Impact();
        FrameLoop.Run(0.2f);
        // At 0.2 s the size is 1.05, up from 1, and the camera is shaken off its origin. At 0.4 s
        // both are restored.
        Assert.Equal(1.05f, impact.camera.orthographicSize, 3);
        Assert.NotEqual(Vector3.zero, impact.transform.localPosition);
        FrameLoop.Run(0.2f);
        Assert.Equal(1f, impact.camera.orthographicSize, 4);
        Assert.Equal(Vector3.zero, impact.transform.localPosition);
    }

    [Fact]
    public void TheLaserStopsAtTheFirstBlockerAndShowsItsPointerThere()
    {
        World.Start();
        GameObject pointer = new GameObject("Dot", typeof(MeshRenderer));
        LazerScope laser = EffectsScene.Make<LazerScope>("Laser", l => l.pointer = pointer, typeof(LineRenderer));
        LineRenderer line = laser.GetComponent<LineRenderer>();
        FrameLoop.Step();
        // With nothing in the way, the pointer is hidden and the line reaches 200 along +z.
        Assert.False(pointer.renderer.enabled);
        Assert.Equal(new Vector3(0f, 0f, 200f), line.GetPosition(1));
        BoxCollider wall = new GameObject("Wall").AddComponent<BoxCollider>();
        // A unit box centred at 10.5 has its near face at z 10. The line ends there, and the
        // pointer sits 0.1 short of it at 9.9.
        wall.transform.position = new Vector3(0f, 0f, 10.5f);
        FrameLoop.Step();
        Assert.True(pointer.renderer.enabled);
        Assert.Equal(10f, line.GetPosition(1).z, 3);
        Assert.Equal(9.9f, pointer.transform.position.z, 3);
        Assert.InRange(line.startWidth, 0.01f, 0.5f);
    }

    [Fact]
    public void ATrailShowsPastItsStartDistanceBendsAtTurnsAndFadesOut()
    {
        World.Start();
        EffectsScene.Make<TimeManager>("TimeManager");
        // The start distance of 1 is set before the trail wakes.
        OptimizedTrail trail = EffectsScene.Make<OptimizedTrail>("Trail", t => t.m_DistanceStart = 1f, typeof(LineRenderer));
        LineRenderer line = trail.GetComponent<LineRenderer>();
        trail.InitTrail(Vector3.zero, true);
        trail.UpdateAddTrailPos(new Vector3(0f, 0f, 0.5f));
        FrameLoop.Step();
        // A point 0.5 out is within the start distance of 1, so no positions are drawn.
        Assert.Equal(0, line.positionCount);
        trail.UpdateAddTrailPos(new Vector3(0f, 0f, 3f));
        FrameLoop.Step();
        trail.UpdateAddTrailPos(new Vector3(0f, 0f, 5f));
        // The straight run out to 5 keeps only two points, from the start distance at z 1 to the
        // tip at 5. The point at 3 adds none of its own.
        Assert.Equal(new[] { new Vector3(0f, 0f, 1f), new Vector3(0f, 0f, 5f) }, new[] { line.GetPosition(0), line.GetPosition(1) });
        trail.UpdateAddTrailPos(new Vector3(5f, 0f, 5f));
        // Turning to (5,0,5) adds a bend, making three positions.
        Assert.Equal(3, line.positionCount);
        FrameLoop.Run(2f);
        // After 2 s the tint alpha is around 0.5.
        Assert.InRange(line.material.GetVector("_TintColor").w, 0.45f, 0.55f);
        trail.FadeOut();
        // The fade takes the alpha to 0 within 0.75 s. The trail is still reported visible then,
        // and stops being visible 0.3 s later.
        FrameLoop.Run(0.75f);
        Assert.Equal(0f, line.material.GetVector("_TintColor").w);
        Assert.True(trail.IsVisible());
        FrameLoop.Run(0.3f);
        Assert.False(trail.IsVisible());
    }

    [Fact]
    public void AnNguiFadeAnimationTweensTheWidgetsAlpha()
    {
        World.Start();
        UIWidget widget = EffectsScene.Make<DG.Tweening.DOTweenAnimationNGUI>("Label", a =>
        {
            a.animationType = DG.Tweening.DOTweenAnimationType.Fade;
            a.easeType = DG.Tweening.Ease.Linear;
            a.duration = 0.5f;
        }, typeof(UIWidget)).GetComponent<UIWidget>();
        // A linear fade over 0.5 s is about halfway at 0.25 s and at 0 by 0.55 s.
        FrameLoop.Run(0.25f);
        Assert.InRange(widget.alpha, 0.4f, 0.6f);
        FrameLoop.Run(0.3f);
        Assert.Equal(0f, widget.alpha);
    }

    [Fact]
    public void AShieldHitHoldsFadesAndDespawnsItself()
    {
        World.Start();
        GameObject prefab = GameObject.CreatePrefab("ShieldHit");
        prefab.AddComponent<MeshRenderer>();
        prefab.AddComponent<ShieldProjectileEffect>();
        // The hit is spawned from the pool named POOL_PROJECTILE_EFFECT.
        Transform hit = PathologicalGames.PoolManager.Pools.Create("POOL_PROJECTILE_EFFECT").Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
        // The hit is fully opaque at 0.9 s, partway faded at 1.5 s, and despawned and inactive by
        // 2.1 s.
        FrameLoop.Run(0.9f);
        Assert.Equal(1f, hit.renderer.material.color.a);
        FrameLoop.Run(0.6f);
        Assert.InRange(hit.renderer.material.color.a, 0.01f, 0.99f);
        FrameLoop.Run(0.6f);
        Assert.False(hit.gameObject.activeSelf);
    }

    static void BulletPrefab(float dist, float lifeTime)
    {
        GameObject prefab = GameObject.CreatePrefab("SimpleBullet");
        SimpleBullet bullet = prefab.AddComponent<SimpleBullet>();
        bullet.dist = dist;
        bullet.lifeTime = lifeTime;
        // Bullet spawns load the prefab from this Resources path.
        Resources.Register("Prefabs/SimpleBullet", prefab);
    }

    [Fact]
    public void AnFsmSpawnsASimpleBulletThatFliesForwardAndGoesBackToItsPool()
    {
        World.Start();
        EffectsScene.Make<TimeManager>("TimeManager");
        // The 10000 distance cannot be reached, so the 0.5 s lifetime is what ends this bullet.
        BulletPrefab(10000f, 0.5f);
        GameObject gun = new GameObject("Gun");
        // Turned 90° about y, the gun's forward points along +x, the axis its x position is
        // checked on.
        gun.transform.eulerAngles = new Vector3(0f, 90f, 0f);
        EffectsScene.Run(new SpawnSimpleBullet { Position = new Vector3(0f, 1f, 0f), EulaAngule = EffectsScene.None<FsmVector3>(),
            PositionOwner = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = gun },
            RotationOwner = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = gun } });
        SimpleBullet bullet = Object.FindObjectOfType<SimpleBullet>();
        Assert.Equal(1f, bullet.transform.position.x, 3);
        Assert.Equal(1f, bullet.transform.position.y, 3);
        // At 0.6 s the 0.5 s lifetime is over, and the bullet is back in its pool and inactive.
        FrameLoop.Run(0.6f);
        Assert.False(bullet.gameObject.activeSelf);
    }

    [Fact]
    public void AReusedBulletFliesItsFullDistanceAgain()
    {
        World.Start();
        EffectsScene.Make<TimeManager>("TimeManager");
        // The 100 s lifetime cannot run out here, so the 10 unit distance is what ends the bullet,
        // within 0.5 s.
        BulletPrefab(10f, 100f);
        SimpleBullet bullet = SimpleBullet.Spawn(Vector3.zero, Quaternion.identity);
        FrameLoop.Run(0.5f);
        Assert.False(bullet.gameObject.activeSelf);
        // The pool hands back the same instance. It is still flying at 6 units after 0.2 s, so its
        // distance count starts again from zero.
        Assert.Same(bullet, SimpleBullet.Spawn(Vector3.zero, Quaternion.identity));
        FrameLoop.Run(0.2f);
        Assert.True(bullet.gameObject.activeSelf);
        Assert.Equal(6f, bullet.transform.position.z, 3);
    }

    [Fact]
    public void CollectGCForcesACollectionEverySixtyFrames()
    {
        World.Start();
        EffectsScene.Make<CollectGC>("GC");
        int before = System.GC.CollectionCount(2);
        // Sixty frames are enough for at least one generation 2 collection.
        FrameLoop.Run(60 * FrameLoop.step);
        Assert.True(System.GC.CollectionCount(2) > before);
    }

    [Fact]
    public void TheFrameRateIsCountedInUnscaledFrames()
    {
        World.Start();
        EffectsScene.Make<TimeManager>("TimeManager");
        // Halving Time.timeScale must not change the count, because frames are counted on unscaled
        // time.
        Time.timeScale = 0.5f;
        FrameLoop.Run(0.4f);
        // The value stays at 0 until the first sample closes, somewhere between 0.4 s and 0.6 s,
        // and then equals one over the step.
        Assert.Equal(0f, TimeManager.FPS);
        FrameLoop.Run(0.2f);
        Assert.Equal(1f / FrameLoop.step, TimeManager.FPS, 1);
    }

    [Theory]
    [InlineData(true, false, false, true)]
    [InlineData(false, false, false, false)]
    [InlineData(false, true, false, true)]
    [InlineData(false, false, true, false)]
    public void PlatformsKeepsAnObjectOnlyOnTheBuildsItLists(bool listsAndroid, bool reverse, bool autoDestroy, bool active)
    {
        World.Start();
        // Android listed keeps the object. An empty list hides it unless reverse is set.
        // autoDestory with an empty list destroys it, so the Unity null check on it succeeds.
        Platforms only = EffectsScene.Make<Platforms>("AndroidOnly", p =>
        {
            p.platforms = new System.Collections.Generic.List<Platform>();
            if (listsAndroid) p.platforms.Add(Platform.Android);
            p.reverse = reverse;
            p.autoDestory = autoDestroy;
        });
        FrameLoop.Step();
        Assert.Equal(active, only.gameObject.activeSelf);
        Assert.Equal(autoDestroy, only == null);
        // TripleMix is also reported as a current platform in this setup.
        Assert.True(Platforms.Is(Platform.TripleMix));
    }
}
