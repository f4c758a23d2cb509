// Stand-in for Unity's UI: events with listeners, the widgets src/ uses and pointer handlers.
using System;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action calls;

        public void AddListener(Action call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T>
    {
        Action<T> calls;

        public void AddListener(Action<T> call) => calls += call;

        public void Invoke(T value) => calls?.Invoke(value);
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float current;

        public float value
        {
            get { return current; }
            set
            {
                // Setting value here neither clamps to the slider's range nor skips an unchanged
                // value; Unity's Slider does both and notifies only on a change.
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnPointerClick(PointerEventData eventData) { }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }
}
