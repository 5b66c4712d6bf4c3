// Stand-in for the Unity engine: events and the UI components the scripts and the scene use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        /// <summary>A copy whose listeners on objects of a cloned hierarchy call the clones.</summary>
        internal UnityEventBase Rebound(Func<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.listeners = listeners.Select(d => d.Target == null ? d : Delegate.CreateDelegate(d.GetType(), map(d.Target), d.Method)).ToList();
            return copy;
        }

        /// <summary>An exception in a listener is logged and the others still run.</summary>
        protected void Raise(params object[] args)
        {
            foreach (Delegate d in listeners.ToList())
            {
                Engine.Guard(() => d.DynamicInvoke(args));
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { Raise(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { Raise(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// This is a plain field with no clamping, while Unity clamps fillAmount to the range 0 to
        /// 1.
        /// </summary>
        public float fillAmount = 1;
    }

    public class Selectable : Behaviour
    {
    }

    /// <summary>A click does nothing while the Button component is disabled.</summary>
    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    /// <summary>onValueChanged is raised only when the value changes.</summary>
    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        [SerializeField] bool on;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (value != on)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1;
        [SerializeField] float current;

        public float value
        {
            get { return current; }
            // The value is clamped but no change event exists, whereas Unity's Slider raises
            // onValueChanged.
            set { current = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        [SerializeField] int chosen;

        public int value
        {
            get { return chosen; }
            set
            {
                if (value != chosen)
                {
                    chosen = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }
}
