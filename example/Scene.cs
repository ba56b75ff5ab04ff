// The engine's part of the start: builds in code the objects that the game's scene holds, with
// blank placeholder sprites and placeholder values, and wires each button to the handler that
// the scene calls. Nothing of the game's own logic is here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>Pointer down and up on an object, as the scene's EventTrigger passes them on.</summary>
public class PointerRelay : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Both are called without a null check, so each must be set before a press or release reaches
    /// this object; Scene sets them on the fire screen button.
    /// </summary>
    public Action down, up;

    public void OnPointerDown(PointerEventData eventData) => down();
    public void OnPointerUp(PointerEventData eventData) => up();
}

public class Scene
{
    /// <summary>
    /// Weapons counts the weapon buttons, the openItemList entries and the Weapon objects; Camos
    /// counts the camouflage items and each weapon's camo sprites and lock flags.
    /// </summary>
    public const int Weapons = 30, Camos = 15;

    public Game game;
    public UI ui;
    public BuildMode build;
    public FireMode fire;
    public ZoomCam zoom;
    public VAdsPopup ads;
    public Camera cam;
    public Transform gun;
    /// <summary>
    /// Inactive root for the templates, the part item and the bullet, so they stay hidden under it.
    /// </summary>
    Transform prefabs;

    public static Scene Build()
    {
        var scene = new Scene();
        Engine.Load(scene.Create);
        return scene;
    }

    /// <summary>
    /// A placeholder sprite that carries only a name, which Host.Show prints in brackets.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };

