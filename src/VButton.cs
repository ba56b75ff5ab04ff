using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System.Linq;    //для FFirstOrDefault

public class VButton : MonoBehaviour {
  public static List<VButton> listObject = new List<VButton>();   //лист всех кнопок с данным классов
  public static Subject<VButton> onClick = new Subject<VButton>();

  [Header("Настройки")]
  public string nameObject;
  public bool isAutoChangeState;              //можно ли изменять спрайт нажимая на кнопку

  public IntReactiveProperty state;   //состояние кнопки - показывает текущее состояние кнопки - по нему начинает отображать attached sprites
  public List<string> soundNames;    //лист для (проигрывания звука)MP3-кнопок - название mp3 для запуска

  [Header("Ресурсы")]
  public List<Sprite> sprites;      //лист с состояниями кнопки
  [HideInInspector]
  public Image image;               //IMG кнопки

  Color startColor;                 //изначальный цвет кнопки

  private void OnEnable() {
    //1) присваиваем слушателя state на изменение - state отвечает за спрайты
    //2) проигрывание звука

    //берем startColor
    if (image == null) {
      image = GetComponent<Image>();
      startColor = image.color;
    }

    //подписка уничтожается при отключении объекта
    state.TakeUntilDisable(gameObject).Subscribe(
      x => {
        if (sprites.Count > x) {
          image.sprite = sprites[x];
        } else {
          float divisor = 1f / (1f + x);          //1/тек.состояние
          image.color = new Color(startColor.r / divisor, startColor.g / divisor, startColor.b / divisor);  //делим полученные rgb
        }
      }
    );

    //так же уничтожается подписка
    image.OnPointerClickAsObservable().TakeUntilDisable(gameObject).Subscribe(
      _ => {
        if (soundNames.Count > state.Value && soundNames[state.Value] != "-") {
          VSound.Play(
            soundNames.Count > state.Value && soundNames[state.Value] != string.Empty ? 
            soundNames[state.Value] :   //если в соунднэмс есть звук состояния - его и ставим
            VSound.TAP_CLIP_NAME,        //для всех остальных состояний ставим дефолтный звук
            false,
            true,
            true
          );
        }

        if (!isAutoChangeState) {
          onClick.OnNext(this);
        } else {
          NextState();
        }
      }
    );
  }

  public void NextState() {
    if ((state.Value + 1 >= sprites.Count) && (state.Value != 0)) {
      state.Value = 0;
    } else {
      state.Value++;
    }
  }

  //проходимся по всем экземплярам объекта - возвращает кнопку с нужным именем
  public static VButton GetButton(string nameObject) {
    var btn = listObject.FirstOrDefault(x => x.nameObject == nameObject);   //первая кнопка с таким именем из листа

    //если в листе не нашли, ищем среди всех объектов и добавляем в лист
    if (btn == null) {
      var btns = Resources.FindObjectsOfTypeAll<VButton>();
      btn = btns.FirstOrDefault(x => x.nameObject == nameObject);
      if (btn != null) {
        listObject.Add(btn);
      } else {
        Debug.LogError("Кнопки с именем <b>" + nameObject + ">/b> не существует");
      }
    }

    return btn;
  }
}
