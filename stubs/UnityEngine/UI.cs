// Stand-in for the Unity engine (not Unity's code): the UnityEngine.UI components.
// Nothing is drawn; values are kept and the change events fire as in the engine.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        // 0..1.
        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }

    public struct Navigation
    {
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnRight { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        public Navigation navigation { get; set; }

        // Makes this the selected object of the current EventSystem.
        public virtual void Select()
        {
            if (EventSystem.current)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, null);
            }
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        private bool _isOn;

        public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();

        // Setting a different value fires onValueChanged.
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn != value)
                {
                    _isOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Slider : Selectable
    {
        private float _value;

        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();

        // Kept within minValue..maxValue; a change fires onValueChanged.
        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (_value != v)
                {
                    _value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class Scrollbar : Selectable
    {
        private float _value;

        // 0..1.
        public float value
        {
            get { return _value; }
            set { _value = Mathf.Clamp01(value); }
        }
    }

    public class InputField : Selectable
    {
        private string _text = "";

        // The Text that shows the field's text.
        public Text textComponent { get; set; }

        // Kept in step with the shown text.
        public string text
        {
            get { return _text; }
            set
            {
                _text = value;
                if (textComponent != null)
                    textComponent.text = value;
            }
        }

        public void ActivateInputField()
        {
        }

        // A click selects the field.
        public void OnPointerClick(PointerEventData eventData)
        {
            Select();
        }
    }
}
