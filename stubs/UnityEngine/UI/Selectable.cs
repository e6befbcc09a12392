// Stand-in for UnityEngine.UI.Selectable and ColorBlock: interactable state, selection state and navigation, no drawing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        protected enum SelectionState
        {
            Normal,
            Highlighted,
            Pressed,
            Disabled
        }

        bool m_Interactable = true;
        bool m_PointerInside;
        bool m_PointerDown;
        bool m_HasSelection;

        public ColorBlock colors { get; set; } = new ColorBlock
        {
            normalColor = Color.white,
            pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f)
        };

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                {
                    return;
                }
                m_Interactable = value;
                EventSystem es = EventSystem.Existing;
                if (!value && es != null && es.currentSelectedGameObject == gameObject)
                {
                    es.SetSelectedGameObject(null);
                }
                Transition(false);
            }
        }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable())
                {
                    return SelectionState.Disabled;
                }
                if (m_PointerDown)
                {
                    return SelectionState.Pressed;
                }
                return m_HasSelection || m_PointerInside ? SelectionState.Highlighted : SelectionState.Normal;
            }
        }

        // Off if itself or an enclosing CanvasGroup is not interactable.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            // Every enclosing group counts in this stub, unlike Unity, which stops walking up at a
            // group whose ignoreParentGroups is set.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            EventSystem es = EventSystem.Existing;
            m_HasSelection = es != null && es.currentSelectedGameObject == gameObject;
            Transition(true);
        }

        protected override void OnDisable()
        {
            m_PointerInside = m_PointerDown = m_HasSelection = false;
            DoStateTransition(SelectionState.Normal, true);
            base.OnDisable();
        }

        void Transition(bool instant)
        {
            if (IsActive())
            {
                DoStateTransition(currentSelectionState, instant);
            }
        }

        void Evaluate()
        {
            if (IsActive() && IsInteractable())
            {
                DoStateTransition(currentSelectionState, false);
            }
        }

        // The colour, sprite or animation change of a state is drawing only.
        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
        }

        public virtual void Select()
        {
            if (!EventSystem.current.alreadySelecting)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }

        // The nearest interactable Selectable in that direction, scored as Unity's automatic navigation does.
        Selectable FindSelectable(Vector3 dir)
        {
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Selectable sel in FindObjectsOfType<Selectable>())
            {
                if (sel == this || !sel.IsActive() || !sel.IsInteractable())
                {
                    continue;
                }
                // This stub measures between centres; Unity measures from the edge of this rect
                // facing the direction, turned by its rotation, and skips targets whose navigation
                // mode is None.
                Vector3 toSel = sel.transform.position - transform.position;
                float dot = Vector3.Dot(dir, toSel);
                if (dot <= 0f)
                {
                    continue;
                }
                float score = dot / toSel.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = sel;
                }
            }
            return best;
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            return FindSelectable(Vector3.left);
        }

        public virtual Selectable FindSelectableOnRight()
        {
            return FindSelectable(Vector3.right);
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return FindSelectable(Vector3.up);
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return FindSelectable(Vector3.down);
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Left: next = FindSelectableOnLeft(); break;
                case MoveDirection.Right: next = FindSelectableOnRight(); break;
                case MoveDirection.Up: next = FindSelectableOnUp(); break;
                case MoveDirection.Down: next = FindSelectableOnDown(); break;
            }
            if (next != null && next.IsActive())
            {
                eventData.selectedObject = next.gameObject;
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (IsInteractable())
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
            m_PointerDown = true;
            Evaluate();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            m_PointerDown = false;
            Evaluate();
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            m_PointerInside = true;
            Evaluate();
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            m_PointerInside = false;
            Evaluate();
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            m_HasSelection = true;
            Evaluate();
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            m_HasSelection = false;
            Evaluate();
        }
    }
}
