// Settings, sounds, buttons, the ads popup, Android, the drag threshold, the ad
// banner and VLab.
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test runs against a fresh host from Play, and Dispose fails it if any output contains
/// "Exception".
/// </summary>
public class SharedTests : Play
{
    /// <summary>
    /// FindObjectsOfTypeAll also returns inactive objects, so this counts every source whose object
    /// carries the given clip name.
    /// </summary>
    static AudioSource[] Sources(string name) => Resources.FindObjectsOfTypeAll<AudioSource>().Where(x => x.name == name).ToArray();

    [Fact]
    public void SettingsSwitchesSaveMuteAndExclude()
    {
        // The short wait gives the sound switch time to mute every existing AudioSource.
        Do("click soundSwitch", "wait 0.05");
        Assert.True(!VPreferences.soundEnabled.Value && PlayerPrefs.GetInt("SoundEnabled") == 0);
        Assert.All(Resources.FindObjectsOfTypeAll<AudioSource>(), x => Assert.True(x.mute));
        Assert.Equal("sound_off", Get<Image>("soundSwitch").sprite.name);
        Do("click soundSwitch");
        Assert.All(Resources.FindObjectsOfTypeAll<AudioSource>(), x => Assert.False(x.mute));

        // Camera and light exclude each other. Turning the camera on turns the light off, stores 0
        // for it and dims the light switch to half red.
        Do("click cameraSwitch");
        Assert.True(VPreferences.cameraEnabled.Value && !VPreferences.lightEnabled.Value && PlayerPrefs.GetInt("LightEnabled") == 0);
        Assert.Equal((1f, 0.5f), (Get<Image>("cameraSwitch").color.r, Get<Image>("lightSwitch").color.r));
        Do("click lightSwitch", "click vibroSwitch");
        Assert.True(!VPreferences.cameraEnabled.Value && VPreferences.lightEnabled.Value && PlayerPrefs.GetInt("CameraEnabled") == 0);
        Assert.Equal(0, PlayerPrefs.GetInt("VibrationEnabled"));
    }

    [Fact]
    public void VSoundReusesStopsPausesAndDestroys()
    {
        VSound.Play("barrel");
        // Playing the same clip again reuses its single source; the call with extra arguments adds
        // a second, looping source.
        VSound.Play("barrel");
        Assert.Single(Sources("barrel"));
        VSound.Play("barrel", true, false);
        Assert.Equal(2, Sources("barrel").Length);
        Assert.True(Sources("barrel")[1].loop && VSound.IsPlaying("barrel"));
        // After this pause the first source has stopped while the looping one keeps playing.
        VSound.Pause("barrel", false);
        Assert.Equal(new[] { false, true }, Sources("barrel").Select(x => x.isPlaying));
        VSound.Stop("barrel");
        Assert.False(VSound.IsPlaying("barrel"));

        VSound.Click();
        VSound.Play("barrel");
        // StopAllSounds leaves the click playing and stops the rest.
        VSound.StopAllSounds();
        Assert.True(VSound.IsPlaying("click") && !VSound.IsPlaying("barrel"));
        // DestroyAllSounds removes the clip sources after a frame, while two click sources remain.
        VSound.DestroyAllSounds();
        Do("wait 0.05");
        Assert.True(Sources("barrel").Length == 0 && Sources("click").Length == 2);
        VPreferences.soundEnabled.Value = false;
        // Turning sound off afterwards still mutes every VSound that already exists.
        Assert.All(Object.FindObjectsOfType<VSound>(), x => Assert.True(x.GetComponent<AudioSource>().mute));
    }

