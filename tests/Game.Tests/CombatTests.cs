using System;
using System.Collections.Generic;
using System.Linq;
using com.lanbenex.fps.AI.Projectiles;
using HutongGames.PlayMaker;
using com.lanbenex.ufps;
using UnityEngine;
using Xunit;

public class CombatTests
{
    static GameObject UI(CombatScene scene, string path) { return scene.UI.transform.Find(path).gameObject; }

    static void Tap(CombatScene scene, string button)
    {
        UICamera.Press(UI(scene, button), true);
        FrameLoop.Step();
        UICamera.Press(UI(scene, button), false);
    }

    static void Hold(CombatScene scene, string button, float seconds)
    {
        UICamera.Press(UI(scene, button), true);
        FrameLoop.Run(seconds);
        UICamera.Press(UI(scene, button), false);
        FrameLoop.Step();
    }

    static void SetDiamonds(int diamonds) { GameManager.PlusOrMinusPlayerDiamond(diamonds - (int)GameManager.PlayerDiamond); }

    static string Label(CombatScene scene, string path) { return UI(scene, path).GetComponent<UILabel>().text; }

    // ---- J22 player weapons ----

    [Fact]
    public void EquippedGunFiresAtItsRateReloadsAndSwitches()
    {
        var scene = CombatScene.Load();
        MonsterInfo monster = scene.Monster(1, new Vector3(0, 0, 10));
        GunModel m4 = ItemsDataBase.Instance.GetGunByID("zhuqiang03");
        Assert.Equal(32, m4.CurrentMaxAmmo);
        Assert.Equal(32, scene.Player.CurrentWeaponAmmoCount.Get());

        Hold(scene, "Attack", 1f);      // 610 rounds a minute: a shot every third frame
        Assert.Equal(22, scene.Player.CurrentWeaponAmmoCount.Get());
        Assert.Equal("22", Label(scene, "Ammo"));
        Assert.True(CombatScene.HP(monster) <= 100 - 10 * m4.CurrentDamage);

        Tap(scene, "Reload");
        FrameLoop.Run(m4.CurrentReloadDuration + 0.05f);     // 1.9 s at level 1, not the 2 s of level 0
        Assert.Equal(32, scene.Player.CurrentWeaponAmmoCount.Get());

        UICamera.Click(UI(scene, "Switcher/2"));
        FrameLoop.Run(0.5f);
        Assert.Equal(2, scene.Player.CurrentWeaponIndex.Get());
        Assert.Equal("5", Label(scene, "Ammo"));
    }

    [Theory]
    [InlineData(1, 1)]   // the rifle's spare rounds are infinite: the stock stays
    [InlineData(2, 8)]   // the sniper's 10 spare rounds pay for the 2 fired
    public void ReloadTakesSpareAmmoUnlessItIsInfinite(int weapon, int spareAfter)
    {
        var scene = CombatScene.Load();
        scene.Player.SetWeapon.TryStart(weapon);
        FrameLoop.Run(0.5f);
        int full = scene.Player.CurrentWeaponAmmoCount.Get();
        Tap(scene, "Attack");
        FrameLoop.Run(1.3f);
        Tap(scene, "Attack");
        Assert.Equal(full - 2, scene.Player.CurrentWeaponAmmoCount.Get());
        Tap(scene, "Reload");
        FrameLoop.Run(3.5f);
        Assert.Equal(full, scene.Player.CurrentWeaponAmmoCount.Get());
        Assert.Equal(spareAfter, scene.Player.CurrentWeaponClipCount.Get());
    }

    [Theory]
    [InlineData(2, "scope-x4")]   // the M24 has one scope
    [InlineData(1, null)]         // the M4A1 has none: zoom shows nothing
    public void ZoomShowsTheGunsScope(int weapon, string scope)
    {
        var scene = CombatScene.Load();
        scene.Player.SetWeapon.TryStart(weapon);
        FrameLoop.Run(0.5f);
        var gun = (FPSWeapon)scene.Weapons.CurrentWeapon;
        Tap(scene, "Zoom");
        FrameLoop.Run(0.5f);
        Assert.Equal(scope != null, UI(scene, "Scope").activeSelf);
        Assert.Equal(scope != null, scene.Player.Scope1.Active);
        Assert.Equal(scope == null, gun.Rendering);
        if (scope != null) Assert.Equal(Localization.Get(scope), Label(scene, "Scope/Label"));
        Tap(scene, "Zoom");
        FrameLoop.Run(0.5f);
        Assert.False(UI(scene, "Scope").activeSelf);
        Assert.True(gun.Rendering);
    }

