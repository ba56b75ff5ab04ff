using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System.Collections.Generic;

public class VButtonSwitch : MonoBehaviour {
  public enum ButtonType {
    sound, camera, vibro, light,
  }
  public ButtonType type;       //кнопка для чего используется

  public List<Sprite> spriteList;  //спрайты состояний кнопки

  Button btn;

  private void OnEnable() {   //OnEnable подключение слушателя кнопки - задается переменной VPreferences
    if (btn == null) {
      btn = GetComponent<Button>();       //беру кнопку
    }

    //выбираем нужный биг бул
    if (type == ButtonType.sound) {
      rxBtn(VPreferences.soundEnabled);
    } else if (type == ButtonType.camera) {
      rxBtn(VPreferences.cameraEnabled);
    } else if (type == ButtonType.vibro) {
      rxBtn(VPreferences.vibrationEnabled);
    } else if (type == ButtonType.light) {
      rxBtn(VPreferences.lightEnabled);
    }
  }

  private void rxBtn(BoolReactiveProperty typeEnable) {
    //повесили слушателя на кнопку - при нажатии значение typeEnable переключается
    btn.OnClickAsObservable().TakeUntilDisable(gameObject).Subscribe(
      _ => {
        VSound.Click();
        typeEnable.Value = !typeEnable.Value;     //VPreferences.soundEnabled(для cound) - можно пользоваться в любом скрипте
      }
    );

    //меняем вид кнопки при изменении значения
    typeEnable
      .TakeUntilDisable(gameObject)
      .Subscribe(
        b => {
          //смотрим сколько весит spriteList - значит спрайт просто меняется - делаем типо зачернения кнопки при out
          if (spriteList.Count > 1) {
            btn.image.sprite = spriteList[b ? 1 : 0];
          } else {  //задаем просто цвет
            btn.image.color = new Color(b ? 1 : .5f, b ? 1 : .5f, b ? 1 : .5f);
          }
        }
      );
  }
}