    [Fact]
    public void VButtonStatesSoundsAndLookUp()
    {
        var flip = VButton.GetButton("flip");
        // An unknown name returns null and logs a message instead of throwing.
        Assert.Null(VButton.GetButton("nothing"));
        Assert.Contains("Кнопки с именем <b>nothing>/b> не существует", Out);
        Choose(0);
        Do("click flip");
        // A click moves the button to state 1 with its matching sprite. Setting state 2 changes
        // the tint, and NextState from state 2 wraps back to 0.
        Assert.True(flip.state.Value == 1 && flip.image.sprite.name == "flip1" && VSound.IsPlaying("click"));
        flip.state.Value = 2;
        Assert.Equal(3, flip.image.color.r);
        flip.NextState();
        Assert.Equal(0, flip.state.Value);

        var clicked = new List<string>();
        // AddTo ties the subscription's lifetime to the flip button's object.
        VButton.onClick.Subscribe(x => clicked.Add(x.nameObject)).AddTo(flip);
        var slow = VButton.GetButton("slow");
        // The slow button's click takes it to state 2, whose sound entry "-" plays no click.
        // onClick still reports the button's name once.
        slow.soundNames[2] = "-";
        VSound.Stop("click");
        Do("click slow");
        Assert.True(slow.state.Value == 2 && clicked.SequenceEqual(new[] { "slow" }) && !VSound.IsPlaying("click"));
    }

    /// <summary>
    /// Each case lists the message for popup types 0 to 4 in order, separated by "|". The last
    /// message is the same in both locales.
    /// </summary>
    [Theory]
    [InlineData("en_US.UTF-8", "View ads and get <b>300</b> coins?|Not enough <b>300</b> coins.\nView ads and get <b>300</b> coins?|Buy the selected item for <b>500</b> coins?|Open new element for viewing ads?|是否免费解锁慢动作?")]
    [InlineData("ru_RU.UTF-8", "Посмотреть рекламу и получить <b>300</b> монет?|Не хватает <b>300</b> монет.\nПосмотреть рекламу и получить <b>300</b> монет?|Купить выбранный элемент за <b>500</b> монет?|Открыть новый элемент за просмотр рекламы?|是否免费解锁慢动作?")]
    public void AdsPopupTextsPauseAndClose(string lang, string texts)
    {
        Environment.SetEnvironmentVariable("LANG", lang);
        var ok = 0;
        VAdsPopup.eventOk.Subscribe(_ => ok++).AddTo(S.ui);
        foreach (var (text, type) in texts.Split('|').Select((x, i) => (x, i)))
        {
            VAdsPopup.Init(type, 300, 500, 200);
            // The popup shows its text and pauses time until it is answered.
            Assert.Equal((text, 0f), (S.ads.messageText.text, Time.timeScale));
            // Only type 0 is confirmed with yes; the others are closed with Escape or no, so
            // eventOk fires exactly once.
            Do(type == 0 ? "click yes" : type == 1 ? "key escape" : "click no");
            Assert.True(!Active("adsPopup") && Time.timeScale == 1);
        }
        Assert.Equal(1, ok);
        Assert.Contains("Constant.changeState 0", Out);
        // Once the popup object is gone, Init logs a message and does not throw, which Dispose
        // would catch.
        Object.Destroy(S.ads.gameObject);
        Do("wait 0.05");
        VAdsPopup.Init();
        Assert.Contains("не могу найти popup с рекламой", Out);
    }

    [Fact]
    public void AndroidToastAndAlert()
    {
        Assert.Contains("UnityAndroidExtras.Init", Out);
        Do("click toast", "click alert");
        Assert.Contains("Toast SHORT: Welcome back!", Out);
        Assert.Contains("Alert: Rate the game? [OK] [Cancel]", Out);
        // Calling the callbacks directly stands for the platform answering the alert.
        UnityAndroidExtras.instance.onAlertButtonClicked("");
        UnityAndroidExtras.instance.onAlertNegativeButtonClicked("");
        Assert.Contains("positive clicked", Out);
        Assert.Contains("negative clicked", Out);
        // While the extras object is inactive, the positive callback prints nothing, so only one
        // such line exists.
        GameObject.Find("AndroidExtras").SetActive(false);
        UnityAndroidExtras.instance.onAlertButtonClicked("");
        Assert.Single(Out.Split('\n'), x => x.Contains("positive clicked"));
    }

