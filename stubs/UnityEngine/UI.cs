// Stand-in for the Unity engine (not the real engine): the UI components, UnityEvent and the
// pointer events, with ExecuteEvents as the way for a host to send a pointer event to an object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T arg);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }

    public class UnityEvent<T>
    {
        readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
        public void AddListener(UnityAction<T> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T> call) => listeners.Remove(call);
        public void Invoke(T arg) { foreach (var l in listeners.ToList()) l(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public int pointerId;
        public Vector2 position;
    }

    public class EventSystem : MonoBehaviour
    {
        public int pixelDragThreshold = 10;
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);

        /// <summary>Sends the event to each enabled handler on an active target, as the event system does.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> function) where T : IEventSystemHandler
        {
            if (!target || !target.activeInHierarchy) return false;
            var handlers = target.GetComponents<T>().Where(h => h is not Behaviour b || b.enabled).ToList();
            foreach (var h in handlers)
            {
                try { function(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text;
        public Font font;
        public int fontSize;
        public TextAnchor alignment;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        [SerializeField] Image targetImage;

        public Image image { get => targetImage ? targetImage : targetImage = GetComponent<Image>(); set => targetImage = value; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Only interactable is checked; Unity's Button also returns early when it is not
            // active and enabled (ExecuteEvents here filters those) or when a parent CanvasGroup
            // makes it non-interactable.
            if (interactable) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1;
        [SerializeField] float current;

        public float value
        {
            get => current;
            set
            {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }

        public ScrollEvent onValueChanged = new ScrollEvent();
        [SerializeField] float current;

        public float value
        {
            get => current;
            set
            {
                value = Mathf.Clamp01(value);
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
