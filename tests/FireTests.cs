// The fire mode and zoom.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class FireTests : Play
{
    /// <summary>
    /// The weapon at the index chosen in the UI.
    /// </summary>
    Weapon W => S.game.weaponList[S.ui.chooseItem];
    int Ammo => S.fire.ammoCurrent.Value;

    /// <summary>
    /// Every active Rigidbody is taken as a spent casing, so these counts hold only while casings
    /// are the only rigidbodies in play.
    /// </summary>
    Rigidbody[] Casings => Object.FindObjectsOfType<Rigidbody>();

    [Fact]
    public void PistolShotTakesARoundAndShowsIt()
    {
        Choose(0);
        // After 0.05 s of pressing no round is spent yet; it is spent by 0.07 s after release.
        Do("press screen", "wait 0.05");
        Assert.Equal(12, Ammo);
        Do("release screen", "wait 0.07");
        // One pistol shot pays one coin and starts the muzzle particles at explDefault.
        Assert.True(S.fire.ammoText.text == "11" && S.game.COIN.Value == 1 && W.particle.isPlaying);
        Assert.NotEqual(W.startRecoilPosition, W.transform.parent.localPosition);
        Assert.Contains(W.shotSndList, x => x.isPlaying);
        var casing = Assert.Single(Casings);
        Assert.True(casing.transform.Find("h").gameObject.activeSelf && casing.velocity != Vector3.zero);
        Assert.Equal(W.transform.Find("explDefault").position, W.particle.transform.position);
        // By 2.6 s the casing is gone and the recoil offset is back to its start.
        Do("wait 2.6");
        Assert.Empty(Casings);
        Assert.Equal(W.startRecoilPosition, W.transform.parent.localPosition);
    }

    [Theory]
    [InlineData(0, "h")]
    [InlineData(12, "r")]
    [InlineData(20, "r")]
    [InlineData(22, "s")]
    [InlineData(21, null)]
    public void CasingByWeaponType(int weapon, string casing)
    {
        // Opening the slot unlocks the weapon so Choose can pick it.
        S.game.openItemList[weapon] = true;
        Choose(weapon);
        Do("press screen", "release screen", "wait 0.15");
        // Skip(1) drops the casing's own Transform, which comes first; inactive children are left
        // out, so only the shown model remains, h, r or s, or none for weapon 21.
        var active = Casings.Single().GetComponentsInChildren<Transform>().Skip(1).Select(x => x.name);
        Assert.Equal(casing == null ? new string[0] : new[] { casing }, active);
    }

    [Fact]
    public void AutomaticFiresWhileHeld()
    {
        Choose(12);
        Do("press screen", "wait 0.35", "release screen", "wait 0.3");
        int left = Ammo;
        // A 30-round magazine held for 0.35 s spends 3 to 5 rounds, and no more after release.
        Assert.InRange(30 - left, 3, 5);
        Do("wait 0.5");
        Assert.Equal(left, Ammo);
    }

    [Fact]
    public void PumpRifleAndGrenadeLauncherSounds()
    {
        Choose(22);
        Do("press screen", "release screen", "wait 0.15");
        // The pump sound is not yet playing 0.15 s after the shot but is by 0.45 s; one of 6
        // shells is spent.
        Assert.False(W.pumpSnd.isPlaying);
        Do("wait 0.3");
        Assert.True(W.pumpSnd.isPlaying && Ammo == 5);
        // Back, play and weapon21 switch to the grenade launcher, whose shot plays only its first
        // shot sound.
        Do("click gameBack", "wait 0.5", "click play", "wait 0.5", "click weapon21", "wait 0.5", "press screen", "release screen", "wait 0.15");
        Assert.True(W.shotSndList[0].isPlaying && !W.shotSndList[1].isPlaying);
    }

    [Fact]
    public void NoShotWhenPinchingReloadingOrEmpty()
    {
        Choose(0);
        // Two touches count as a pinch, so no shot is fired; neither is one during a reload,
        // leaving 0 coins.
        Input.touchCount = 2;
        Do("press screen", "wait 0.15");
        Input.touchCount = 0;
        Do("click reload", "press screen", "wait 0.15");
        Assert.Equal(0, S.game.COIN.Value);
        Do("wait 1.3");
        // With one round left, the press fires it and leaves the weapon not ready; the second
        // press pays no coin, and the empty magazine refills to 12 by itself.
        S.fire.ammoCurrent.Value = 1;
        Do("press screen", "wait 0.25");
        Assert.False(S.fire.isReady);
        Do("press screen", "wait 0.15");
        Assert.Equal(1, S.game.COIN.Value);
        Do("wait 0.3");
        Assert.Equal(12, Ammo);
    }

    [Fact]
    public void CoinsAndSoundsBySuppressorAndScope()
    {
        Equip(0, "mod_suppressor_01");
        Do("press screen", "wait 0.15");
        // Coins per shot: 2 with the suppressor, 5 with suppressor and scope (2 to 7), and 3 with
        // the scope alone once the suppressor is clicked off (7 to 10).
        Assert.Equal(2, S.game.COIN.Value);
        Assert.Contains(S.fire.suppressorSoundList.Take(2), x => x.isPlaying);
        // With the suppressor on, the muzzle particles move to its explosionPoint.
        Assert.Equal(W.transform.Find("mod_suppressor_01").Find("explosionPoint").position, W.particle.transform.position);
        Do("click parts", "click mod_scope_01", "click partBack", "wait 0.1", "press screen", "wait 0.15");
        Assert.Equal(7, S.game.COIN.Value);
        Do("click parts", "click mod_suppressor_01", "click partBack", "wait 0.1", "press screen", "wait 0.15");
        Assert.Equal(10, S.game.COIN.Value);
    }

    [Fact]
    public void ReloadMagazineWeapon()
    {
        Choose(0);
        // Timeline after the reload click: the mag is out at 0.3 s, ammo is 12 at 0.45 s while
        // still not ready, and by 1.35 s the mag is back, both insert sounds play and the button
        // works again.
        Do("press screen", "wait 0.15", "click reload");
        Assert.True(!S.fire.reloadBtn.interactable && W.magoutSnd.isPlaying);
        Do("wait 0.3");
        Assert.Equal(W.endMagPosition, W.magTrans.localPosition);
        Do("wait 0.15");
        Assert.True(Ammo == 12 && !S.fire.isReady);
        Do("wait 0.9");
        Assert.True(S.fire.isReady && S.fire.reloadBtn.interactable && W.maginSnd.isPlaying && W.sliderSnd.isPlaying);
        Assert.Equal(W.startMagPosition, W.magTrans.localPosition);
    }

    [Fact]
    public void ReloadRevolverEjectsACasingARound()
    {
        Choose(6);
        Do("press screen", "wait 0.3");
        // One shot moves barRect to y 0.5; the reload ejects six casings at once and resets it to
        // 0.
        Assert.Equal(0.5f, W.barRect.localPosition.y, 3);
        Do("click reload", "wait 0.6");
        Assert.True(VSound.IsPlaying("barrel") && Casings.Length == 6 && W.barRect.localPosition.y == 0);
    }

    [Fact]
    public void ReloadPumpRifleShellByShell()
    {
        Choose(22);
        S.fire.ammoCurrent.Value = 3;
        // Shells go in one at a time: still 3 after 1.3 s, 4 at 1.4 s and a full 6 at 1.75 s.
        Do("click reload", "wait 1.3");
        Assert.Equal(3, Ammo);
        Do("wait 0.1");
        Assert.Equal(4, Ammo);
        Do("wait 0.35");
        Assert.True(Ammo == 6 && S.fire.isReady && W.insertSndList[0].isPlaying);
    }

    [Fact]
    public void GrenadeLauncherReloadsWhenEmpty()
    {
        Choose(21);
        // The single round is spent; the launcher reloads by itself between 1.3 and 1.4 s later.
        Do("press screen", "wait 0.15");
        Assert.Equal(0, Ammo);
        Do("wait 1.3");
        Assert.Equal(0, Ammo);
        Do("wait 0.1");
        Assert.True(Ammo == 1 && S.fire.isReady && W.reloadSnd.isPlaying);
    }

    [Fact]
    public void UnderBarrelLauncher()
    {
        Choose(12);
        // The launcher button is hidden until mod_launcher_01 is equipped.
        Assert.False(Active("launcher"));
        Equip(12, "mod_launcher_01");
        Do("click launcher", "click launcher");
        // Coins reach 5 after two quick clicks and 10 after a third click 0.4 s later, which also
        // plays the launcher reload sound.
        Assert.True(S.game.COIN.Value == 5 && S.fire.launcherSound.isPlaying);
        Assert.True(W.transform.Find("mod_launcher_01").GetComponentInChildren<ParticleSystem>().isPlaying);
        Do("wait 0.4", "click launcher");
        Assert.True(S.game.COIN.Value == 10 && S.fire.launcherReloadSound.isPlaying);
    }

    [Fact]
    public void LightAndLaserButtonsByPart()
    {
        Equip(0, "mod_laser_01");
        // mod_laser_01 offers only the laser button; mod_grip_04 offers both, and turning the
        // light on turns the laser off; mod_laser_03 offers only the light.
        Assert.True(Active("laser") && !Active("light"));
        var red = W.transform.Find("mod_laser_01").Find("mod_beam_red").gameObject;
        Do("click laser");
        Assert.True(red.activeSelf && S.fire.laserBtn.image.sprite.name == "laser_on");
        Do("click laser");
        Assert.False(red.activeSelf);

        Do("click parts", "click mod_grip_04", "click partBack", "wait 0.1");
        var grip = W.transform.Find("mod_grip_04");
        Do("click laser", "click light");
        Assert.True(grip.Find("mod_beam_light").gameObject.activeSelf && !grip.Find("mod_beam_red").gameObject.activeSelf);
        Assert.Equal(("light_on", "laser_off"), (S.fire.lightBtn.image.sprite.name, S.fire.laserBtn.image.sprite.name));

        Do("click parts", "click mod_laser_03", "click partBack", "wait 0.1", "click light");
        Assert.True(!Active("laser") && Active("light"));
        // The light beam of mod_laser_03 follows isLight.
        Assert.Equal(S.fire.isLight.Value, W.transform.Find("mod_laser_03").Find("mod_beam_light").gameObject.activeSelf);
    }

    [Fact]
    public void ZoomByButtonsSliderAndPinchWithinLimits()
    {
        Choose(0);
        // The orthographic size starts at 10 and each zoom button moves it by 1; the slider sets
        // it directly.
        Assert.Equal(10, S.cam.orthographicSize);
        Do("click zoomUp", "wait 0.2");
        Assert.Equal(9, S.cam.orthographicSize);
        Do("click zoomDown", "wait 0.2", "click zoomDown", "wait 0.2");
        Assert.Equal(11, S.cam.orthographicSize);
        S.zoom.zoomSlider.value = 12;
        Do("wait 0.2");
        Assert.Equal(12, S.cam.orthographicSize);
        // pinch 100 140 brings both the size and the slider to 8, and pinch 100 20 below brings
        // the size to 13.
        Do("pinch 100 140", "wait 0.2");
        Assert.Equal((8f, 8f), (S.cam.orthographicSize, S.zoom.zoomSlider.value));
        // A new pinch where finger 0 moves twice before finger 1 moves: no zoom yet.
        Input.touchCount = 2;
        foreach (var x in new[] { 100f, 90f })
            ExecuteEvents.Execute<IDragHandler>(S.fire.screenBtn.gameObject, new PointerEventData { pointerId = 0, position = new Vector2(x, 100) }, (h, e) => h.OnDrag((PointerEventData)e));
        Input.touchCount = 0;
        Do("wait 0.2");
        Assert.Equal(8, S.cam.orthographicSize);
        Do("pinch 100 20", "wait 0.2");
        Assert.Equal(13, S.cam.orthographicSize);
        // Three mode clicks bring the size back to 10.
        Do("click mode", "click mode", "click mode", "wait 0.2");
        Assert.Equal(10, S.cam.orthographicSize);
    }
}