    [Fact]
    public void AGunGivenAScopeAfterAZoomWithoutOneShowsIt()
    {
        var scene = CombatScene.Load();
        var gun = (FPSWeapon)scene.Weapons.CurrentWeapon;   // the M4A1: no scope
        Tap(scene, "Zoom");
        FrameLoop.Run(0.5f);
        Tap(scene, "Zoom");
        FrameLoop.Run(0.5f);
        gun.SetWeaponSetting(scene.Camera.transform.Find("2").GetComponent<FPSWeaponSetting>());    // the M24's one scope
        Tap(scene, "Zoom");
        FrameLoop.Run(0.5f);
        Assert.True(scene.Player.Scope1.Active);
    }

    [Fact]
    public void TouchLookTurnsTheCameraAndReleasesTheLock()
    {
        var scene = CombatScene.Load();
        GameManager.AimSensitivity = 0.5f;
        FPSCameraLockTarget.Instance.Lock(scene.Monster(1, new Vector3(0, 0, 10)));
        UICamera.Drag(UI(scene, "Look"), new Vector2(4, 0));
        FrameLoop.Step();   // the drag pad passes the drag on
        FrameLoop.Step();   // the camera turns by it
        Assert.Equal(4 * 0.5f * scene.Camera.MouseSensitivity.x, scene.Camera.Angle.y, 3);
        Assert.False(FPSCameraLockTarget.Instance.IsLock);
    }

    [Fact]
    public void SwitcherCyclesTheGunsAndMarksAnEmptyClip()
    {
        var scene = CombatScene.Load();
        var switcher = UI(scene, "Switcher").GetComponent<NGUISimpleWeaponSwitcher>();
        foreach (int expected in new[] { 2, 3, 1 })
        {
            switcher.OnNextWeaponButtonClick();
            FrameLoop.Run(0.5f);
            Assert.Equal(expected, scene.Player.CurrentWeaponIndex.Get());
            Assert.True(UI(scene, "Switcher/" + expected).GetComponent<UIToggle>().value);
        }
        Hold(scene, "Attack", 3.5f);    // 32 rounds, then the empty clip reloads by itself
        Assert.True(scene.Player.Reload.Active);
        Assert.Equal(switcher.OOM, UI(scene, "Switcher/1").GetComponent<UISprite>().color);
        FrameLoop.Run(2f);
        Assert.Equal(switcher.ON, UI(scene, "Switcher/1").GetComponent<UISprite>().color);
    }

    // ---- J23 projectiles and hits ----

    static Projectile Shoot(Vector3 from, ProjectileInitSettings shot)
    {
        Projectile projectile = ProjectileManager.Instance.SpawnProjectile(from, Vector3.forward, shot);
        FrameLoop.Run(0.2f);
        return projectile;
    }

    static List<HUDText.Entry> Numbers()
    {
        return UnityEngine.Object.FindObjectsOfType<HUDText>().SelectMany(h => h.added).Where(e => !"".Equals(e.value)).ToList();
    }

