/*
 * Scales the EventSystem drag threshold to screen density.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions {
    [RequireComponent(typeof(EventSystem))]
    [AddComponentMenu("UI/Extensions/DragCorrector")]
    public class DragCorrector : MonoBehaviour {
        public int dragTH;

        public int baseTH = 6;
        public int basePPI = 210;

        void Start() {
            // Integer math: 420 dpi gives 6*420/210 = 12 pixels.
            dragTH = baseTH * (int) Screen.dpi / basePPI;

            EventSystem evSystem = GetComponent<EventSystem>();
            if (evSystem) {
                evSystem.pixelDragThreshold = dragTH;
            }
        }
    }
}