    static Transform Node(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        // With a null parent the object becomes a root; an object made inactive hides everything
        // under it, whatever the children's own state.
        go.SetActive(active);
        return go.transform;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component => Node(name, parent, active).gameObject.AddComponent<T>();

    static Image Img(string name, Transform parent)
    {
        var image = Add<Image>(name, parent);
        image.sprite = Art(name);
        return image;
    }

    static Text Txt(string name, Transform parent, string text)
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        var button = Img(name, parent).gameObject.AddComponent<Button>();
        // With a null onClick the button gets no listener: the fire screen is driven through
        // PointerRelay, the popup OK buttons by whoever opens them, and the zoom buttons get none
        // here.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static AudioSource Snd(string name, Transform parent) => Add<AudioSource>(name, parent);

    static CanvasGroup Page(string name, Transform parent, bool active) => Add<CanvasGroup>(name, parent, active);

    /// <summary>A row's arrow as the scene shows it at the row's start: left off, right on.</summary>
    static Button Arrow(string name, Transform parent, UnityAction onClick, int sprite)
    {
        var button = Btn(name, parent, onClick);
        // The sprite index reads Arrows() as 0 left_off, 1 left_on, 2 right_off, 3 right_on, and
        // only index 0 leaves the button off; the left arrows pass 0 and the right arrows 3.
        // Arrows() makes new sprites on each call, so this sprite is a different object from any
        // leftRightSpriteList entry of the same name.
        button.image.sprite = Arrows()[sprite];
        button.interactable = sprite != 0;
        return button;
    }

    static List<Sprite> Arrows() => new[] { "left_off", "left_on", "right_off", "right_on" }.Select(Art).ToList();

    /// <summary>
    /// The word after the first underscore picks the price: mod_scope_03 gives scope, so 300;
    /// mod_stock gives stock, which falls to 0.
    /// </summary>
    static int Price(DataBase.partWeapon part) => part.ToString().Split('_')[1] switch
    {
        "scope" => 300, "suppressor" => 200, "laser" => 150, "grip" => 100, "launcher" => 400, _ => 0,
    };

    /// <summary>
    /// Builds the layout Item expects: Image and Button on one object, the selected and lock images
    /// as children, the price Text as the lock image's child 0, and an empty text child.
    /// </summary>
    static Item MakeItem(string name, Transform parent, string price)
    {
        var item = Img(name, parent).gameObject.AddComponent<Item>();
        item.itemBtn = item.gameObject.AddComponent<Button>();
        item.selectedImage = Img("selected", item.transform);
        item.lockImage = Img("lock", item.transform);
        Txt("price", item.lockImage.transform, price);
        item.text = Txt("text", item.transform, "");
        return item;
    }

    void Create()
    {
        Screen.dpi = 420;
        cam = Add<Camera>("camera", null);
        prefabs = Node("prefabs", null, false);

        game = Add<Game>("Game", null);
        game.db = game.gameObject.AddComponent<DataBase>();
        // One sprite and one price for each enum member, so DataBase.Awake's ToDictionary meets no
        // duplicate part.
        foreach (DataBase.partWeapon part in Enum.GetValues(typeof(DataBase.partWeapon)))
        {
            game.db.partSpriteList.Add(new DataBase.PartSprite { part = part, sprite = Art(part.ToString()) });
            game.db.castList.Add(new DataBase.PartCast { part = part, cast = Price(part) });
        }

        var canvas = Add<Canvas>("canvas", null).transform;
        ui = game.ui = Add<UI>("UI", null);
        ui.gameObject.AddComponent<Share>();
        ui.urlMoreGames = "https://example.com/more-games";
        ui.urlPolicy = "https://example.com/privacy-policy";
        ui.clickSnd = Snd("click", ui.transform);
        ui.clickPartSnd = Snd("clickPart", ui.transform);
        ui.clickCamoSnd = Snd("clickCamo", ui.transform);
        ui.clickWeaponSnd = Snd("clickWeapon", ui.transform);
        ui.clickBackSnd = Snd("clickBack", ui.transform);
        ui.clickLaserSnd = Snd("clickLaser", ui.transform);
        // Kept in no field; it exists only as a child of UI named menu_slowmo_01.
        Snd("menu_slowmo_01", ui.transform);

        // Only the menu page starts active; the chooser and game pages start hidden.
        var menu = (ui.menuCanvasGroup = Page("menu", canvas, true)).transform;
        ui.playText = Txt("playText", Btn("play", menu, ui.btnPlay).transform, "PLAY");
        ui.moreGamesText = Txt("moreGamesText", Btn("moreGames", menu, ui.btnMoreGames).transform, "MORE GAMES");
        ui.policyText = Txt("policyText", Btn("policy", menu, ui.btnPolicy).transform, "Privacy Policy");
        Btn("exit", menu, ui.exit);
        Btn("clickYS", menu, ui.clickYS);
        Btn("more", menu, ui.more);
        // One switch for each ButtonType; the sound switch gets two sprites, off at 0 and on at 1,
        // and the others get one sprite named after the type.
        foreach (VButtonSwitch.ButtonType type in Enum.GetValues(typeof(VButtonSwitch.ButtonType)))
        {
            var sw = Btn(type + "Switch", menu, null).gameObject.AddComponent<VButtonSwitch>();
            sw.type = type;
            sw.spriteList = type == VButtonSwitch.ButtonType.sound ? new List<Sprite> { Art("sound_off"), Art("sound_on") } : new List<Sprite> { Art(type.ToString()) };
        }
        var android = Add<AndroidExtras>("AndroidExtras", null);
        Btn("toast", menu, () => android.showToast("Welcome back!"));
        Btn("alert", menu, () => android.showAlertDialog("Rate the game?", "OK", "Cancel"));

        var chooser = (ui.chooseCanvasGroup = Page("chooser", canvas, false)).transform;
        // Made with a RectTransform from the start so the cast holds; Node would give a plain
        // Transform.
        ui.mainPageRect = (RectTransform)new GameObject("pages", typeof(RectTransform)).transform;
        ui.mainPageRect.SetParent(chooser);
        for (int i = 0; i < Weapons; i++)
        {
            // n copies i for the closure; capturing i itself would make every button pass 30, the
            // value i holds after the loop.
            int n = i;
            var weaponBtn = Btn("weapon" + i, ui.mainPageRect, () => ui.btnChoose(n));
            Img("lock", weaponBtn.transform);
            ui.lockBtnList.Add(weaponBtn);
            // Every third weapon starts locked, indexes 2, 5, 8 … 29, ten of the thirty;
            // Game.Start opens those whose PlayerPrefs item flag is 1.
            game.openItemList.Add(i % 3 != 2);
        }
        ui.leftRightSpriteList = Arrows();
        ui.leftBtn = Arrow("left", chooser, ui.btnLeft, 0);
        ui.rightBtn = Arrow("right", chooser, ui.btnRight, 3);
        Btn("chooserBack", chooser, ui.btnBack2);

        var gameScreen = (ui.gameCanvasGroup = Page("game", canvas, false)).transform;
        Btn("gameBack", gameScreen, ui.btnBack);
        Btn("mode", gameScreen, ui.btnChangeMode);
        Btn("share", gameScreen, ui.btnShare);
        gun = Node("gun", null);
        CreateBuildMode(gameScreen);
        CreateFireMode(gameScreen);
        // Weapons are added in index order, so weaponList[i] is weapon i, the one chooser button i
        // passes to btnChoose.
        for (int i = 0; i < Weapons; i++) game.weaponList.Add(CreateWeapon(i));

        game.rxPopup = Popup("popup", canvas);
        game.rxPopupMoney = Popup("moneyPopup", canvas);
        ads = Add<VAdsPopup>("adsPopup", canvas, false);
        ads.messageText = Txt("adsText", ads.transform, "");
        Btn("yes", ads.transform, ads.btnYes);
        Btn("no", ads.transform, ads.btnNo);

        Add<EventSystem>("EventSystem", null).gameObject.AddComponent<DragCorrector>();
        Add<AdsBannerDestroy>("adBanner", canvas);
    }

    static RxPopup Popup(string name, Transform parent)
    {
        // The OK button gets no listener here; the close button only hides the popup.
        var popup = Add<RxPopup>(name, parent, false);
        popup.message2Text = Txt(name + "Text", popup.transform, "");
        popup.okBtn2 = Btn(name + "Ok", popup.transform, null);
        Btn(name + "Close", popup.transform, popup.OnClosePopupButton);
        return popup;
    }

    static VButton VBtn(string name, Transform parent, int states, bool auto)
    {
        var button = Img(name, parent).gameObject.AddComponent<VButton>();
        button.nameObject = name;
        button.isAutoChangeState = auto;
        // One sprite for each state, named name0, name1 and so on, plus an empty sound name for
        // each state, so both lists get the same number of entries.
        for (int i = 0; i < states; i++)
        {
            button.sprites.Add(Art(name + i));
            button.soundNames.Add("");
        }
        return button;
    }

    void CreateBuildMode(Transform gameScreen)
    {
        build = game.buildMode = Add<BuildMode>("buildMode", gameScreen, false);
        build.game = game;
        build.gunTrans = gun;
        build.leftRightSpriteList = Arrows();
        // The coin counter sits on a button that opens ShowPopup(1).
        build.coinText = Txt("coinText", Btn("coin", gameScreen, () => build.ShowPopup(1)).transform, "0");
        build.startSetPartList.Add(new Weapon.SetPart { namePart = DataBase.partWeapon.mod_stock });

        build.downBtnPadObj = Node("downPad", build.transform).gameObject;
        Btn("parts", build.downBtnPadObj.transform, build.partShowBtn);
        Btn("camos", build.downBtnPadObj.transform, build.camoShowBtn);
        build.leftBtnPadObj = Node("leftPad", build.transform).gameObject;
        // Flip has two states and changes them itself; slow has three, does not change them
        // itself, and carries a lock image.
        VBtn("flip", build.leftBtnPadObj.transform, 2, true);
        Img("lock", VBtn("slow", build.leftBtnPadObj.transform, 3, false).transform);

        build.camoPadTrans = Node("camoPad", build.transform, false);
        build.contentCamoTrans = Node("camoContent", build.camoPadTrans);
        // Camo items 0 to 14; item i shows camo i, shows 500 on its price text and reports n to
        // camoBtnClick.
        for (int i = 0; i < Camos; i++)
        {
            int n = i;
            var item = MakeItem("camo" + i, build.contentCamoTrans, "500");
            item.itemBtn.image.sprite = Art("camo" + i);
            item.itemBtn.onClick.AddListener(() => build.camoBtnClick(n));
            build.camoItemList.Add(item);
        }
        build.scrollCamo = Add<Scrollbar>("camoScroll", build.camoPadTrans);
        // Across the build rows, 0 stands for the camo row and 1 for the part row, in
        // changeScroll, btnLeft and btnRight alike; the scroll value itself is dropped.
        build.scrollCamo.onValueChanged.AddListener(_ => build.changeScroll(0));
        build.leftCamoBtn = Arrow("camoLeft", build.camoPadTrans, () => build.btnLeft(0), 0);
        build.rightCamoBtn = Arrow("camoRight", build.camoPadTrans, () => build.btnRight(0), 3);
        Btn("camoBack", build.camoPadTrans, build.backCamoBtn);

        build.partPadTrans = Node("partPad", build.transform, false);
        // Both fields name the same Transform.
        build.partContentPadTrans = build.contentPartTrans = Node("partContent", build.partPadTrans);
        build.scrollPart = Add<Scrollbar>("partScroll", build.partPadTrans);
        build.scrollPart.onValueChanged.AddListener(_ => build.changeScroll(1));
        build.leftPartBtn = Arrow("partLeft", build.partPadTrans, () => build.btnLeft(1), 0);
        build.rightPartBtn = Arrow("partRight", build.partPadTrans, () => build.btnRight(1), 3);
        Btn("partBack", build.partPadTrans, build.backPartBtn);

        // The part item template is made with a lock, then has its lock image disabled and its
        // price text made inactive.
        var prefab = MakeItem("item", prefabs, "0");
        prefab.lockImage.enabled = false;
        prefab.lockImage.transform.GetChild(0).gameObject.SetActive(false);
        build.itemPrefab = prefab.gameObject;
    }

    void CreateFireMode(Transform gameScreen)
    {
        fire = game.fireMode = Add<FireMode>("fireMode", gameScreen, false);
        fire.game = game;
        fire.ammoCurrent.Value = 1;     // the value the scene holds until a weapon is loaded
        var t = fire.transform;
        // No onClick; press and release reach FireMode through the PointerRelay below, which
        // Host's pinch also uses for its release.
        fire.screenBtn = Btn("screen", t, null);
        var relay = fire.screenBtn.gameObject.AddComponent<PointerRelay>();
        relay.down = fire.btnDownShot;
        relay.up = fire.btnUpShot;
        fire.reloadBtn = Btn("reload", t, fire.btnReload);
        fire.lightBtn = Btn("light", t, fire.btnLight);
        fire.laserBtn = Btn("laser", t, fire.btnLaser);
        fire.launcherBtn = Btn("launcher", t, fire.btnLauncher);
        fire.ammoText = Txt("ammo", t, "");
        fire.ammoAllText = Txt("ammoAll", t, "");
        fire.lightSprite = new List<Sprite> { Art("light_off"), Art("light_on") };
        fire.laserSprite = new List<Sprite> { Art("laser_off"), Art("laser_on") };
        // Four suppressors with two sounds each give eight entries, in the order suppressor1_1,
        // suppressor1_2 … suppressor4_2.
        for (int i = 1; i < 5; i++)
        {
            fire.suppressorSoundList.Add(Snd("suppressor" + i + "_1", t));
            fire.suppressorSoundList.Add(Snd("suppressor" + i + "_2", t));
        }
        fire.launcherSound = Snd("launcherShot", t);
        fire.launcherReloadSound = Snd("launcherReload", t);

        // The bullet template lies under the inactive prefabs root, with three inactive children.
        var bullet = Add<Rigidbody>("bullet", prefabs);
        foreach (var casing in new[] { "h", "r", "s" }) Node(casing, bullet.transform, false);
        fire.bulletPrefab = bullet.gameObject;

        zoom = Add<ZoomCam>("zoom", t);
        zoom.cam = cam;
        zoom.game = game;
        zoom.zoomSlider = Add<Slider>("zoomSlider", zoom.transform);
        zoom.zoomUpBtn = Btn("zoomUp", zoom.transform, null);
        zoom.zoomDownBtn = Btn("zoomDown", zoom.transform, null);
        // Two zeroed entries each, set before any touch.
        zoom.currentPosV2 = new List<Vector2> { Vector2.zero, Vector2.zero };
        zoom.oldPosV2 = new List<Vector2> { Vector2.zero, Vector2.zero };
    }

    static Transform Part(string name, Transform weapon, params string[] children)
    {
        // A part and all its children start inactive.
        var part = Node(name, weapon, false);
        foreach (var child in children) Node(child, part, false);
        return part;
    }

    Weapon CreateWeapon(int i)
    {
        // The weapon's kind goes by index: revolvers are 6 and 7, pump guns 22 to 25, automatics
        // 12 to 19 and 26 to 29; the rest are none of these.
        bool revolver = i == 6 || i == 7, pump = i >= 22 && i <= 25, auto = i >= 12 && i <= 19 || i >= 26;
        // Each weapon sits under its own inactive recoil node below gun, so it stays hidden until
        // that node is turned on.
        var recoil = Node("recoil" + i, gun, false);
        var w = Add<Weapon>("weapon" + i, recoil);
        // Magazine size: automatic 30, revolver or pump 6, weapon 20 gets 5, weapon 21 gets 1, the
        // rest 12; so weapon 3 gets 12 and weapon 26 gets 30.
        w.ammo = auto ? 30 : revolver || pump ? 6 : i == 20 ? 5 : i == 21 ? 1 : 12;
        // Seconds between shots: 0.6 for pumps, 1 for weapons 20 and 21, 0.1 for the rest.
        w.timeShot = pump ? 0.6f : i == 20 || i == 21 ? 1f : 0.1f;
        // The recoil, magazine, slider and trigger end poses are the same for every weapon.
        w.endRecoilPosition = new Vector3(-0.2f, 0.1f, 0);
        w.endRecoilAngle = new Vector3(0, 0, 10);
        w.magTrans = Node("mag", w.transform);
        w.endMagPosition = new Vector3(0, -1, 0);
        w.sliderTrans = Node("slider", w.transform);
        w.endSliderPosition = new Vector3(-0.3f, 0, 0);
        w.triggerTrans = Node("trigger", w.transform);
        w.endTriggerPosition = new Vector3(-0.05f, 0, 0);
        w.endTriggerAngle = new Vector3(0, 0, 20);
        w.bulletPlaceTrans = Node("bulletPlace", w.transform);
        w.particle = Add<ParticleSystem>("muzzle", w.transform);
        Node("explDefault", w.transform).localPosition = new Vector3(2, 0, 0);
        // Only pump guns get a pump and its sound; other weapons leave those fields unset.
        if (pump)
        {
            w.pumpTrans = Node("pump", w.transform);
            w.endPumpPosition = new Vector3(-0.4f, 0, 0);
            w.pumpSnd = Snd("pumpSnd", w.transform);
        }
        // Only revolvers get a barrel; other weapons leave barRect unset.
        if (revolver)
        {
            w.barRect = (RectTransform)new GameObject("barrel", typeof(RectTransform)).transform;
            w.barRect.SetParent(w.transform);
            w.barOffset = 0.5f;
        }
        w.shotSndList = new List<AudioSource> { Snd("shot1", w.transform), Snd("shot2", w.transform) };
        w.insertSndList = new List<AudioSource> { Snd("insert", w.transform) };
        w.maginSnd = Snd("magin", w.transform);
        w.magoutSnd = Snd("magout", w.transform);
        w.sliderSnd = Snd("sliderSnd", w.transform);
        w.reloadSnd = Snd("reloadSnd", w.transform);

        var camo = w.gameObject.AddComponent<CamoItem>();
        var body = w.gameObject.AddComponent<SpriteRenderer>();
        for (int c = 0; c < Camos; c++)
        {
            camo.camo.Add(Art("weapon" + i + "_camo" + c));
            // Camos 0 to 4 start open and 5 to 14 start locked.
            w.lockCamoList.Add(c >= 5);
        }
        // The body starts with camo 0.
        body.sprite = camo.camo[0];

        // k cycles from 1 to 4 with the index: weapon 6 gets mod_scope_03 and mod_suppressor_03.
        int k = 1 + i % 4;
        Part("mod_scope_0" + k, w.transform);
        Node("explosionPoint", Part("mod_suppressor_0" + k, w.transform)).localPosition = new Vector3(3, 0, 0);
        // Even weapons get laser 01 with a red beam and odd ones laser 02 with a green beam; each
        // also gets laser 03 or 04 with a light beam.
        Part("mod_laser_0" + (1 + i % 2), w.transform, i % 2 == 0 ? "mod_beam_red" : "mod_beam_green");
        Part("mod_laser_0" + (3 + i % 2), w.transform, "mod_beam_light");
        Part("mod_grip_01", w.transform);
        Part("mod_grip_04", w.transform, "mod_beam_red", "mod_beam_light");
        // Only automatics carry the launcher.
        if (auto) Add<ParticleSystem>("launcherFire", Part("mod_launcher_01", w.transform));
        // Only direct children named mod_ count, so the beams and the explosion point one level
        // down are left out; each such name must match a partWeapon member, or Enum.Parse throws.
        // Weapon 0 lists scope_01, suppressor_01, laser_01, laser_03, grip_01 and grip_04.
        foreach (var part in w.GetComponentsInChildren<Transform>(true).Where(x => x.parent == w.transform && x.name.StartsWith("mod_")))
        {
            var name = (DataBase.partWeapon)Enum.Parse(typeof(DataBase.partWeapon), part.name);
            // Grips and suppressors start open; scopes, lasers and the launcher start locked.
            w.partList.Add(new Weapon.SetPart { namePart = name, isLock = !part.name.Contains("grip") && !part.name.Contains("suppressor") });
        }
        return w;
    }
}
