// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events): the controls'
// state and listeners, without drawing anything.
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private UnityAction listeners;

        public void AddListener(UnityAction call)
        {
            listeners += call;
        }

        public void Invoke()
        {
            if (listeners != null)
            {
                listeners();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private UnityAction<T0> listeners;

        public void AddListener(UnityAction<T0> call)
        {
            listeners += call;
        }

        public void Invoke(T0 arg0)
        {
            if (listeners != null)
            {
                listeners(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        [SerializeField] private string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            // This stub stores null as given. Unity's Text stores an empty string for null and
            // also marks itself for redraw.
            set { m_Text = value; }
        }
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Toggle : MonoBehaviour
    {
        [SerializeField] private bool m_IsOn;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        /// <summary>
        /// Raises onValueChanged only when the value changes.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class LayoutGroup : MonoBehaviour
    {
    }

    public class LayoutElement : MonoBehaviour
    {
        [SerializeField] private bool m_IgnoreLayout;

        public bool ignoreLayout
        {
            get { return m_IgnoreLayout; }
            set { m_IgnoreLayout = value; }
        }
    }
}
