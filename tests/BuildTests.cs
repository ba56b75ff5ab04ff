// The build mode.
using System;
using System.Linq;
using RaceGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuildTests : Play
{
    /// <summary>
    /// The second message line of the money popup, which shows both the unlock prompts and the
    /// reward offers checked below.
    /// </summary>
    string Popup => S.game.rxPopupMoney.message2Text.text;

    [Fact]
    public void FlipTurnsTheGunWhateverTheTimeScale()
    {
        Choose(0);
        // At a time scale of 0.1 the half turn still has to finish inside a 0.35 wait, so the flip
        // must not be slowed by Time.timeScale; a second flip brings the yaw back to 0.
        Time.timeScale = 0.1f;
        Do("click flip", "wait 0.35");
        Assert.Equal(180, S.gun.eulerAngles.y, 1);
        Do("click flip", "wait 0.35");
        Assert.Equal(0, S.gun.eulerAngles.y, 1);
    }

    [Fact]
    public void SlowMotionOpensThroughAdsPopupThenToggles()
    {
        Choose(0);
        var slow = VButton.GetButton("slow");
        // State 2 with the lock icon shown is the locked slow-motion button; the later asserts
        // show state 1 as on and state 0 as off.
        Assert.True(slow.state.Value == 2 && VLab.findChildObj(slow.transform, "lock").activeSelf);
        Do("click slow");
        // The ads popup asks to unlock slow motion for free and freezes the game with a time scale
        // of 0 while it is open.
        Assert.Equal(("是否免费解锁慢动作?", 0f), (S.ads.messageText.text, Time.timeScale));
        Do("click yes");
        var shot = S.game.weaponList[0].shotSndList[0];
        Assert.True(!Active("adsPopup") && PlayerPrefs.GetInt("slow_open") == 1 && slow.state.Value == 1);
        // Slow motion scales time and the shot pitch to 0.3, while the UI click sound keeps pitch
        // 1.
        Assert.Equal((0.3f, 0.3f, 1f), (Time.timeScale, shot.pitch, S.ui.clickSnd.pitch));
        Do("click slow");
        Assert.Equal((0, 1f, 1f), (slow.state.Value, Time.timeScale, shot.pitch));
    }

    [Fact]
    public void CamouflagePickBuyAndTooFewCoins()
    {
        Choose(0);
        Do("click camos", "click camo3");
        Assert.Equal(3, Saved(0).skins);
        Assert.Equal("weapon0_camo3", S.game.weaponList[0].GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(S.build.camoItemList[3].selectedImage.enabled);
        // Worked prices: 600 coins minus camo5's 500 leaves 100, too few for camo6, which the
        // Russian text puts as 400 short, so camo6 also costs 500.
        S.game.COIN.Value = 600;
        Do("click camo5");
        Assert.Equal("是否确定解锁该部件?", Popup);
        Do("click moneyPopupOk");
        Assert.True(S.game.COIN.Value == 100 && !Saved(0).lockCamo.Contains(5) && !S.build.camoItemList[5].lockImage.enabled);
        Do("click camo6");
        // With too few coins the Chinese popup only says so and hides its OK button.
        Assert.True(Popup == "金币不足!" && !S.game.rxPopupMoney.okBtn2.gameObject.activeSelf);
        // A Russian LANG switches the popup to Russian, which also offers an ad for 300 coins;
        // accepting it takes the balance from 100 to 400.
        Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
        Do("click camo6");
        Assert.Equal("Для покупки элемента не хватает 400.\nПосмотреть рекламу и получить 300 монет?", Popup);
        Do("click moneyPopupOk");
        Assert.Equal(400, S.game.COIN.Value);
    }

    [Fact]
    public void PartsListEquipUnequipStockAndBuy()
    {
        Choose(0);
        Do("click parts");
        var items = S.build.itemList;
        Assert.Equal("mod_stock mod_scope_01 mod_suppressor_01 mod_laser_01 mod_laser_03 mod_grip_01 mod_grip_04", string.Join(" ", items.Select(x => x.name)));
        Assert.True(items[1].lockImage.enabled && !items[2].lockImage.enabled);
        // The lock badge's first child shows the price; 300 matches the drop from 400 to 100 when
        // the scope is bought below.
        Assert.Equal("300", items[1].lockImage.transform.GetChild(0).GetComponent<Text>().text);
        Do("click mod_suppressor_01", "click mod_grip_01", "wait 0.1");
        Assert.True(S.fire.isSilencer && items[5].selectedImage.enabled);
        Assert.True(S.game.weaponList[0].transform.Find("mod_grip_01").gameObject.activeSelf);
        // Clicking an equipped part again takes it off, leaving only the suppressor.
        Do("click mod_grip_01");
        Assert.Equal(new[] { "mod_suppressor_01" }, Saved(0).equipPart);
        // mod_stock clears the whole part list and hides the part models.
        Do("click mod_stock");
        Assert.Empty(Saved(0).equipPart);
        Assert.False(S.game.weaponList[0].transform.Find("mod_suppressor_01").gameObject.activeSelf);

        S.game.COIN.Value = 400;
        Do("click mod_scope_01");
        Assert.Equal("是否确定解锁该部件?", Popup);
        Do("click moneyPopupOk");
        Assert.True(S.game.COIN.Value == 100 && !Saved(0).lockPart.Contains("mod_scope_01") && !S.build.itemList[1].lockImage.enabled);
        Do("click mod_laser_01");
        Assert.True(Popup == "金币不足!" && !S.game.rxPopupMoney.okBtn2.gameObject.activeSelf && Saved(0).lockPart.Contains("mod_laser_01"));
    }

    [Theory]
    [InlineData("mod_grip_01 mod_launcher_01", "mod_launcher_01")]
    [InlineData("mod_launcher_01 mod_grip_04", "mod_grip_04")]
    [InlineData("mod_grip_04 mod_laser_01", "mod_laser_01")]
    [InlineData("mod_laser_01 mod_grip_04", "mod_grip_04")]
    [InlineData("mod_laser_01 mod_laser_03", "mod_laser_03")]
    [InlineData("mod_scope_01 mod_laser_01 mod_suppressor_01", "mod_scope_01 mod_laser_01 mod_suppressor_01")]
    public void PartSlotsAndConflicts(string clicks, string equipped)
    {
        // Parts are clicked in order on weapon 12; a later part replaces an earlier one it
        // conflicts with (a launcher and a grip, mod_grip_04 and a laser, two lasers), while
        // scope, laser and suppressor stay together in click order.
        Equip(12, clicks.Split(' '));
        Assert.Equal(equipped.Split(' '), Saved(12).equipPart);
    }

    [Fact]
    public void RowsScrollByFiveItemsWithEndButtonsOff()
    {
        Choose(0);
        Do("click camos", "click camoRight");
        // Each right click moves the camo scroll by half, giving three positions, 0, 0.5 and 1; at
        // either end that side's button turns non-interactable with an _off sprite.
        Assert.Equal(0.5f, S.build.scrollCamo.value, 3);
        Assert.True(S.build.leftCamoBtn.interactable && S.build.rightCamoBtn.image.sprite.name == "right_on");
        Do("click camoRight");
        Assert.True(S.build.scrollCamo.value == 1 && !S.build.rightCamoBtn.interactable && S.build.rightCamoBtn.image.sprite.name == "right_off");
        Do("click camoLeft", "click camoLeft");
        Assert.True(S.build.scrollCamo.value == 0 && !S.build.leftCamoBtn.interactable && S.build.leftCamoBtn.image.sprite.name == "left_off");
        Do("click camoBack", "click parts", "click partRight");
        // The parts row reaches its end with a single right click.
        Assert.True(S.build.scrollPart.value == 1 && !S.build.rightPartBtn.interactable);
    }

    [Fact]
    public void RewardPopupAddsCoinsOnceAndCoinsAreKept()
    {
        Choose(0);
        // A too-few-coins popup hides OK; the Russian reward popup after it shows OK again.
        Do("click camos", "click camo6", "click moneyPopupClose", "click camoBack");
        Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
        // The coin button opens the reward offer directly; each accepted offer adds 300, so the
        // balance goes 0, 300, 600, 900 and 1200 through this test.
        Do("click coin");
        Assert.True(Popup == "Посмотреть рекламу и получить 300 монет?" && Active("moneyPopupOk"));
        Do("click moneyPopupOk");
        Assert.Equal(300, S.game.COIN.Value);
        // With en_US the Chinese text is shown again.
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Do("click coin");
        Assert.Equal("观看视频获取300金币?", Popup);
        Do("click moneyPopupOk");
        // The coin label and the saved coin key both follow the balance right after the reward.
        Assert.Equal(("600", 600), (S.build.coinText.text, PlayerPrefs.GetInt("coin")));
        // Closing the offer pays nothing, so only the second accept counts here.
        Do("click coin", "click moneyPopupClose", "click coin", "click moneyPopupOk");
        Assert.Equal(900, S.game.COIN.Value);
        // Closing the camo5 unlock prompt leaves the camo locked and does not stop a later reward.
        Do("click camos", "click camo5", "click moneyPopupClose", "click coin", "click moneyPopupOk");
        Assert.True(S.game.COIN.Value == 1200 && Saved(0).lockCamo.Contains(5));
        // The 1200 coins are read back after Restart.
        Restart();
        Choose(0);
        Assert.Equal("1200", S.build.coinText.text);
    }

    [Fact]
    public void ProgressFirstLaunchLoadAndSave()
    {
        // A first launch starts with no saved data key and builds one entry per weapon, with the
        // scope, both lasers and camos 5 to 14 locked on weapon 0.
        Assert.False(PlayerPrefs.HasKey("data"));
        Choose(0);
        Assert.Equal(Scene.Weapons, S.build.dataSave.weaponDataList.Count);
        Assert.Equal(new[] { "mod_scope_01", "mod_laser_01", "mod_laser_03" }, Saved(0).lockPart);
        Assert.Equal(Enumerable.Range(5, 10), Saved(0).lockCamo);

        Do("click parts", "click mod_grip_04", "click partBack", "click camos", "click camo2");
        // Pausing the engine is expected to save progress, as the load right after it shows the
        // grip and camo 2.
        Engine.Pause(true);
        var data = (DataSave)PlayerPrefsSerializer.Load("data");
        Assert.Equal(new[] { "mod_grip_04" }, data.weaponDataList[0].equipPart);
        Assert.Equal(2, data.weaponDataList[0].skins);
        // The skin is changed only in memory; clicking mode must write it out.
        Saved(0).skins = 4;
        Do("click mode");
        Assert.Equal(4, ((DataSave)PlayerPrefsSerializer.Load("data")).weaponDataList[0].skins);

        // Dropping entries 20 to 29 leaves a save with fewer weapons than Scene.Weapons; after
        // Restart the list is back to full length while weapon 0 keeps its camo and grip.
        data.weaponDataList.RemoveRange(20, 10);
        PlayerPrefsSerializer.Save("data", data);
        Restart();
        Choose(0);
        Assert.Equal(Scene.Weapons, S.build.dataSave.weaponDataList.Count);
        Assert.Equal("weapon0_camo2", S.game.weaponList[0].GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(S.game.weaponList[0].transform.Find("mod_grip_04").gameObject.activeSelf);
    }
}
