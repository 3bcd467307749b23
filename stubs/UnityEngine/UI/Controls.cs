// Stand-in for Unity's UI controls (UnityEngine.UI): Selectable, Button, Toggle, Slider, Scrollbar,
// InputField, ScrollRect and GridLayoutGroup. Events live in get-only properties so each copy made
// by Instantiate has its own.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        // The Graphic on the same object, if it is an Image.
        public Image image
        {
            get { return GetComponent<Graphic>() as Image; }
        }

        // Active and interactable.
        protected bool CanPress()
        {
            return gameObject.activeInHierarchy && interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        readonly UnityEvent m_onClick = new UnityEvent();

        public UnityEvent onClick
        {
            get { return m_onClick; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (CanPress())
            {
                m_onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        readonly UnityEvent<bool> m_onValueChanged = new UnityEvent<bool>();
        bool m_isOn;

        public UnityEvent<bool> onValueChanged
        {
            get { return m_onValueChanged; }
        }

        // Setting a new value fires onValueChanged.
        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn != value)
                {
                    m_isOn = value;
                    m_onValueChanged.Invoke(value);
                }
            }
        }

        // A click flips it.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (CanPress())
            {
                isOn = !isOn;
            }
        }
    }

    public class Slider : Selectable
    {
        readonly UnityEvent<float> m_onValueChanged = new UnityEvent<float>();
        float m_value;

        public UnityEvent<float> onValueChanged
        {
            get { return m_onValueChanged; }
        }

        // Kept in 0..1; a change fires onValueChanged.
        public virtual float value
        {
            get { return m_value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_value != v)
                {
                    m_value = v;
                    m_onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class Scrollbar : Selectable
    {
        readonly UnityEvent<float> m_onValueChanged = new UnityEvent<float>();
        float m_value;
        float m_size = 0.2f;

        public UnityEvent<float> onValueChanged
        {
            get { return m_onValueChanged; }
        }

        // Kept in 0..1; a change fires onValueChanged.
        public float value
        {
            get { return m_value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_value != v)
                {
                    m_value = v;
                    m_onValueChanged.Invoke(v);
                }
            }
        }

        // The handle's share of the bar, kept in 0..1.
        public float size
        {
            get { return m_size; }
            set { m_size = Mathf.Clamp01(value); }
        }
    }

    public class InputField : Selectable
    {
        readonly UnityEvent<string> m_onEndEdit = new UnityEvent<string>();
        string m_text = "";

        public UnityEvent<string> onEndEdit
        {
            get { return m_onEndEdit; }
        }

        // Setting it from code does not fire onEndEdit.
        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        // Stand-in only: the player types newText and closes the keyboard, which ends the edit
        // (onEndEdit with the text). False when the field cannot take input.
        public bool EndEdit(string newText)
        {
            if (!CanPress())
            {
                return false;
            }
            text = newText;
            m_onEndEdit.Invoke(m_text);
            return true;
        }
    }

    public class ScrollRect : MonoBehaviour
    {
    }

    public class GridLayoutGroup : MonoBehaviour
    {
    }
}
