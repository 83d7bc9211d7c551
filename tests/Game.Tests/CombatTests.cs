using System;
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
}
