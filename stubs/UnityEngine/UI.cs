// Stand-in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and the event system
// (UnityEngine.EventSystems), whose input module hands the host's drags to the drag handlers.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { listeners.ForEach(l => l()); }
    }

    [Serializable]
    public class UnityEvent<T0> {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { listeners.ForEach(l => l(arg0)); }
    }
}

namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic {
        public Sprite sprite;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Button : Behaviour {
        public bool interactable = true;
        public Image image;
        public UnityEvent onClick = new UnityEvent();
    }

    // The scene's sliders run from 0 to 100; setting a new value raises onValueChanged.
    public class Slider : Behaviour {
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value {
            get { return current; }
            // No range is kept: Unity's Slider clamps the value to its minValue and maxValue,
            // which this stub lacks.
            set {
                if (current != value) {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData {
        public Vector2 position;
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public class EventSystem : Behaviour {
        public static EventSystem current;

        public BaseInputModule currentInputModule { get { return GetComponent<BaseInputModule>(); } }

        void OnEnable() {
            current = this;
        }
    }

    public class BaseInputModule : Behaviour {
        GameObject pointerDrag;

        // The host's touch: pressed at from on the target, moved to to and lifted there.
        public void Drag(GameObject target, Vector2 from, Vector2 to) {
            pointerDrag = target;
            // Handlers are looked up on the target alone; Unity's input module also searches up
            // its parents for a drag handler.
            target.GetComponent<IBeginDragHandler>()?.OnBeginDrag(new PointerEventData { position = from });
            pointerDrag?.GetComponent<IDragHandler>()?.OnDrag(new PointerEventData { position = to });
            pointerDrag?.GetComponent<IEndDragHandler>()?.OnEndDrag(new PointerEventData { position = to });
            pointerDrag = null;
        }

        // Drops the drag in progress.
        public void DeactivateModule() {
            pointerDrag = null;
        }
    }
}
