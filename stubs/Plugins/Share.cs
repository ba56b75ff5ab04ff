// Stand-in for the native share sheet (not the real plug-in): prints what it would share.
using UnityEngine;

public class Share : MonoBehaviour
{
    public void OnShareTextWithImage(string message, string photoName) => Debug.Log("Share: " + message + " [" + photoName + "]");
}
