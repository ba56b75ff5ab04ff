/*
 * Inspector references to objects to hide or show, and to background images with replacement
 * sprites; no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class iOSTweaks : MonoBehaviour
{
    public GameObject[] disableGameObjects;
    public GameObject[] enableGameObject;
    public Image[] backgrounds;
    public Sprite iPadBack;

    public Image backgroundSelect;
    public Sprite iPadSelectBack;
}
