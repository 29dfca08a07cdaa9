// Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events): texts, images,
// buttons, input fields and layout settings, with no drawing. An event holds the inspector's
// persistent calls (a method by name on the target object, with an optional fixed argument)
// and the listeners added at run time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    class PersistentCall
    {
        public GameObject target;
        public string method;
        public object arg;

        public void Invoke(object dynamicArg)
        {
            foreach (Component c in target.components.ToList())
            {
                // The method runs on the first MonoBehaviour of the target that has a method of
                // that name, whereas a Unity persistent call is bound to one chosen component.
                MethodInfo m = c is MonoBehaviour ? Engine.Method(c.GetType(), method) : null;
                if (m == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                object a = arg ?? dynamicArg;
                if (ps.Length == 1 && a != null && !ps[0].ParameterType.IsInstanceOfType(a))
                    a = ps[0].ParameterType.IsEnum ? Enum.ToObject(ps[0].ParameterType, Convert.ToInt32(a)) : Convert.ChangeType(a, ps[0].ParameterType);
                Engine.Catch(() => m.Invoke(c, ps.Length == 0 ? null : new[] { a }));
                return;
            }
        }
    }

    public abstract class UnityEventBase
    {
        internal readonly List<PersistentCall> calls = new List<PersistentCall>();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke()
        {
            foreach (PersistentCall c in calls.ToList()) c.Invoke(null);
            foreach (UnityAction a in listeners.ToList()) Engine.Catch(() => a());
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0)
        {
            foreach (PersistentCall c in calls.ToList()) c.Invoke(arg0);
            foreach (UnityAction<T0> a in listeners.ToList()) Engine.Catch(() => a(arg0));
        }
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
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A tap on the button: nothing happens while it is hidden or not interactable.</summary>
        public bool Press()
        {
            if (!gameObject.activeInHierarchy || !interactable) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public bool vertical = true;
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize;
    }
}
