// Stand-in for UnityEngine.UI.InputField: text, focus, caret, typing from Input and the change and end-edit events.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        string m_Text = string.Empty;
        string m_OriginalText = string.Empty;
        bool m_AllowInput;
        bool m_WasCanceled;
        int m_CaretPosition;
        int m_CaretSelectPosition;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public int characterLimit { get; set; }

        public bool isFocused => m_AllowInput;

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (characterLimit > 0 && value.Length > characterLimit)
                {
                    value = value.Substring(0, characterLimit);
                }
                if (m_Text == value)
                {
                    return;
                }
                m_Text = value;
                m_CaretPosition = Mathf.Min(m_CaretPosition, m_Text.Length);
                m_CaretSelectPosition = Mathf.Min(m_CaretSelectPosition, m_Text.Length);
                onValueChanged.Invoke(m_Text);
            }
        }

        public int caretPosition
        {
            get { return m_CaretSelectPosition; }
            set { m_CaretPosition = m_CaretSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public int selectionFocusPosition
        {
            get { return m_CaretSelectPosition; }
            set { m_CaretSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public void MoveTextEnd(bool shift)
        {
            m_CaretSelectPosition = m_Text.Length;
            if (!shift)
            {
                m_CaretPosition = m_Text.Length;
            }
        }

        // Selects the field and takes keyboard input (Unity does it on the next update); gaining focus selects all.
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            EventSystem es = EventSystem.current;
            if (es.currentSelectedGameObject != gameObject && !es.alreadySelecting)
            {
                es.SetSelectedGameObject(gameObject);
            }
            if (!m_AllowInput)
            {
                m_AllowInput = true;
                m_OriginalText = m_Text;
                m_WasCanceled = false;
                m_CaretPosition = m_Text.Length;
                m_CaretSelectPosition = 0;
            }
        }

        // Ends the edit: focus goes (Escape puts the old text back), then onEndEdit, whose listeners may
        // activate the field again.
        public void DeactivateInputField()
        {
            if (!m_AllowInput)
            {
                return;
            }
            m_AllowInput = false;
            if (m_WasCanceled)
            {
                text = m_OriginalText;
            }
            m_CaretPosition = m_CaretSelectPosition = 0;
            onEndEdit.Invoke(m_Text);
        }

        // A frame's keys while focused (called by the EventSystem): Escape cancels, typed characters
        // replace the selection or go in at the caret (backspace deletes), Enter ends the edit.
        internal void ProcessKeys()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                m_WasCanceled = true;
                DeactivateInputField();
                return;
            }
            foreach (char c in Input.inputString)
            {
                // Line breaks are always dropped in this stub, unlike Unity, which drops them only
                // for its default single-line lineType; this stub has no lineType setting.
                if (c == '\n' || c == '\r')
                {
                    continue;
                }
                int from = Mathf.Min(m_CaretPosition, m_CaretSelectPosition);
                int to = Mathf.Max(m_CaretPosition, m_CaretSelectPosition);
                if (c == '\b' && from == to && from > 0)
                {
                    from--;
                }
                string insert = c == '\b' ? string.Empty : c.ToString();
                if (characterLimit > 0 && m_Text.Length - (to - from) + insert.Length > characterLimit)
                {
                    continue;
                }
                text = m_Text.Substring(0, from) + insert + m_Text.Substring(to);
                m_CaretPosition = m_CaretSelectPosition = Mathf.Min(from + insert.Length, m_Text.Length);
            }
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                DeactivateInputField();
            }
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                ActivateInputField();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!isFocused)
            {
                ActivateInputField();
            }
        }
    }
}
