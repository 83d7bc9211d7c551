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
        FrameLoop.Run(m4.ReloadDuration + 0.1f);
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
        if (scope != null) Assert.Equal(scope, Label(scene, "Scope/Label"));
        Tap(scene, "Zoom");
        FrameLoop.Run(0.5f);
        Assert.False(UI(scene, "Scope").activeSelf);
        Assert.True(gun.Rendering);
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
}
