// Stand-in for UnityEngine.UI.Slider and Scrollbar: clamped values and the value-changed event, no drawing.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        float m_Value;
        float m_MinValue;
        float m_MaxValue = 1f;
        bool m_WholeNumbers;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set { m_WholeNumbers = value; Set(m_Value); }
        }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        // Clamped to the range (rounded with wholeNumbers); raises onValueChanged only on a change.
        void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers)
            {
                v = Mathf.Round(v);
            }
            if (m_Value == v)
            {
                return;
            }
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        float m_Value;
        float m_Size = 0.2f;

        public float value
        {
            get { return m_Value; }
            // Setting the value raises no event in this stub, unlike Unity's Scrollbar, which
            // invokes onValueChanged on a change.
            set { m_Value = Mathf.Clamp01(value); }
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }
    }
}
