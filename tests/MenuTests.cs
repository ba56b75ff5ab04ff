// The menu, the chooser and the game screen.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test starts from the Play constructor, which clears PlayerPrefs, sets an English locale
/// and builds a fresh host; Restart builds a new host in the same process without clearing
/// PlayerPrefs.
/// </summary>
public class MenuTests : Play
{
    [Fact]
    public void StartShowsMenuWithLockedWeaponsMarked()
    {
        Assert.True(Active("menu") && !Active("chooser") && !Active("game"));
        // Only every third weapon starts locked: indices 2, 5, 8 and so on show their lock child.
        // Index 13 (13 % 3 = 1) is open, which later tests rely on.
        for (int i = 0; i < Scene.Weapons; i++)
            Assert.Equal(i % 3 == 2, S.ui.lockBtnList[i].transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("PLAY", S.ui.playText.text);
        Assert.Contains("Constant.changeState 1", Out);

        // The locale is read when the host is built, so Restart is needed before the Russian texts
        // appear; the next test's constructor sets English again.
        Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
        Restart();
        Assert.Equal(new[] { "ИГРАТЬ", "ДРУГИЕ ИГРЫ", "Политика Конфиденциальности" },
            new[] { S.ui.playText.text, S.ui.moreGamesText.text, S.ui.policyText.text });
    }

    [Fact]
    public void PlayFadesToChooser()
    {
        Do("click play");
        // Right after the click, the menu and the chooser are both active because the fade is
        // still running.
        Assert.True(S.ui.clickSnd.isPlaying && Active("chooser") && Active("menu"));
        // After 0.4 seconds the fade has finished: the menu is gone and the chooser is fully
        // opaque.
        Do("wait 0.4");
        Assert.True(!Active("menu") && S.ui.chooseCanvasGroup.alpha == 1);
        Assert.Contains("Constant.changeState 2", Out);
    }

    [Fact]
    public void LinksAndSdkButtons()
    {
        Do("click moreGames", "click policy", "click clickYS", "click more");
        Assert.Contains("OpenURL: https://example.com/more-games", Out);
        Assert.Contains("OpenURL: https://example.com/privacy-policy", Out);
        Assert.Contains("Constant.clickYS", Out);
        Assert.Contains("Constant.moreGame", Out);
        Do("click exit");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void PagesMoveAndClampWithEndButtonsOff()
    {
        Do("click play");
        // Seven clicks to the right still stop on the last page, 5 × 1280 = 6400 to the left,
        // which shows the clamp. The right button then turns off and uses its off sprite.
        for (int i = 0; i < 7; i++) Do("click right");
        Do("wait 0.4");
        Assert.Equal(-1280 * 5, S.ui.mainPageRect.localPosition.x, 1);
        Assert.True(!S.ui.rightBtn.interactable && S.ui.rightBtn.image.sprite.name == "right_off" && S.ui.leftBtn.interactable);
        // Six clicks to the left are one more than needed, so the row clamps at 0 and the left
        // button is the one disabled.
        for (int i = 0; i < 6; i++) Do("click left");
        Do("wait 0.4");
        Assert.Equal(0, S.ui.mainPageRect.localPosition.x, 1);
        Assert.True(!S.ui.leftBtn.interactable && S.ui.leftBtn.image.sprite.name == "left_off" && S.ui.rightBtn.interactable);
    }

    [Fact]
    public void ChoosingAnOpenWeaponStartsBothModesForIt()
    {
        // Weapon 13 is open, so choosing it goes straight into the game instead of a purchase
        // popup.
        Choose(13);
        Assert.True(Active("game") && !Active("chooser") && Active("buildMode") && Active("fireMode"));
        // Only the chosen weapon's parent object is switched on; all the others stay hidden.
        for (int i = 0; i < Scene.Weapons; i++) Assert.Equal(i == 13, S.game.weaponList[i].transform.parent.gameObject.activeSelf);
        Assert.Equal(("30", "30", "0"), (S.fire.ammoText.text, S.fire.ammoAllText.text, S.build.coinText.text));
        Assert.Equal((0f, 0f), (S.build.scrollCamo.value, S.build.scrollPart.value));
        Assert.Contains("Constant.changeState 3", Out);
    }

    [Fact]
    public void LockedWeaponUnlocksThroughPopupAndStaysOpen()
    {
        // Weapon 2 is locked, so the click opens the money popup and the game screen stays
        // inactive.
        Do("click play", "click weapon2");
        Assert.False(Active("game"));
        Assert.Equal("是否花费1元解锁该武器?", S.game.rxPopupMoney.message2Text.text);
        Do("click moneyPopupOk");
        Assert.True(!Active("moneyPopup") && !S.ui.lockBtnList[2].transform.GetChild(0).gameObject.activeSelf);
        // The unlock is stored under "item2". Restart keeps PlayerPrefs, so openItemList reads it
        // back and the lock stays hidden.
        Assert.Equal(1, PlayerPrefs.GetInt("item2"));
        Restart();
        Assert.True(S.game.openItemList[2] && !S.ui.lockBtnList[2].transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void BackFromChooserAndFromGameSaves()
    {
        Do("click play", "wait 0.5", "click chooserBack", "wait 0.5");
        Assert.True(Active("menu") && !Active("chooser"));
        Choose(0);
        // Saved returns the live DataWeapon in dataSave, so this change only reaches the "data"
        // JSON if leaving the game writes the save.
        Saved(0).skins = 2;
        Do("click gameBack", "wait 0.5");
        Assert.True(Active("menu") && !Active("game"));
        Assert.Contains("\"skins\":2", PlayerPrefs.GetString("data"));
    }

    [Fact]
    public void EscapeOnEachScreen()
    {
        // Out collects all output of the test, so only the latest state change shows where the
        // last Escape led.
        string LastState() => Out.Split('\n').Last(l => l.StartsWith("Constant.changeState")).Trim();

        Do("click play", "wait 0.5");
        // The popup is opened directly. One Escape should close only the popup and leave the
        // chooser up; a second Escape returns to the menu.
        S.game.rxPopup.gameObject.SetActive(true);
        Do("key escape", "wait 0.5");
        Assert.True(Active("chooser") && !Active("popup"));
        Do("key escape", "wait 0.5");
        Assert.True(Active("menu") && !Active("chooser"));
        Assert.Equal("Constant.changeState 1", LastState());

        Choose(0);
        // In the game, Escape first closes the money popup opened by the coin button and keeps the
        // game screen.
        Do("click coin", "key escape");
        Assert.True(!Active("moneyPopup") && Active("game"));
        S.game.rxPopup.gameObject.SetActive(true);
        Do("key escape");
        Assert.True(!Active("popup") && Active("game"));
        // With no popup left, Escape leaves the game for the menu; only a further Escape on the
        // menu quits.
        Do("key escape", "wait 0.5");
        Assert.True(Active("menu") && !Active("game"));
        Assert.Equal("Constant.changeState 1", LastState());
        Assert.False(Application.quitting);
        Do("key escape");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void ShareHidesTheScreenForTwoFrames()
    {
        Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
        Choose(0);
        // The alpha is checked before any wait, so the screen is hidden at the moment the share
        // text is printed.
        host.Do("click share");
        Assert.Equal(0, S.ui.gameCanvasGroup.alpha);
        Assert.Matches(@"Share: Я собрал своё оружие в игре Конструктор оружия #jalsazo URL \[img_\d+\]", Out);
        Do("wait 0.05");
        Assert.Equal(1, S.ui.gameCanvasGroup.alpha);
    }

    [Fact]
    public void ChangeModeSwitchesBetweenFireAndBuild()
    {
        Choose(0);
        // After Choose both modes are active. Each click then shows only one of them: fire, then
        // build, then fire. Every switch also turns the light off.
        foreach (var fireOnly in new[] { true, false, true })
        {
            S.fire.isLight.Value = true;
            Do("click mode", "wait 0.1");
            Assert.Equal((fireOnly, !fireOnly), (Active("fireMode"), Active("buildMode")));
            Assert.False(S.fire.isLight.Value);
        }
    }
}
