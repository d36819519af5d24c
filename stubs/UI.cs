// Stand-in for Unity's UI, events and event system (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems). Not Unity's code and draws nothing: the controls keep the values the
// scripts read and call their listeners; the host delivers clicks and pointer presses.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Only listeners added in code: Instantiate gives a copy an empty event of its own.</summary>
    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current => Object.FindObjectOfType<EventSystem>();

        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// Only stores the object here, unlike Unity, which also sends a deselect event to the old
        /// selection and a select event to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }

    public enum EventTriggerType
    {
        PointerDown,
        PointerUp
    }

    public class EventTrigger : Behaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);

        public void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == id)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;

        public Image image => GetComponent<Image>();

        /// <summary>A click selects the button, then calls its listeners; a button that is not
        /// interactable, enabled and active ignores it.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!interactable || !enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            EventSystem.current?.SetSelectedGameObject(gameObject);
            onClick.Invoke();
        }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Slider : Behaviour
    {
        float current;

        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>The listeners hear only a change.</summary>
        public float value
        {
            get => current;
            // There is no clamping or rounding here, unlike Unity's Slider, which keeps the value
            // between minValue and maxValue and rounds it when wholeNumbers is set.
            set
            {
                if (current != value)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Toggle : Behaviour
    {
        /// <summary>
        /// A plain field here, so setting it calls no listeners and informs no toggle group, unlike
        /// Unity, where isOn is a property that fires onValueChanged.
        /// </summary>
        public bool isOn;
    }

    public class GridLayoutGroup : Behaviour
    {
        public int constraintCount;
        public Vector2 cellSize;
    }

    public class VerticalLayoutGroup : Behaviour
    {
    }

    public class ContentSizeFitter : Behaviour
    {
    }

    public class ToggleGroup : Behaviour
    {
    }
}
