// Stand-in for the Android toast and alert plug-in (not the real plug-in): prints the toasts and
// alerts; the alert's buttons report through IAlertViewListener, which raises the matching event.
using System;
using UnityEngine;

public enum ToastLength { SHORT, LONG }

public class UnityAndroidExtras : IAlertViewListener
{
    public static readonly UnityAndroidExtras instance = new UnityAndroidExtras();

    public static event Action onAlertViewButtonClicked;
    public static event Action onAlertViewNegativeButtonClicked;

    public void Init() => Debug.Log("UnityAndroidExtras.Init");

    public void makeToast(string text, ToastLength length) => Debug.Log("Toast " + length + ": " + text);

    public void alert(string text, string okText, string cancelText = null) =>
        Debug.Log("Alert: " + text + " [" + okText + (cancelText == null ? "" : "] [" + cancelText) + "]");

    public void onAlertButtonClicked(string s) => onAlertViewButtonClicked?.Invoke();
    public void onAlertNegativeButtonClicked(string s) => onAlertViewNegativeButtonClicked?.Invoke();
}
