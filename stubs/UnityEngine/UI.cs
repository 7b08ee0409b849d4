// Plain stand-in of the Unity engine: UI components hold their state and fire their events.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// Holds UI state and fires change events; nothing is drawn or laid out.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T arg);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) { listeners.Add(a); }
        // A listener that throws is logged and the others still run, as Unity's events do.
        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray())
            {
                try { a(); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class UnityEvent<T>
    {
        readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
        public void AddListener(UnityAction<T> a) { listeners.Add(a); }
        public void Invoke(T v)
        {
            foreach (UnityAction<T> a in listeners.ToArray())
            {
                try { a(v); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine
{
    /// <summary>Takes the place of an object's Transform when added, as UI objects have in Unity.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        /// <summary>
        /// Rect starts at 0,0 and is sized by sizeDelta alone, unlike Unity, which offsets it by
        /// the pivot and adds the anchors' span.
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        // Readonly so that Instantiate gives every copy its own listeners.
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public readonly ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public bool isOn
        {
            get { return on; }
            set { if (on != value) { on = value; onValueChanged.Invoke(value); } }
        }
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }
        public readonly DropdownEvent onValueChanged = new DropdownEvent();
        int index;
        public int value
        {
            get { return index; }
            // Any integer is kept and sent; Unity clamps it to the options.
            set { if (index != value) { index = value; onValueChanged.Invoke(value); } }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public readonly OnChangeEvent onValueChanged = new OnChangeEvent();
        string content = "";
        public string text
        {
            get { return content; }
            // Null is kept; Unity's InputField stores an empty string.
            set { if (content != value) { content = value; onValueChanged.Invoke(value); } }
        }
    }
}
