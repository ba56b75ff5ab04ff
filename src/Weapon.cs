/*
 * Holds per-weapon animation endpoints, effects, sound sources and part settings set in the
 * inspector. Each moving piece has an end pose set by hand and a hidden start pose that init
 * captures from the current transforms, so init must run before anything reads the start values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Weapon : MonoBehaviour
{
    [Header("Настройки")]
    public int ammo;
    [Header("Магазин")]
    public Transform magTrans;
    [HideInInspector] public Vector3 startMagPosition;
    public Vector3 endMagPosition;
    // затвор
    [Header("Затвор")]
    public Transform sliderTrans;
    [HideInInspector] public Vector3 startSliderPosition;
    public Vector3 endSliderPosition;
    [Header("Выстрел")]
    public Vector3 endRecoilPosition;
    public Vector3 endRecoilAngle;
    [HideInInspector] public Vector3 startRecoilPosition;
    [HideInInspector] public Vector3 startRecoilAngle;
    // курок
    public Transform triggerTrans;
    [HideInInspector] public Vector3 startTriggerPosition;
    public Vector3 endTriggerPosition;
    [HideInInspector] public Vector3 startTriggerAngle;
    public Vector3 endTriggerAngle;
    // помпа
    public Transform pumpTrans;
    [HideInInspector] public Vector3 startPumpPosition;
    public Vector3 endPumpPosition;
    // патрон тригтер
    public Transform bulletPlaceTrans;
    public float timeShot = 0.1f;
    public ParticleSystem particle;
    [Header("Револьверы")]
    public RectTransform barRect;
    public float barOffset;

    [Header("Звуки")]
    public List<AudioSource> shotSndList;
    public List<AudioSource> insertSndList;
    public AudioSource maginSnd;
    public AudioSource magoutSnd;
    public AudioSource sliderSnd;
    public AudioSource reloadSnd;
    public AudioSource pumpSnd;

    /// <summary>
    /// Serializable so that partList can be edited in the inspector; pairs a part with a lock flag.
    /// </summary>
    [System.Serializable]
    public class SetPart
    {
        public bool isLock;
        public DataBase.partWeapon namePart;
    }

    [Header("Компоненты оружия")]
    public List<SetPart> partList;
    public List<bool> lockCamoList;

    /// <summary>
    /// Records start poses only for the transforms that are assigned; the others keep zero.
    /// </summary>
    public void init()
    {
        if (magTrans)
        {
            startMagPosition = magTrans.localPosition;
        }

        if (sliderTrans)
        {
            startSliderPosition = sliderTrans.localPosition;
        }

        if (triggerTrans)
        {
            startTriggerPosition = triggerTrans.localPosition;
            // The rotation is stored as Euler angles to match the Vector3 end angle.
            startTriggerAngle = triggerTrans.localRotation.eulerAngles;
        }

        if (pumpTrans)
        {
            startPumpPosition = pumpTrans.localPosition;
        }

        // Recoil is measured on the parent, so init needs the weapon to have a parent transform.
        startRecoilPosition = transform.parent.transform.localPosition;
        startRecoilAngle = transform.parent.transform.localRotation.eulerAngles;
    }
}
