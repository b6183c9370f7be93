// Stand-in for Unity UI: Slider, a value control raising onValueChanged when its value changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>Setting value to a new number invokes onValueChanged with it.</summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_Value;
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public virtual float value
        {
            get { return m_Value; }
            set
            {
                if (m_Value == value)
                {
                    return;
                }
                m_Value = value;
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }
    }
}
