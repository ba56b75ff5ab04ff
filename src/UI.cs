/*
 * Switches between a menu, an item-choice screen and a game screen by cross-fading CanvasGroups,
 * and reports each switch to Constant.GetInstance.changeState. Call init only after Game.instance
 * exists, because it caches that object before building the lock icons and the sound-mute
 * subscription. Choosing an unlocked item starts the build and fire modes. Choosing a locked one
 * opens game.rxPopupMoney, whose confirm button unlocks the item. Update routes Escape through the
 * same back and popup-close handlers that the buttons use.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using UniRx;
using System;

public class UI : MonoBehaviour {
  Game game;

  [Header("Экраны")]
  public CanvasGroup menuCanvasGroup;
  public CanvasGroup chooseCanvasGroup;
  public CanvasGroup gameCanvasGroup;
  [Header("Меню")]
  public Text policyText;
  public Text playText;
  public Text moreGamesText;
  [Header("Выбор итема")]
  public List<Button> lockBtnList;
  public int chooseItem = 0;
  [Header("Прочее")]
  public string urlMoreGames;
  public string iOSUrlMoreGames;
  public string urlPolicy;
  [Header("Звуки")]
  public AudioSource clickSnd;
  public AudioSource clickPartSnd;
  public AudioSource clickCamoSnd;
  public AudioSource clickWeaponSnd;
  public AudioSource clickBackSnd;
  public AudioSource clickLaserSnd;
  [Header("Выбор групп")]
  public RectTransform mainPageRect;
  public int numGroup = 0;
  public List<Sprite> leftRightSpriteList;
  public Button leftBtn;
  public Button rightBtn;
  CompositeDisposable disposableAds;

  void Start () {
    disposableAds = new CompositeDisposable();

    Constant.GetInstance.changeState (1);
  }

  public void init() {
    game = Game.instance;

    showChoose();
    rxSubscribe();

    if(Application.systemLanguage == SystemLanguage.Russian) {
      policyText.text = "Политика Конфиденциальности";
      playText.text = "ИГРАТЬ";
      moreGamesText.text = "ДРУГИЕ ИГРЫ";
    }
  }

  private void rxSubscribe() {
    // Each soundEnabled change mutes or unmutes every AudioSource loaded at that moment, inactive
    // ones included; sources created later keep their own setting.
    this.AddTo(
      VPreferences.soundEnabled.Subscribe(
        b => {
          var audios = Resources.FindObjectsOfTypeAll<AudioSource>();
          //утыкаем звук всем что имеет компонент AudioSource, своего рода - выключаем весь гребаный звук
          foreach (AudioSource a in audios) {
            a.mute = !b;
          }
        }
      )
    );
  }

  public void btnPlay() {
    clickSnd.Play();

    changeScreen(chooseCanvasGroup, menuCanvasGroup, 1);

    Constant.GetInstance.changeState(2); 
  }

  public void btnMoreGames() {
    Application.OpenURL(urlMoreGames);
  }

  public void btnPolicy() {
    Application.OpenURL(urlPolicy);
  }

  public void btnChoose(int num) {
    clickWeaponSnd.Play();

    chooseItem = num;
    if (game.openItemList[num]) {
      changeScreen(gameCanvasGroup, chooseCanvasGroup, 1);
      applyChoose();

      Constant.GetInstance.changeState(3); 
    }else {
      Debug.Log("解锁武器"+Game.instance.ui.chooseItem);
      // Drops the confirm handler left by an earlier locked tap, so repeated taps don't stack
      // handlers that would all run on one click.
      disposableAds.Clear();

      // купить не отображается, а отображается попап вопроса о покупки
      game.rxPopupMoney.okBtn2.OnClickAsObservable().Subscribe(_ => {
        //закрываем окно с покупкой
        game.rxPopupMoney.gameObject.SetActive(false);

        //открываем итем
        PlayerPrefs.SetInt("item"+Game.instance.ui.chooseItem, 1);
        // The unlock is saved under "item" plus the index (item 3 gives key item3) and mirrored in
        // openItemList, so showChoose hides that lock icon.
        Game.instance.openItemList[Game.instance.ui.chooseItem] = true;
        Game.instance.ui.showChoose();

      }).AddTo(disposableAds);
      game.rxPopupMoney.message2Text.text = "是否花费1元解锁该武器?";
      game.rxPopupMoney.gameObject.SetActive(true);
    }

  }

  public void btnBack() {
    clickBackSnd.Play();

    changeScreen(menuCanvasGroup, gameCanvasGroup, 1);

    // Progress is saved only when leaving the game screen; btnBack2 saves nothing.
    game.buildMode.SaveProgress(game.buildMode.dataSave);

    Debug.Log("btnBack");
    Constant.GetInstance.changeState(1); 
  }

  public void btnBack2() {
    clickBackSnd.Play();

    changeScreen(menuCanvasGroup, chooseCanvasGroup, 1);

    Debug.Log("btnBack2");
    Constant.GetInstance.changeState(1); 
  }

  //типа либо hide, либо ,show
  public void changeScreen(CanvasGroup show, CanvasGroup hide, int mode = 0) {
    // Every switch resets the slow button, whatever the mode: state 0 if slow_open is nonzero,
    // otherwise 2.
    VButton.GetButton("slow").state.Value = (PlayerPrefs.GetInt("slow_open", 0)!=0) ? 0 : 2;  

    if(mode ==0){
      hide.alpha = 0;
      show.alpha = 1;
      hide.gameObject.SetActive(false);
      show.gameObject.SetActive(true);
    }else if(mode ==1) {//анимация спрятаться
      // The incoming screen fades in over 0.3 s. The outgoing one fades out in 0.15 s and is
      // deactivated only when its tween ends, so both are briefly active. Modes other than 0 and 1
      // switch no screen.
      show.alpha = 0;
      show.gameObject.SetActive(true);
      show.DOFade(1, 0.3f);
      hide.DOFade(0, 0.15f).OnComplete(() => hide.gameObject.SetActive(false));  
    }
  }

  //генерирует то, что можно купить или нет
  public void showChoose() {
    for (int a = 0; a < game.openItemList.Count; a++) {//a - определенный Item
      // lockBtnList needs at least as many entries as openItemList, and child 0 of each button is
      // shown while its item is locked.
      lockBtnList[a].transform.GetChild(0).gameObject.SetActive(!game.openItemList[a]);//активируем, деактивируем иконку замка на Item, если getChild(0) - замок
    }
  }

  private void applyChoose() {
    game.buildMode.gameObject.SetActive(true);
    game.fireMode.gameObject.SetActive(true);

    game.buildMode.scrollCamo.value = 0;
    game.buildMode.scrollPart.value = 0;
  }

  void showPage(int n) {
    const float swipeSize = 1280f;

    // Pages are 1280 units apart, so page 2 moves to x = -2560. Callers clamp the page to 0–5, and
    // the end button is disabled at 0 or 5.
    mainPageRect.DOLocalMoveX(-swipeSize * n, 0.3f);

    leftBtn.interactable = !(n == 0);
    leftBtn.image.sprite = (n == 0) ? leftRightSpriteList[0] : leftRightSpriteList[1];

    rightBtn.interactable = !(n == 5);
    rightBtn.image.sprite = (n == 5) ? leftRightSpriteList[2] : leftRightSpriteList[3];
  }

  public void btnLeft() {
    clickSnd.Play();
    numGroup = Mathf.Clamp(numGroup - 1, 0, 5);
    showPage(numGroup);
  }

  public void btnRight() {
    clickSnd.Play();
    numGroup = Mathf.Clamp(numGroup + 1, 0, 5);
    showPage(numGroup);
  }

  public void btnChangeMode() {
    clickSnd.Play();

    // Swaps the modes: fire takes build's current state and build takes the opposite. After
    // applyChoose both are active, so the first press turns only build off.
    game.fireMode.gameObject.SetActive(game.buildMode.gameObject.activeSelf);
    game.buildMode.gameObject.SetActive(!game.fireMode.gameObject.activeSelf);
    // Сбрасываем свет к исходному состоянию
    game.fireMode.isLight.Value = false;
  }

  public void btnShare() {
    string conentPostfix = "#jalsazo URL";
    // The milliseconds value has any '.' removed, e.g. 1234.5 becomes img_12345.
    string photoName = "img_" + (Time.time * 1000f).ToString().Replace(".", string.Empty);
    string message = LanguageController.GetString("share") + " " + LanguageController.GetString("app_name") + " " + conentPostfix;
    // The game screen is hidden while sharing runs and shown again two frames later.
    gameCanvasGroup.alpha = 0;

    var shareScript = GetComponent<Share>();
    shareScript.OnShareTextWithImage (message, photoName);

    Observable.TimerFrame(2).Subscribe(_ => { gameCanvasGroup.alpha = 1; });
  }

  void Update() {
    if (Input.GetKeyDown(KeyCode.Escape)) {
      // These are separate ifs with the menu tested first, so a back press that reopens the menu
      // doesn't also quit in that frame.
      if (menuCanvasGroup.gameObject.activeSelf) {
        Application.Quit();
      }

      if (chooseCanvasGroup.gameObject.activeSelf) {
        if (!game.rxPopup.gameObject.activeSelf) {
          btnBack2();
        } else if (game.rxPopup.gameObject.activeSelf) {
          game.rxPopup.OnClosePopupButton();
        }
      }

      if (gameCanvasGroup.gameObject.activeSelf) {
        if (game.rxPopupMoney.gameObject.activeSelf) {
          game.rxPopupMoney.OnClosePopupButton();
        } else if (game.rxPopup.gameObject.activeSelf) {
          game.rxPopup.OnClosePopupButton();
        } else {
          btnBack();
        }
      }
    }
  }

  public void exit(){
    Constant.GetInstance.exit();
  }

  public void clickYS(){
    Constant.GetInstance.clickYS();
  }

  public void more(){
    Constant.GetInstance.moreGame();
  }
}
