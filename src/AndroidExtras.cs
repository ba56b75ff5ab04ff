/*
 * Shows Android toasts and alert dialogs through the UnityAndroidExtras singleton and logs which
 * alert button was pressed, using its static click events.
 */
using UnityEngine;

public class AndroidExtras : MonoBehaviour {

    void OnEnable() {
        // Subscribing here and unsubscribing in OnDisable stops the static events from keeping a
        // reference to this component after it is disabled or destroyed.
        UnityAndroidExtras.onAlertViewButtonClicked += onAlertButtonClicked;
        UnityAndroidExtras.onAlertViewNegativeButtonClicked += onAlertNegativeButtonClicked;
    }

    void OnDisable() {
        UnityAndroidExtras.onAlertViewButtonClicked -= onAlertButtonClicked;
        UnityAndroidExtras.onAlertViewNegativeButtonClicked -= onAlertNegativeButtonClicked;
    }

    void Start() {
        // it is important to always call init
        UnityAndroidExtras.instance.Init();
    }

    void Update() {
    }


    /// <summary>
    /// simple UnityAndroidExtras code snippets
    /// </summary>
    public void showToast( string text ) {
        UnityAndroidExtras.instance.makeToast( text, ToastLength.SHORT );
    }


    public void showAlertDialog(string alertText, string okText) {
        UnityAndroidExtras.instance.alert(alertText, okText);
    }

    /// <summary>
    /// Passing a cancel label gives the dialog a second button, whose click raises the
    /// negative-button event logged below.
    /// </summary>
    public void showAlertDialog(string alertText, string okText, string cancelText) {
        UnityAndroidExtras.instance.alert(alertText, okText, cancelText);
    }


    public void onAlertButtonClicked() {
        Debug.Log( "positive clicked" );
    }


    public void onAlertNegativeButtonClicked() {
        Debug.Log( "negative clicked" );
    }
}
