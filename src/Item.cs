/*
 * A button in the camouflage and part rows; lockImage's child 0 is the Text with the price.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item : MonoBehaviour
{
    public Button itemBtn;
    public Image selectedImage;
    public Image lockImage;
    public Text text;
}
