// Stand-in for the Unity engine: the UI controls of UnityEngine.UI (Selectable, Button, Toggle,
// Slider, Dropdown) with Unity's value rules and events. A click is onClick.Invoke(), as the
// event system does it; no pointer handling.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        // A copy made by Instantiate gets its own event; runtime listeners are not copied, as in Unity.
        internal override void ResetEngineState(GameObject go) { base.ResetEngineState(go); m_OnClick = new ButtonClickedEvent(); }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }

        internal override void ResetEngineState(GameObject go) { base.ResetEngineState(go); onValueChanged = new ToggleEvent(); }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue = 0f, m_MaxValue = 1f, m_Value;
        SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public float minValue { get { return m_MinValue; } set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }
        public virtual float value { get { return m_Value; } set { Set(value); } }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }

        internal override void ResetEngineState(GameObject go) { base.ResetEngineState(go); m_OnValueChanged = new SliderEvent(); }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [Serializable]
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        [SerializeField] int m_Value;
        List<OptionData> m_Options = new List<OptionData>();
        DropdownEvent m_OnValueChanged = new DropdownEvent();

        public Text captionText { get; set; }

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        // Clamped to the options; with no options the value is kept. Fires onValueChanged on a change.
        public int value
        {
            get { return m_Value; }
            set
            {
                if (m_Options.Count == 0) return;
                int v = Math.Max(0, Math.Min(value, m_Options.Count - 1));
                // Compares after clamping, unlike Unity, which returns only when the raw value
                // equals the current one. With value 2 of three options, setting 5 fires
                // onValueChanged(2) in Unity but nothing here.
                if (v == m_Value) return;
                m_Value = v;
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            OptionData data = m_Options.Count > 0 ? m_Options[Math.Max(0, Math.Min(m_Value, m_Options.Count - 1))] : null;
            if (captionText != null) captionText.text = data?.text ?? "";
        }

        public void AddOptions(List<string> options) { m_Options.AddRange(options.Select(s => new OptionData(s))); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }

        /// <summary>Closes the list: the stand-in has no open list to close.</summary>
        public void Hide() { }

        internal override void ResetEngineState(GameObject go)
        {
            base.ResetEngineState(go);
            m_OnValueChanged = new DropdownEvent();
            m_Options = m_Options.Select(o => new OptionData(o.text)).ToList();
        }
    }
}