    [Fact]
    public void ShotsHurtByBodyPartCountHeadShotsAndShowTheDamage()
    {
        var scene = CombatScene.Load();
        MonsterInfo monster = scene.Monster(1, new Vector3(0, 0, 10));
        monster.transform.Find("Head").GetComponent<HitZone>().DamageModifier = 2f;
        ProjectileInitSettings shot = scene.Shot(1);
        shot.CriticalRating = 0f;
        FsmInt headShots = CombatScene.Global("GAMING/Statistics/HeadShots");
        headShots.Value = 0;
        Shoot(new Vector3(0, 2, 0), shot);
        Shoot(new Vector3(0, 1, 0), shot);
        Assert.Equal(100 - 3 * shot.Damage, CombatScene.HP(monster), 3);
        Assert.Equal(1, headShots.Value);
        Assert.Equal(new object[] { 2 * shot.Damage, shot.Damage }, Numbers().Select(e => e.value));
        Assert.All(Numbers(), e => Assert.Equal(Color.yellow.r, e.color.r));
        FrameLoop.Run(4f);                              // faded numbers and their anchors go back to the pool
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<HUDText>());
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("3DAnchor0"));
    }

    [Theory]
    [InlineData("Map1-1", "monster01", "dunpai", false, 0, 0, 0)]    // a shield takes the whole shot
    [InlineData("Map2-4", "monster01", "Body", false, 0, 0, 0)]      // a zombie level: only head shots hurt
    [InlineData("Map2-4", "monster01", "Head", false, 21, 21, 1)]
    [InlineData("Map1-1", "hostage01", "Body", false, 0, 0, 1)]      // a hostage loses nothing
    [InlineData("Map1-1", "monster98", "Truck", false, 0, 21, 1)]    // the truck takes truck hits
    [InlineData("Map1-1", "monster98", "Body", false, 21, 0, 1)]     // and its driver the others
    [InlineData("Map2-4", "monster98", "dunpai", true, 21, 0, 1)]    // a car knows no shield or zombie rule
    public void BodyPartRulesDecideWhatAShotHurts(string map, string model, string zone, bool car, float hpLoss, float carrierLoss, int numbers)
    {
        var scene = CombatScene.Load(map);
        MonsterInfo monster = scene.Monster(model == "monster98" ? 3 : 1, new Vector3(0, 0, 10), model, car ? typeof(AgentEnemyCar) : null);
        Transform part = monster.transform.Find(zone) ?? CombatScene.Zone(monster, zone).transform;
        float hp = CombatScene.HP(monster), carrier = CombatScene.HP(monster, "CurrentCarrierHP");
        ProjectileInitSettings shot = scene.Shot(1);
        shot.CriticalRating = 0f;
        Shoot(new Vector3(0, part.position.y, 0), shot);
        Assert.Equal(hpLoss, hp - CombatScene.HP(monster), 3);
        Assert.Equal(carrierLoss, carrier - CombatScene.HP(monster, "CurrentCarrierHP"), 3);
        Assert.Equal(numbers, Numbers().Count);
    }

    [Theory]
    [InlineData("ProjectileBullet", false)]           // a hit scan, done at once
    [InlineData("ProjectileRocketBullet", true)]      // done 0.7 s after its hit
    [InlineData("ProjectileBulletParticle", true)]    // done when its particles are
    public void EveryKindOfShotHitsAndGoesBackToItsCacheWhenDone(string kind, bool outAfterHalfASecond)
    {
        var scene = CombatScene.Load();
        MonsterInfo monster = scene.Monster(1, new Vector3(0, 0, 10));
        var shot = new ProjectileInitSettings { Agent = scene.Player.GetComponent<Agent>(), Damage = 10, MaxRange = 100, EffectiveRange = 100, Speed = 60, ProjectileBulletName = kind };
        Projectile projectile = ProjectileManager.Instance.SpawnProjectile(new Vector3(0, 1, 0), Vector3.forward, shot);
        FrameLoop.Run(0.5f);
        Assert.Equal(90f, CombatScene.HP(monster));
        Assert.Equal(outAfterHalfASecond, projectile.gameObject.activeSelf);
        FrameLoop.Run(10f);
        Assert.False(projectile.gameObject.activeSelf);
    }

    [Fact]
    public void ARocketThatHitsNothingGoesBackToItsCachePastItsRange()
    {
        var scene = CombatScene.Load();
        var shot = new ProjectileInitSettings { Agent = scene.Player.GetComponent<Agent>(), Damage = 10, MaxRange = 100, EffectiveRange = 100, Speed = 60, ProjectileBulletName = "ProjectileRocketBullet" };
        Projectile rocket = ProjectileManager.Instance.SpawnProjectile(new Vector3(0, 1, 0), Vector3.forward, shot);
        FrameLoop.Run(3f);      // 60 m in a second, then 0.7 s to fade
        Assert.False(rocket.gameObject.activeSelf);
    }

    [Fact]
    public void AShotMarksAWallButNoBody()
    {
        var scene = CombatScene.Load();
        CombatScene.Make("Wall", typeof(BoxCollider)).transform.position = new Vector3(0, 1, 5);
        scene.Monster(1, new Vector3(3, 0, 10));
        Shoot(new Vector3(0, 1, 0), scene.Shot(1));
        Shoot(new Vector3(3, 1, 0), scene.Shot(1));
        Transform decal = GameObject.Find("Decal001").transform;
        Assert.Equal(new Vector3(0, 1, 4.5f), decal.position);
        Assert.Equal(Vector3.back, decal.forward);
        Assert.Null(GameObject.Find("Decal002"));
    }

    [Fact]
    public void ABossPartTakesMoreDamageAndItsFirstHitTakesTheBossDown()
    {
        var scene = CombatScene.Load();
        MonsterInfo boss = scene.Monster(1, new Vector3(0, 0, 10), "boss01");
        var arm = (BossHitZone)CombatScene.Zone(boss, "Arm", typeof(BossHitZone));
        var claw = (BossHitZone)CombatScene.Zone(CombatScene.Child(boss.gameObject, "Claw"), vp_Layer.Enemy, new Vector3(0, 4, 0), new Vector3(0.4f, 0.4f, 0.4f), typeof(BossHitZone));
        PlayMakerFSM move = boss.gameObject.AddComponent<PlayMakerFSM>(), attack = boss.gameObject.AddComponent<PlayMakerFSM>();
        move.FsmName = "Move";
        attack.FsmName = "Attack";
        boss.gameObject.AddComponent<Animator>();
        var parts = boss.gameObject.AddComponent<BossPartsStates>();
        CombatScene.Set(parts, "partStateSequence", new[] { new BossPartsStates.PartState { randomPart = new[] { 1 } }, new BossPartsStates.PartState { randomPart = new int[0] } });
        CombatScene.Set(parts, "partColliderMaterials", new[] { new BossPartsStates.PartColliderMaterial { part = 1, damageAbleParts = new[] { arm, claw }, highLightMaterialsIndex = new int[0] } });
        CombatScene.Set(parts, "monsterInfo", boss);
        FrameLoop.Step();
        parts.CurrentStateSequenceIndex = 0;           // the boss FSM opens the arm
        Assert.Equal(2f, arm.DamageModifier);
        ProjectileInitSettings shot = scene.Shot(1);
        shot.CriticalRating = 0f;
        Shoot(new Vector3(0, 3, 0), shot);
        Assert.Equal(100 - 2 * shot.Damage, CombatScene.HP(boss), 3);
        Assert.False(move.enabled || attack.enabled);
        Assert.Equal(3f, parts.TakeDownDuration);
        Shoot(new Vector3(0, 3, 0), shot);              // taken down once only
        Shoot(new Vector3(0, 4, 0), shot);              // the same part's other zone while down
        parts.CurrentStateSequenceIndex = 1;            // the next part: the arm is done
        Assert.Equal(0.5f, arm.DamageModifier);
        Assert.True(move.enabled && attack.enabled);
        parts.CurrentStateSequenceIndex = 2;            // past the state with no part: nothing to end
    }

    [Fact]
    public void ACriticalHitDoublesTheDamageAndShowsItLargeAndRed()
    {
        var scene = CombatScene.Load();
        MonsterInfo monster = scene.Monster(1, new Vector3(0, 0, 10));
        ProjectileInitSettings shot = scene.Shot(1);
        shot.CriticalRating = 1f;
        Shoot(new Vector3(0, 1, 0), shot);
        Assert.Equal(100 - 2 * shot.Damage, CombatScene.HP(monster), 3);
        HUDText.Entry number = Numbers().Single();
        Assert.Equal(Color.red.g, number.color.g);
        Assert.Equal(40, number.fontSize);
    }

    [Fact]
    public void AMonstersShotPassesItselfAndStopsHarmlessAtAFriend()
    {
        var scene = CombatScene.Load();
        MonsterInfo shooter = scene.Monster(1, new Vector3(0, 0, 5)), friend = scene.Monster(1, new Vector3(0, 0, 10));
        var shot = new ProjectileInitSettings { Agent = shooter.GetComponent<Agent>(), Damage = 10, MaxRange = 100, EffectiveRange = 100, Speed = 300, ProjectileBulletName = "ProjectileBulletTrail" };
        Projectile projectile = Shoot(new Vector3(0, 1, 3), shot);
        Assert.Equal(100f, CombatScene.HP(shooter));
        Assert.Equal(100f, CombatScene.HP(friend));
        Assert.Equal(9.6f, projectile.Transform.position.z, 3);
    }

    [Fact]
    public void ABlastHurtsTheOtherSideFallingOffWithDistance()
    {
        var scene = CombatScene.Load();
        CombatScene.Make("Wall", typeof(BoxCollider)).transform.position = new Vector3(0, 1, 2);
        MonsterInfo shooter = scene.Monster(1, new Vector3(0, 0, 10)), friend = scene.Monster(1, new Vector3(1.5f, 0, 2.5f));
        var shot = new ProjectileInitSettings { Agent = shooter.GetComponent<Agent>(), Damage = 40, MaxRange = 100, EffectiveRange = 100, Speed = 300, ProjectileBulletName = "ProjectileGrenade" };
        ProjectileManager.Instance.SpawnProjectile(new Vector3(0, 1, 8), Vector3.back, shot);
        FrameLoop.Run(0.3f);
        // the blast is at the wall's face, (0, 1, 2.5); the player's feet are 2.69 m from it
        float distance = new Vector3(0, 1, 2.5f).magnitude;
        Assert.Equal(scene.Health.MaxHealth - 40 * (1 - distance / 4), scene.Health.CurrentHealth, 3);
        Assert.Equal(100f, CombatScene.HP(friend));
        Assert.Equal(100f, CombatScene.HP(shooter));
    }

    [Fact]
    public void ABlastReachesAMonsterOnALedgeByItsBody()
    {
        var scene = CombatScene.Load();
        CombatScene.Make("Wall", typeof(BoxCollider)).transform.position = new Vector3(0, 6, 2);
        MonsterInfo monster = scene.Monster(1, new Vector3(1.5f, 5, 2.5f));
        var shot = new ProjectileInitSettings { Agent = scene.Player.GetComponent<Agent>(), Damage = 40, MaxRange = 100, EffectiveRange = 100, Speed = 300, ProjectileBulletName = "ProjectileGrenade" };
        ProjectileManager.Instance.SpawnProjectile(new Vector3(0, 6, 8), Vector3.back, shot);
        FrameLoop.Run(0.3f);
        // the blast is at (0, 6, 2.5), 1 m from the body's nearest point (1, 6, 2.5)
        Assert.Equal(100f - 40 * (1 - 1f / 4), CombatScene.HP(monster), 3);
    }

    // ---- J26 allies in combat ----

    static T Action<T>(AllyInfo ally) where T : FsmStateAction
    {
        return ally.FSMMainCompo.Fsm.States.SelectMany(st => st.Actions).OfType<T>().First();
    }

    [Fact]
    public void AlliesTakeTheirPlacesSumTheirBuffsAndShootTheMostThreateningMonster()
    {
        var scene = CombatScene.Load("Map1-1", "1", "8");   // Jack: attack +10%; Ghost: attack and critical +15%
        AllyInfo jack = AlliesController.Instance.AllAllies[0], ghost = AlliesController.Instance.AllAllies[1];
        Assert.Equal(new Vector3(-2, 0, 0), Action<AllyMainInit>(jack).SpawnPosition.Value);
        Assert.Equal(new Vector3(2, 0, 0), Action<AllyMainInit>(ghost).SpawnPosition.Value);
        Assert.Equal(1.25f, AlliesController.Instance.AttackBuff, 4);
        GunModel m4 = ItemsDataBase.Instance.GetGunByID("zhuqiang03");
        Assert.Equal(m4.CurrentDamage * 1.25f, scene.Shot(1).Damage, 3);
        Assert.Equal(m4.CriticalRating * 1.15f, scene.Shot(1).CriticalRating, 4);

        MonsterInfo weak = scene.Monster(1, new Vector3(-3, 0, 12)), strong = scene.Monster(3, new Vector3(3, 0, 12));
        for (int i = 0; i < 2; i++)
        {
            AlliesController.Instance.StartAttack();
            FrameLoop.Step();
        }
        Assert.Equal(100f, CombatScene.HP(weak));
        Assert.True(CombatScene.HP(strong) < 60f);
    }

    [Fact]
    public void EveryAllyOfTheGameDataHurtsTheMonsterItShootsAt()
    {
        foreach (string id in new[] { "3", "8" })   // Viktor, Ghost
        {
            var scene = CombatScene.Load("Map1-1", id);
            MonsterInfo monster = scene.Monster(3, new Vector3(-2, 0, 8));
            float hp = CombatScene.HP(monster);
            for (int i = 0; i < 12; i++)
            {
                AlliesController.Instance.StartAttack();
                FrameLoop.Step();
            }
            Assert.True(CombatScene.HP(monster) < hp, id);
        }
    }

    [Fact]
    public void AnAllysHealthAndDamageStayTheSameFromLevelToLevel()
    {
        CombatScene.Load("Map1-1", "1");
        AllyInfo ally = AlliesController.Instance.AllAllies[0];
        float hp = ally.FSMMainCompo.Fsm.Variables.GetFsmFloat("CurrentHP").Value, damage = ally.AllyProps.Damage;
        CombatScene.Load("Map1-3", "1");
        ally = AlliesController.Instance.AllAllies[0];
        Assert.Equal(hp, ally.FSMMainCompo.Fsm.Variables.GetFsmFloat("CurrentHP").Value);
        Assert.Equal(damage, ally.AllyProps.Damage);
        Assert.Equal(hp, ItemsDataBase.Instance.GetAlly("1").CurrentParam(AllyModel.Attributes.HP));
    }

    [Fact]
    public void ASupplierAllyEnlargesTheClips()
    {
        var scene = CombatScene.Load("Map1-1", "3");    // Viktor: ammo +20%
        Assert.Equal((int)(32 * 1.2f), scene.Player.CurrentWeaponMaxAmmoCount.Get());
        var clip = ScriptableObject.CreateInstance<vp_UnitBankType>();     // a gun that comes after the load
        CombatScene.Make("LateGun", go => CombatScene.Add<FPSItemIdentifier>(go).Type = clip).GetComponent<FPSItemIdentifier>()
            .SetWeaponSetting(scene.Camera.transform.Find("1").GetComponent<FPSWeaponSetting>());
        AlliesController.Instance.AllAllies[0].TakeDamage(1000);                // Viktor falls: the clips shrink back
        FrameLoop.Step();
        Assert.Equal(32, clip.Capacity);
    }

    [Fact]
    public void ADeadAllyTakesBackItsBuffsAndCallsForHelp()
    {
        var scene = CombatScene.Load("Map1-1", "1", "8");
        AllyInfo jack = AlliesController.Instance.AllAllies[0], ghost = AlliesController.Instance.AllAllies[1];
        jack.TakeDamage(10);
        FrameLoop.Step();
        Assert.Equal("Idle", jack.FSMMainCompo.ActiveStateName);
        ghost.TakeDamage(1000);
        FrameLoop.Step();
        Assert.True(ghost.IsDead);
        Assert.Equal(Localization.Get("msg-ally-help"), ghost.FSMMainCompo.Fsm.Variables.GetFsmString("Message").Value);
        Assert.Equal(1.1f, AlliesController.Instance.AttackBuff, 4);
        Assert.Equal(ItemsDataBase.Instance.GetGunByID("zhuqiang03").CurrentDamage * 1.1f, scene.Shot(1).Damage, 3);
    }

    // ---- J24 player health and shield ----

    static void Attack(MonsterInfo monster, float damage)
    {
        monster.MonsterProp.Damage = damage;
        monster.Attack(monster.transform.position, GameController.Instance.AllPositions["Target"].position + new Vector3(0, 1.8f, 0));
        FrameLoop.Step();
    }

    [Fact]
    public void ThePlayerIsHurtShieldedAndDiesToReviving()
    {
        var scene = CombatScene.Load();
        MonsterInfo monster = scene.Monster(1, new Vector3(0, 0, 10));
        Attack(monster, 5);
        Assert.Equal(200f, scene.Health.CurrentHealth);
        Assert.Equal("200", Label(scene, "Health"));

        UICamera.Click(UI(scene, "Shield"));
        FrameLoop.Run(0.5f);
        Assert.Equal("5", scene.Player.CurrentWeaponName.Get());
        Attack(monster, 5);
        Assert.Equal(200f, scene.Health.CurrentHealth);
        Assert.Equal(95f, FPSShield.Shield.CurrentHealth);
        UICamera.Click(UI(scene, "Shield"));
        FrameLoop.Run(0.5f);
        Assert.Equal(1, scene.Player.CurrentWeaponIndex.Get());

        Attack(monster, 500);
        Assert.Equal(CombatScene.State("5.Reviving"), CombatScene.Global("GAMING/GamingState").Value);
        Assert.True(scene.Player.Dead.Active);
    }

    [Fact]
    public void BehindTheShieldTheGunItReplacedIsReloaded()
    {
        var scene = CombatScene.Load();
        Hold(scene, "Attack", 1f);
        UICamera.Click(UI(scene, "Shield"));
        FrameLoop.Run(0.5f);
        Assert.Equal("22", Label(scene, "Ammo"));
        Tap(scene, "Reload");
        FrameLoop.Run(2.2f);
        Assert.Equal("5", scene.Player.CurrentWeaponName.Get());
        Assert.Equal(32, scene.Player.SpecifiedWeaponAmmoCount.Send(1));
        Assert.Equal("32", Label(scene, "Ammo"));
    }

    [Fact]
    public void NoHitLandsInACutSceneOrAfterVictory()
    {
        var scene = CombatScene.Load();
        CombatScene.Global("GAMING/GamingState").Value = CombatScene.State("4.GamingCutScene");
        Attack(scene.Monster(1, new Vector3(0, 0, 10)), 50);
        Assert.Equal(scene.Health.MaxHealth, scene.Health.CurrentHealth);
    }

    [Theory]
    [InlineData(10, true)]
    [InlineData(9, false)]
    public void ABrokenShieldFallsBackToTheGunAndIsRestoredForTenDiamonds(int diamonds, bool restored)
    {
        var scene = CombatScene.Load();
        MonsterInfo monster = scene.Monster(1, new Vector3(0, 0, 10));
        UICamera.Click(UI(scene, "Shield"));
        FrameLoop.Run(0.5f);
        Attack(monster, 150);
        Assert.Equal(scene.Health.MaxHealth, scene.Health.CurrentHealth);
        FrameLoop.Run(0.5f);
        Assert.Equal(1, scene.Player.CurrentWeaponIndex.Get());

        SetDiamonds(diamonds);
        UICamera.Click(UI(scene, "Shield"));
        FrameLoop.Run(0.5f);
        Assert.Equal(restored ? 0u : (uint)diamonds, GameManager.PlayerDiamond);
        Assert.Equal(restored ? 100f : -50f, FPSShield.Shield.CurrentHealth);
        Assert.Equal(restored ? "5" : "1", scene.Player.CurrentWeaponName.Get());
    }

    [Fact]
    public void AMedicAllyRestoresHealthEveryTenSecondsOfPlay()
    {
        var scene = CombatScene.Load("Map1-1", "2");    // Anna: 20 every 10 s
        MonsterInfo monster = scene.Monster(1, new Vector3(0, 0, 10));
        Attack(monster, 50);
        FsmFloat time = FsmVariables.GlobalVariables.GetFsmFloat("GAMING/Statistics/GamingTime");
        time.Value = 9;
        FrameLoop.Step();
        Assert.Equal(155f, scene.Health.CurrentHealth);
        time.Value = 10;
        FrameLoop.Step();
        Assert.Equal(175f, scene.Health.CurrentHealth);
        time.Value = 19;
        FrameLoop.Step();
        Assert.Equal(175f, scene.Health.CurrentHealth);
        foreach (int t in new[] { 20, 30 })             // 195, then full health and no more
        {
            time.Value = t;
            FrameLoop.Step();
        }
        Assert.Equal(scene.Health.MaxHealth, scene.Health.CurrentHealth);
        Attack(monster, scene.Health.MaxHealth);
        time.Value = 40;                                 // the dead are not healed
        FrameLoop.Step();
        Assert.Equal(0f, scene.Health.CurrentHealth);
    }

    [Fact]
    public void LowHealthFlashesTheScreenAndBeatsTheHeart()
    {
        var scene = CombatScene.Load();
        MonsterInfo monster = scene.Monster(1, new Vector3(0, 0, 10));
        var flash = UI(scene, "DamagedFlash").GetComponent<UIWidget>();
        var heart = UI(scene, "HeartBeat").GetComponent<TweenAlpha>();
        Attack(monster, 10);
        FrameLoop.Run(0.1f);
        Assert.True(flash.alpha > 0f);
        FrameLoop.Run(3f);
        Assert.Equal(0f, flash.alpha);
        Assert.False(heart.enabled);

        Attack(monster, 170);                           // 25 of 205 left
        FrameLoop.Run(1f);
        Assert.True(flash.alpha >= 0.8f);
        Assert.True(heart.enabled);
        FrameLoop.Run(3f);
        Assert.True(flash.alpha >= 0.8f);
    }

    [Fact]
    public void AHiddenDamageFlashFollowsNoHits()
    {
        var scene = CombatScene.Load();
        var flash = UI(scene, "DamagedFlash").GetComponent<UIWidget>();
        flash.gameObject.SetActive(false);
        Attack(scene.Monster(1, new Vector3(0, 0, 10)), 10);
        FrameLoop.Run(0.1f);
        Assert.Equal(0f, flash.alpha);
    }

    [Fact]
    public void ControlsDimWhenThePlayerIsDead()
    {
        var scene = CombatScene.Load();
        UIButton pad = CombatScene.Add<UIButton>(CombatScene.Child(scene.UI, "Pad"));     // its controls leave the other buttons unassigned
        CombatScene.Make("PadControls", go => CombatScene.Add<NGUIContextualControls>(go).RotateCameraButton = pad.gameObject);
        FrameLoop.Step();
        Assert.Equal(UIButtonColor.State.Normal, UI(scene, "Look").GetComponent<UIButton>().state);
        Assert.Equal(UIButtonColor.State.Normal, UI(scene, "Reload").GetComponent<UIButton>().state);   // a loaded gun, no shield
        Attack(scene.Monster(1, new Vector3(0, 0, 10)), 500);
        Assert.Equal(UIButtonColor.State.Disabled, UI(scene, "Look").GetComponent<UIButton>().state);
        Assert.Equal(UIButtonColor.State.Disabled, UI(scene, "NextWeapon").GetComponent<UIButton>().state);
        Assert.Equal(UIButtonColor.State.Normal, UI(scene, "Attack").GetComponent<UIButton>().state);
        Assert.Equal(UIButtonColor.State.Disabled, pad.state);
    }

    // ---- J25 battle items ----

    [Fact]
    public void AC4FromStockBlowsUpEveryLiveMonster()
    {
        var scene = CombatScene.Load();
        ItemModel c4 = ItemsDataBase.Instance.GetItem("C4");
        c4.ItemsStock = 2;
        MonsterInfo soldier = scene.Monster(1, new Vector3(-3, 0, 12)), truck = scene.Monster(3, new Vector3(3, 0, 12), "monster98");
        UICamera.Click(UI(scene, "C4"));
        FrameLoop.Step();
        Assert.Equal(1, c4.ItemsStock);
        Assert.Equal(100f - 3000f, CombatScene.HP(soldier));
        Assert.Equal(300f - 3000f, CombatScene.HP(truck, "CurrentCarrierHP"));
        Assert.Equal(60f, CombatScene.HP(truck));
        Assert.Null(GameObject.Find("Explosion_Ground001"));
        FrameLoop.Run(0.5f);
        Assert.NotNull(GameObject.Find("Explosion_Ground001"));
    }

    [Fact]
    public void InvincibilityKeepsThePlayerUnhurtForFiveSeconds()
    {
        var scene = CombatScene.Load();
        ItemsDataBase.Instance.GetItem("Invincible").ItemsStock = 1;
        MonsterInfo monster = scene.Monster(1, new Vector3(0, 0, 10));
        UICamera.Click(UI(scene, "Invincible"));
        Attack(monster, 50);
        Assert.Equal(scene.Health.MaxHealth, scene.Health.CurrentHealth);
        FrameLoop.Run(5f);
        Attack(monster, 50);
        Assert.Equal(scene.Health.MaxHealth - 50, scene.Health.CurrentHealth);
    }

    [Fact]
    public void TheGatlingButtonLendsTheEndlessGatlingForEightSeconds()
    {
        var scene = CombatScene.Load();
        ItemsDataBase.Instance.GetItem("Gatling").ItemsStock = 1;
        UICamera.Click(UI(scene, "Gatling"));
        FrameLoop.Run(0.5f);
        Assert.Equal("4", scene.Player.CurrentWeaponName.Get());
        Assert.False(UI(scene, "Switcher").GetComponent<Collider2D>().enabled);
        int ammo = scene.Player.CurrentWeaponAmmoCount.Get();
        Hold(scene, "Attack", 1f);
        Assert.Equal(ammo, scene.Player.CurrentWeaponAmmoCount.Get());
        Assert.Equal(1010f / 60f, 1f / scene.Weapons.CurrentWeapon.GetComponent<FPSWeaponShooter>().ProjectileFiringRate, 3);   // 1000 a minute, 10 more at level 1
        FrameLoop.Run(7f);
        Assert.Equal(1, scene.Player.CurrentWeaponIndex.Get());
        Assert.True(UI(scene, "Switcher").GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void EpinephrineStrengthensShotsAndSoftensHitsForTenSeconds()
    {
        var scene = CombatScene.Load();
        ItemModel epinephrine = ItemsDataBase.Instance.GetItem("Epinephrine");
        epinephrine.ItemsStock = 2;
        float damage = scene.Shot(1).Damage;
        UICamera.Click(UI(scene, "Epinephrine"));
        UICamera.Click(UI(scene, "Epinephrine"));      // a second dose while the first works is refused
        Assert.Equal(1, epinephrine.ItemsStock);
        Assert.Equal(damage * 1.5f, scene.Shot(1).Damage, 3);
        Attack(scene.Monster(1, new Vector3(0, 0, 10)), 50);
        Assert.Equal(scene.Health.MaxHealth - 40, scene.Health.CurrentHealth, 3);
        FrameLoop.Run(10f);
        Assert.False(GameController.Instance.IsEpinephrineActive);
        Assert.Equal(damage, scene.Shot(1).Damage, 3);
    }

    [Fact]
    public void EpinephrineLeavesTheShotsOfAnEarlierLevelAlone()
    {
        ProjectileInitSettings before = CombatScene.Load().Shot(1);
        float damage = before.Damage;
        var scene = CombatScene.Load();
        ItemsDataBase.Instance.GetItem("Epinephrine").ItemsStock = 1;
        UICamera.Click(UI(scene, "Epinephrine"));
        Assert.Equal(damage, before.Damage);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(-1, false)]
    public void WithoutStockAnItemCostsDiamonds(int spare, bool used)
    {
        var scene = CombatScene.Load();
        ItemModel epinephrine = ItemsDataBase.Instance.GetItem("Epinephrine");
        epinephrine.ItemsStock = 0;
        SetDiamonds(epinephrine.DiamondPrice + spare);
        UICamera.Click(UI(scene, "Epinephrine"));
        Assert.Equal(used, GameController.Instance.IsEpinephrineActive);
        Assert.Equal(used ? 0u : (uint)(epinephrine.DiamondPrice + spare), GameManager.PlayerDiamond);
    }
}