    [Fact]
    public void DragThresholdFollowsDpi()
    {
        // The threshold is 6 × dpi / 210: 12 at the default 420 dpi, and 3 at 105.
        Assert.Equal(6 * 420 / 210, Object.FindObjectsOfType<EventSystem>().Single().pixelDragThreshold);
        Screen.dpi = 105;
        var system = new GameObject("other").AddComponent<EventSystem>();
        system.gameObject.AddComponent<DragCorrector>();
        // The wait lets DragCorrector start on the new EventSystem and apply the new dpi.
        Do("wait 0.05");
        Assert.Equal(3, system.pixelDragThreshold);
    }

    [Fact]
    public void AdBannerIsGoneOnStart()
    {
        // FindObjectsOfTypeAll also finds inactive objects, so the banner component has been
        // destroyed at start, not just hidden.
        Assert.Empty(Resources.FindObjectsOfTypeAll<AdsBannerDestroy>());
    }

    [Fact]
    public void VLabHelpers()
    {
        var menu = S.ui.menuCanvasGroup.transform;
        var chooser = S.ui.chooseCanvasGroup.transform;
        // findChildObj searches all descendants, returns the root itself when its name matches and
        // returns null outside the subtree.
        Assert.Same(S.ui.lockBtnList[0].transform.GetChild(0).gameObject, VLab.findChildObj(chooser, "lock"));
        Assert.Same(menu.gameObject, VLab.findChildObj(menu, "menu"));
        Assert.Null(VLab.findChildObj(menu, "weapon0"));

        // "|" is the default separator, spaces around items are dropped, and a trailing separator
        // adds no empty item. An empty string returns nothing and logs a message.
        Assert.Equal(new[] { "a", "b", "c" }, VLab.parseString("a| b|c"));
        Assert.Equal(new[] { "a", "b" }, VLab.parseString("a,b,", ","));
        Assert.Empty(VLab.parseString(""));
        Assert.Contains("Источник, пустая строка", Out);

        var list = Enumerable.Range(0, 20).ToList();
        // mixList shuffles in place. Sorting afterwards checks that it kept all 20 numbers.
        VLab.mixList(list);
        Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(x => x));

        // 125.37 s formats as whole seconds for mode 0, minutes:seconds for mode 1,
        // minutes:seconds:hundredths for mode 2 and two decimals for mode 3.
        Assert.Equal(new[] { "125", "02:05", "02:05:37", "125.37" }, new[] { 0, 1, 2, 3 }.Select(k => VLab.timeString(125.37f, k)));

        // With true, position and scale are local to the parent; with false the position is in
        // world space. The two-argument overload places the copy at the local origin.
        var local = VLab.spawnObj(S.ui.playText.gameObject, menu, new Vector3(1, 2, 3), new Vector3(2, 2, 2), true);
        Assert.Equal((new Vector3(1, 2, 3), new Vector3(2, 2, 2), menu), (local.transform.localPosition, local.transform.localScale, local.transform.parent));
        var world = VLab.spawnObj(S.ui.playText.gameObject, S.gun, new Vector3(5, 0, 0), Vector3.one, false);
        Assert.Equal(new Vector3(5, 0, 0), world.transform.position);
        Assert.Equal(Vector3.zero, VLab.spawnObj(local, S.gun).transform.localPosition);

        // Every child except the given one is destroyed. Destruction completes only after a frame,
        // hence the wait.
        VLab.destroyAllChild(menu, local);
        Do("wait 0.05");
        Assert.Equal(local.transform, menu.GetChild(0));
        Assert.Equal(1, menu.childCount);

        // An empty list yields the default value, and a one-item array yields that item.
        Assert.Equal(0, VLab.randomElement(new List<int>()));
        Assert.Equal(7, VLab.randomElement(new[] { 7 }));
    }
}
