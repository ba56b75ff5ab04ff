/*
 * A popup with a message and an OK button; whoever opens it subscribes to the OK button.
 */
using UnityEngine;
using UnityEngine.UI;

public class RxPopup : MonoBehaviour
{
    public Button okBtn2;
    public Text message2Text;

    public void OnClosePopupButton()
    {
        gameObject.SetActive(false);
    }
}
