// Stand-in for the Unity engine's UI: UnityEngine.Events (UnityAction, UnityEvent),
// UnityEngine.EventSystems (pointer and drag events and their handler interfaces) and UnityEngine.UI
// (Graphic, Image, RawImage, Text, Button, Slider, Toggle, InputField, Dropdown, ScrollRect).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Listener lists that run their delegates in the order added, over a copy, so a listener added
    /// mid-call waits for the next Invoke; a button driven by clicks; and a scroll list driven only
    /// by drags.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 a0) { foreach (var a in listeners.ToArray()) a(a0); }
    }

    public class UnityEvent<T0, T1, T2>
    {
        readonly List<UnityAction<T0, T1, T2>> listeners = new List<UnityAction<T0, T1, T2>>();
        public void AddListener(UnityAction<T0, T1, T2> call) { listeners.Add(call); }
        public void Invoke(T0 a0, T1 a1, T2 a2) { foreach (var a in listeners.ToArray()) a(a0, a1, a2); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
    public class EventSystem : UIBehaviour { }


    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }
    public class MaskableGraphic : Graphic { }
    public class Image : MaskableGraphic { }
    public class RawImage : MaskableGraphic { }
    public class Text : MaskableGraphic { }

    public class Selectable : UIBehaviour { public bool interactable { get; set; } = true; }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>A click runs the listeners while the button is active and interactable.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // Unity's Button also ignores any click but the left button; this stub has no button
            // field and reacts to every click.
            if (activeAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Slider : Selectable { }
    public class Toggle : Selectable { }
    public class InputField : Selectable { }
    public class Dropdown : Selectable { }

    /// <summary>
    /// A vertical or horizontal scroll list: dragging moves content with the pointer from where the
    /// drag began; there is no inertia.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        Vector2 pointerStart, contentStart;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            pointerStart = eventData.position;
            contentStart = content == null ? Vector2.zero : content.anchoredPosition;
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            Vector2 d = eventData.position - pointerStart;
            content.anchoredPosition = new Vector2(contentStart.x + (horizontal ? d.x : 0), contentStart.y + (vertical ? d.y : 0));
            // Unity's ScrollRect reports normalizedPosition, clamped or elastic at the bounds;
            // this stub reports the raw, unbounded anchoredPosition and never reads
            // decelerationRate.
            onValueChanged.Invoke(content.anchoredPosition);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
