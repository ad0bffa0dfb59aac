// Stand-in for UnityEngine.Events, UnityEngine.UI (Button, Image, Slider, ScrollRect) and
// UnityEngine.EventSystems (EventSystem, PointerEventData, RaycastResult, the pointer and drag handlers).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<Action> _listeners = new();

        public void AddListener(Action p_call) => _listeners.Add(p_call);
        public void RemoveAllListeners() => _listeners.Clear();
        public void Invoke() { foreach (Action listener in _listeners.ToArray()) listener(); }
    }

    public class UnityEvent<T> : UnityEventBase
    {
        private readonly List<Action<T>> _listeners = new();

        public void AddListener(Action<T> p_call) => _listeners.Add(p_call);
        public void RemoveAllListeners() => _listeners.Clear();
        public void Invoke(T p_value) { foreach (Action<T> listener in _listeners.ToArray()) listener(p_value); }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; private set; } = new();
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private float _value;

        public SliderEvent onValueChanged { get; private set; } = new();

        public float value
        {
            get => _value;
            // Unity's Slider clamps to its minValue and maxValue, 0 to 1 by default, and invokes
            // onValueChanged only when the value actually changes; this stub always clamps to 0 to
            // 1 and invokes on every set.
            set
            {
                SetValueWithoutNotify(value);
                onValueChanged.Invoke(_value);
            }
        }

        public void SetValueWithoutNotify(float p_value) => _value = Mathf.Clamp01(p_value);
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }

        public float verticalNormalizedPosition { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData p_eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData p_eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData p_eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData p_eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData p_eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData p_eventData); }

    public class PointerEventData
    {
        public enum InputButton { Left, Right, Middle }

        public PointerEventData(EventSystem p_eventSystem) { }

        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    /// <summary>
    /// The current event system is the last one enabled. Raycasts hit the active objects whose
    /// screen rectangle holds the pointer, the last created first.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        public GameObject currentSelectedGameObject { get; private set; }

        private void OnEnable() => current = this;

        private void OnDisable()
        {
            if (current == this) current = null;
        }

        public void SetSelectedGameObject(GameObject p_selected) => currentSelectedGameObject = p_selected;

        public void RaycastAll(PointerEventData p_eventData, List<RaycastResult> p_results)
        {
            p_results.Clear();
            // Unity's graphic raycaster hits only Graphics with raycastTarget on, ordered by
            // sorting and depth; this stub hits any active object with a RectTransform.
            foreach (GameObject hit in GameObject.Live.Where(x => x.activeInHierarchy && x.transform is RectTransform rect && rect.rect.Contains(p_eventData.position)).Reverse())
                p_results.Add(new RaycastResult { gameObject = hit });
        }
    }
}
