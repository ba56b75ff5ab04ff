/*
 * Destroys the GameObject carrying this component as soon as it awakes.
 */
using UnityEngine;

public class AdsBannerDestroy : MonoBehaviour
{
    public bool isDestroy;

    void Awake()
    {
       Destroy(this.gameObject);
    }
}
