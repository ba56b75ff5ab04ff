/*
 * Shows one shared confirmation popup whose text depends on a type number, and pauses the game
 * while it is open. Init finds the first VAdsPopup loaded, even an inactive one, and fills it in.
 * Closing the popup by any route disables the object, which restores the saved time scale. A yes
 * answer goes out through the static eventOk subject, which also hides the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Linq;

public class VAdsPopup : MonoBehaviour {
  public static Subject<bool> eventOk = new Subject<bool>();
  public static CompositeDisposable disPopup = new CompositeDisposable();

  public Text messageText;
  [HideInInspector]
  public int typePopup;
  float timeScale = 0;

  //контекст-окно с подтверждением количества наград
  //эта функция поиск всех ресурсов имеюзих ads и потом применят init к найденому
  public static void Init(int num = 3, int reward = 0, int cost = 0, int coin = 0) {
    var ads = Resources.FindObjectsOfTypeAll<VAdsPopup>().FirstOrDefault();
    if (ads != null) {
      ads.init(num, reward, cost, coin);
    } else {
      print("не могу найти popup с рекламой");
    }
  }

  public void init(int num, int reward, int cost, int coin) {
    //останавливаем игру
    timeScale = Time.timeScale;
    // The previous scale is kept for OnDisable to restore.
    Time.timeScale = 0;

    // disPopup is static, so clearing it removes subscriptions from earlier openings before the
    // new one is added.
    disPopup.Clear();

    //рендерим объект
    gameObject.SetActive(true);

    typePopup = num;

    // Any OnNext on eventOk, such as from buySuccess, hides the popup.
    eventOk.Subscribe(_ => gameObject.SetActive(false)).AddTo(disPopup);

    bool isRus = Application.systemLanguage == SystemLanguage.Russian;

    if (num == 0) {
      messageText.text = !isRus ?
        "View ads and get <b>" + reward + "</b> coins?" :
        "Посмотреть рекламу и получить <b>" + reward + "</b> монет?";
    } 

    if (num == 1) {
      // Shows the shortfall, e.g. cost 100 with 30 coins gives 70.
      messageText.text = !isRus ?
        "Not enough <b>" + (cost-coin)+ "</b> coins.\nView ads and get <b>" + reward + "</b> coins?" :
        "Не хватает <b>" + (cost - coin) + "</b> монет.\nПосмотреть рекламу и получить <b>" + reward + "</b> монет?";
    } 

    if (num == 2) {
      messageText.text = !isRus ?
        "Buy the selected item for <b>" + cost + "</b> coins?" :
        "Купить выбранный элемент за <b>" + cost + "</b> монет?";
    } 

    if (num == 3) {
      messageText.text = 
        !isRus ?
        "Open new element for viewing ads?" :
        "Открыть новый элемент за просмотр рекламы?";
    }

    // Type 4 picks one of three messages, checking getOrder before getReward. Types outside 0–4
    // keep the old text.
    if (num == 4) {
      if(Constant.GetInstance.getOrder()){
        messageText.text = "是否花费1元解锁慢动作?";
      }else{
        if(Constant.GetInstance.getReward()){
          messageText.text = "是否观看视频解锁慢动作?";
        }else{
          messageText.text = "是否免费解锁慢动作?";
        }
      }
    }

    Constant.GetInstance.changeState(0);
  }

  private void OnDisable() {
    //возобновляем игру
    Time.timeScale = timeScale;

    gameObject.SetActive(false);
  }

  public void btnNo() {
    // Closes without emitting eventOk, so subscribers get no answer.
    Game.instance.ui.clickSnd.Play();
    gameObject.SetActive(false);
  }

  public void btnYes() {
    Debug.Log ("btnYes");
    Game.instance.ui.clickSnd.Play();

    buySuccess();
  }

  public void buySuccess() {
    eventOk.OnNext(true);
  }
  /// <summary>
  /// Builds a full-screen overlay with a 90% black backdrop and green centred text, and destroys it
  /// after one second.
  /// </summary>
  private void show_ads_test(){
    #region ADS_SHOW

    //создаем текущий wiev объекта  - canvas
    GameObject cnvs = new GameObject();
    cnvs.AddComponent<Canvas>();
    cnvs.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;

    //создаем подложку черную
    GameObject underlayer = new GameObject();
    underlayer.transform.SetParent(cnvs.transform);  //ставим её на Canvas
    underlayer.AddComponent<Image>();                       //добавляем картинку типо фона
    //растягиваем по рамкам
    underlayer.GetComponent<RectTransform>().anchorMin = Vector2.zero;
    underlayer.GetComponent<RectTransform>().anchorMax = Vector2.one;
    underlayer.transform.localPosition = Vector3.zero;
    underlayer.GetComponent<Image>().color = new Color(0, 0, 0, .9f);  //цвет самой подложки

    //ставим в центр Canvas Text
    GameObject timerAds = new GameObject();
    timerAds.transform.SetParent(cnvs.transform);  //ставим её на Canvas
    timerAds.AddComponent<Text>();                          //добавляем Text

    timerAds.transform.localScale = Vector3.one;
    timerAds.transform.localPosition = Vector3.zero;
    //растягиваем по рамкам
    timerAds.GetComponent<RectTransform>().anchorMin = Vector2.zero;
    timerAds.GetComponent<RectTransform>().anchorMax = Vector2.one;

    //добавляем шрифт
    timerAds.GetComponent<Text>().font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;

    //задаем текст
    timerAds.GetComponent<Text>().text = "ADS SHOW";
    timerAds.GetComponent<Text>().fontSize = 50;
    timerAds.GetComponent<Text>().color = Color.green;
    timerAds.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;

    //ставим удаление через 1 секунду
    Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(_ => {
      Destroy(cnvs);
    });
    #endregion
  }

  /// <summary>
  /// Escape closes the popup like btnNo and, through OnDisable, resumes time.
  /// </summary>
  private void Update() {
    if (Input.GetKeyDown(KeyCode.Escape)) {
      gameObject.SetActive(false);
    }
  }
}
