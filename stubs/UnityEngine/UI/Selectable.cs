// Part of the stand-in for the Unity engine: UnityEngine.UI controls (Selectable, Button, Toggle, ToggleGroup,
// InputField, Scrollbar). They keep their state and fire their events as the engine does.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white,
                    highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
                    pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
                    disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f
                };
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public enum Transition
        {
            None = 0,
            ColorTint = 1,
            SpriteSwap = 2,
            Animation = 3
        }

        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Transition transition { get; set; } = Transition.ColorTint;
        public Graphic targetGraphic { get; set; }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public Animator animator { get { return GetComponent<Animator>(); } }

        /// <summary>
        /// Only the flag counts here; Unity also returns false when a parent CanvasGroup blocks
        /// interaction.
        /// </summary>
        public virtual bool IsInteractable() { return interactable; }
        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }

        /// <summary>
        /// These pointer handlers do nothing in the stub. Unity's Selectable changes its transition
        /// state and tint, and on pointer down it selects the object.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        // A click on an active, interactable button invokes onClick.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public enum ToggleTransition
        {
            None = 0,
            Fade = 1
        }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        /// <summary>
        /// The stub never shows, hides or fades this graphic when isOn changes, unlike Unity.
        /// </summary>
        public Graphic graphic;
        public ToggleTransition toggleTransition = ToggleTransition.Fade;

        bool m_IsOn;
        ToggleGroup m_Group;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.m_Toggles.Remove(this);
                m_Group = value;
                if (m_Group != null && !m_Group.m_Toggles.Contains(this)) m_Group.m_Toggles.Add(this);
                if (m_Group != null && m_IsOn) m_Group.NotifyToggleOn(this);
            }
        }

        // Setting it fires onValueChanged when the value changes; in a group, turning one on turns the others off.
        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        void Set(bool value, bool send)
        {
            if (m_IsOn == value) return;
            if (m_Group != null && !value && !m_Group.allowSwitchOff && m_Group.ActiveCount() <= 1 && IsActive()) return;
            m_IsOn = value;
            if (m_Group != null && value) m_Group.NotifyToggleOn(this);
            if (send) onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        internal int ActiveCount()
        {
            int n = 0;
            foreach (Toggle t in m_Toggles) if (t.isOn) n++;
            return n;
        }

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t != on && t.isOn)
                {
                    bool keep = allowSwitchOff;
                    allowSwitchOff = true;
                    t.isOn = false;
                    allowSwitchOff = keep;
                }
            }
        }

        public bool AnyTogglesOn() { return ActiveCount() > 0; }

        public void SetAllTogglesOff()
        {
            bool keep = allowSwitchOff;
            allowSwitchOff = true;
            foreach (Toggle t in m_Toggles.ToArray()) t.isOn = false;
            allowSwitchOff = keep;
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType
        {
            Standard = 0,
            Autocorrected = 1,
            IntegerNumber = 2,
            DecimalNumber = 3,
            Alphanumeric = 4,
            Name = 5,
            EmailAddress = 6,
            Password = 7,
            Pin = 8,
            Custom = 9
        }

        public enum InputType
        {
            Standard = 0,
            AutoCorrect = 1,
            Password = 2
        }

        public enum CharacterValidation
        {
            None = 0,
            Integer = 1,
            Decimal = 2,
            Alphanumeric = 3,
            Name = 4,
            EmailAddress = 5
        }

        public enum LineType
        {
            SingleLine = 0,
            MultiLineSubmit = 1,
            MultiLineNewline = 2
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        string m_Text = string.Empty;
        int m_CharacterLimit;
        ContentType m_ContentType;
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        SubmitEvent m_OnEndEdit = new SubmitEvent();

        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public CharacterValidation characterValidation { get; set; }
        public InputType inputType { get; set; }
        public TouchScreenKeyboardType keyboardType { get; set; }
        public LineType lineType { get; set; }
        public char asteriskChar { get; set; } = '*';
        public bool readOnly { get; set; }
        public bool isFocused { get; private set; }
        public int caretPosition { get; set; }
        public bool multiLine { get { return lineType != LineType.SingleLine; } }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = Math.Max(0, value); }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                // Unity also sets lineType and keyboardType for these content types; the stub sets
                // only the validation and the input type.
                switch (value)
                {
                    case ContentType.IntegerNumber: characterValidation = CharacterValidation.Integer; inputType = InputType.Standard; break;
                    case ContentType.DecimalNumber: characterValidation = CharacterValidation.Decimal; inputType = InputType.Standard; break;
                    case ContentType.Alphanumeric: characterValidation = CharacterValidation.Alphanumeric; inputType = InputType.Standard; break;
                    case ContentType.Name: characterValidation = CharacterValidation.Name; inputType = InputType.Standard; break;
                    case ContentType.EmailAddress: characterValidation = CharacterValidation.EmailAddress; inputType = InputType.Standard; break;
                    case ContentType.Password: characterValidation = CharacterValidation.None; inputType = InputType.Password; break;
                    case ContentType.Pin: characterValidation = CharacterValidation.Integer; inputType = InputType.Password; break;
                    case ContentType.Custom: break;
                    default: characterValidation = CharacterValidation.None; inputType = InputType.Standard; break;
                }
            }
        }

        // One event under both names, as the engine has it.
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public OnChangeEvent onValueChange { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

        // Setting it applies the validation and the limit, shows it in the text component and fires onValueChanged
        // when it changed.
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = Validate(value ?? string.Empty);
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
                if (v == m_Text) return;
                m_Text = v;
                if (textComponent != null) textComponent.text = inputType == InputType.Password ? new string(asteriskChar, v.Length) : v;
                if (placeholder != null) placeholder.enabled = v.Length == 0;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        string Validate(string s)
        {
            if (characterValidation == CharacterValidation.None) return s;
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                bool ok;
                switch (characterValidation)
                {
                    case CharacterValidation.Integer: ok = char.IsDigit(c) || (c == '-' && sb.Length == 0); break;
                    case CharacterValidation.Decimal: ok = char.IsDigit(c) || (c == '-' && sb.Length == 0) || (c == '.' && sb.ToString().IndexOf('.') < 0); break;
                    case CharacterValidation.Alphanumeric: ok = (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'); break;
                    // Letters are kept as typed here, whereas Unity's Name validation also changes
                    // their case, capitalizing the first letter of each word.
                    case CharacterValidation.Name: ok = char.IsLetter(c) || c == ' ' || c == '\''; break;
                    // EmailAddress validation lands here and filters nothing, while Unity drops
                    // characters that an email address does not allow.
                    default: ok = true; break;
                }
                if (ok) sb.Append(c);
            }
            return sb.ToString();
        }

        public void ActivateInputField() { isFocused = true; }

        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            m_OnEndEdit.Invoke(m_Text);
        }
    }

    public class Scrollbar : Selectable, IDragHandler
    {
        public enum Direction
        {
            LeftToRight = 0,
            RightToLeft = 1,
            BottomToTop = 2,
            TopToBottom = 3
        }

        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        float m_Value;
        float m_Size = 0.2f;
        ScrollEvent m_OnValueChanged = new ScrollEvent();

        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; }
        public int numberOfSteps { get; set; }
        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        // Setting it fires onValueChanged when it changed.
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
                if (v == m_Value) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        /// <summary>
        /// This is empty in the stub, whereas Unity's Scrollbar sets value from the pointer
        /// position during a drag.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { }
    }
}
