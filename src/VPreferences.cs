/*
 * Keeps four on/off settings as reactive properties that load from PlayerPrefs when first
 * subscribed and write every change back, with camera and light kept mutually exclusive.
 */
using UnityEngine;
using UniRx;

public class VPreferences
{
    public static BoolReactiveProperty soundEnabled = new BoolReactiveProperty(true);
    public static BoolReactiveProperty vibrationEnabled = new BoolReactiveProperty(true);
    public static BoolReactiveProperty cameraEnabled = new BoolReactiveProperty(false);
    public static BoolReactiveProperty lightEnabled = new BoolReactiveProperty(true);

    static VPreferences()
    {
        // DoOnSubscribe loads the saved value when the subscription is made, which happens here in
        // the static constructor; every default is on except camera.
        soundEnabled.DoOnSubscribe(() => soundEnabled.Value = PlayerPrefs.GetInt("SoundEnabled", 1) > 0)
                    .Select(b => b ? 1 : 0)
                    .Subscribe(i => PlayerPrefs.SetInt("SoundEnabled", i));

        vibrationEnabled.DoOnSubscribe(() => vibrationEnabled.Value = PlayerPrefs.GetInt("VibrationEnabled", 1) > 0)
                        .Select(b => b ? 1 : 0)
                        .Subscribe(i => PlayerPrefs.SetInt("VibrationEnabled", i));

        cameraEnabled.DoOnSubscribe(() => cameraEnabled.Value = PlayerPrefs.GetInt("CameraEnabled", 0) > 0)
                      .Select(b => b ? 1 : 0)
                      .Subscribe(i =>
                      {
                          PlayerPrefs.SetInt("CameraEnabled", i);
                          // Turning camera on forces light off, and the light handler does the
                          // reverse; a ReactiveProperty skips equal values, so the two handlers
                          // stop after one round.
                          lightEnabled.Value = lightEnabled.Value && !cameraEnabled.Value;
                      });

        lightEnabled.DoOnSubscribe(() => lightEnabled.Value = PlayerPrefs.GetInt("LightEnabled", 1) > 0)
                    .Select(b => b ? 1 : 0)
                    .Subscribe(i =>
                    {
                        PlayerPrefs.SetInt("LightEnabled", i);
                        cameraEnabled.Value = cameraEnabled.Value && !lightEnabled.Value;
                    });
    }
}
