// Stand-in for UnityEngine.EventSystems.EventSystem with the standalone input module's work: selection, keys from Input, the host's clicks and text.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        GameObject m_CurrentSelected;
        bool m_SelectionGuard;
        List<GameObject> m_Hovered = new List<GameObject>();

        public bool sendNavigationEvents { get; set; } = true;

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        public bool alreadySelecting => m_SelectionGuard;

        // The first enabled one; a uGUI scene always holds one, so if the host made none, one is made on first use.
        public static EventSystem current => Existing ?? new GameObject("EventSystem").AddComponent<EventSystem>();

        // The current one without making one, for the checks Unity makes against a null current.
        // Kept as they wake, so that the checks made on every frame don't search every object.
        internal static EventSystem Existing
        {
            get
            {
                s_All.RemoveAll(es => !es);
                foreach (EventSystem es in s_All)
                {
                    if (es.enabled && es.gameObject.activeInHierarchy)
                    {
                        return es;
                    }
                }
                return null;
            }
        }

        static readonly List<EventSystem> s_All = new List<EventSystem>();

        protected override void Awake()
        {
            s_All.Add(this);
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected != m_CurrentSelected)
            {
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            m_SelectionGuard = false;
        }

        // The host has no pointer over the world's UI between its clicks.
        public bool IsPointerOverGameObject()
        {
            return false;
        }

        // Host: a left click on the named active object (a name or a "Parent/Child" path) as the
        // standalone input module would deliver it. False, and nothing done, if no such object takes clicks.
        // A number after the name picks one of several shown with that name, counted from the top ("SaveLine(Clone) 2").
        public static bool HostClick(string objectName)
        {
            GameObject target = FindClickTarget(objectName);
            if (target == null)
            {
                return false;
            }
            current.Click(target);
            return true;
        }

        // Host: the pointer moved onto the named object (as HostClick finds it), without pressing: exit from
        // what it leaves, enter into what it reaches.
        public static bool HostHover(string objectName)
        {
            GameObject target = FindClickTarget(objectName);
            if (target == null)
            {
                return false;
            }
            current.Hover(target, new PointerEventData(current) { position = target.transform.position });
            return true;
        }

        // Host: a line typed into the selected InputField (onValueChanged now), then Enter pressed for the
        // next frame, which ends the edit there (onEndEdit, with Input.GetKey(Return) true as the game checks).
        public static bool HostSubmit(string text)
        {
            InputField field = SelectedInputField();
            if (field == null)
            {
                return false;
            }
            field.ActivateInputField();
            field.text = text;
            EngineLoop.PressKey(KeyCode.Return);
            return true;
        }

        // The standalone input module's keyboard part: a focused InputField takes the keys (typed text,
        // Enter, Escape); otherwise arrow keys move and Enter submits on the selected object.
        void Update()
        {
            if (this != Existing)
            {
                return;
            }
            InputField field = SelectedInputField();
            if (field != null && field.isFocused)
            {
                field.ProcessKeys();
                return;
            }
            if (!sendNavigationEvents || m_CurrentSelected == null)
            {
                return;
            }
            MoveDirection dir = Input.GetKeyDown(KeyCode.LeftArrow) ? MoveDirection.Left
                : Input.GetKeyDown(KeyCode.RightArrow) ? MoveDirection.Right
                : Input.GetKeyDown(KeyCode.UpArrow) ? MoveDirection.Up
                : Input.GetKeyDown(KeyCode.DownArrow) ? MoveDirection.Down
                : MoveDirection.None;
            if (dir != MoveDirection.None)
            {
                var move = new AxisEventData(this) { moveDir = dir };
                ExecuteEvents.Execute(m_CurrentSelected, move, ExecuteEvents.moveHandler);
                if (move.used)
                {
                    return;
                }
            }
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                ExecuteEvents.Execute(m_CurrentSelected, new BaseEventData(this), ExecuteEvents.submitHandler);
            }
        }

        static InputField SelectedInputField()
        {
            GameObject selected = Existing?.m_CurrentSelected;
            InputField field = selected != null ? selected.GetComponent<InputField>() : null;
            return field != null && field.IsActive() && field.IsInteractable() ? field : null;
        }

        static GameObject FindClickTarget(string objectName)
        {
            if (string.IsNullOrEmpty(objectName))
            {
                return null;
            }
            int position = 1;
            int space = objectName.LastIndexOf(' ');
            if (space > 0 && int.TryParse(objectName.Substring(space + 1), out position))
            {
                objectName = objectName.Substring(0, space);
            }
            else
            {
                position = 1;
            }
            string[] path = objectName.Split('/');
            var shown = new List<GameObject>();
            foreach (Transform t in FindObjectsOfType<Transform>())
            {
                GameObject go = t.gameObject;
                if (!go.activeInHierarchy || !PathMatches(t, path) || !RaycastsReach(t))
                {
                    continue;
                }
                GameObject handler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go)
                    ?? ExecuteEvents.GetEventHandler<IPointerDownHandler>(go)
                    ?? ExecuteEvents.GetEventHandler<IPointerEnterHandler>(go);
                if (handler == null)
                {
                    continue;
                }
                Selectable selectable = handler.GetComponent<Selectable>();
                if (selectable != null && !(selectable.IsActive() && selectable.IsInteractable()))
                {
                    continue;
                }
                shown.Add(go);
            }
            return shown.OrderBy(go => HierarchyOrder(go.transform)).ElementAtOrDefault(position - 1);
        }

        // Top to bottom as a list shows its lines: by sibling index from the root down.
        static string HierarchyOrder(Transform t)
        {
            string order = "";
            for (; t != null; t = t.parent)
            {
                order = t.GetSiblingIndex().ToString("D6") + "/" + order;
            }
            return order;
        }

        static bool PathMatches(Transform t, string[] path)
        {
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.name != path[i])
                {
                    return false;
                }
            }
            return true;
        }

        // A CanvasGroup with blocksRaycasts off lets a pointer pass through it and its children.
        static bool RaycastsReach(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts)
                {
                    return false;
                }
            }
            return true;
        }

        void Click(GameObject target)
        {
            var data = new PointerEventData(this) { button = PointerEventData.InputButton.Left, position = target.transform.position };
            Hover(target, data);

            // Pressing elsewhere than the selection deselects it.
            if (ExecuteEvents.GetEventHandler<ISelectHandler>(target) != m_CurrentSelected)
            {
                SetSelectedGameObject(null, data);
            }
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler)
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            data.pointerPress = pressed;

            ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            if (pressed != null && pressed == clickHandler)
            {
                ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
            }
            data.pointerPress = null;
        }

        // Pointer exit from what it leaves and enter into what it reaches, from the target up.
        void Hover(GameObject target, PointerEventData data)
        {
            var hovered = new List<GameObject>();
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                hovered.Add(t.gameObject);
            }
            foreach (GameObject go in m_Hovered)
            {
                if (!hovered.Contains(go))
                {
                    ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
                }
            }
            data.pointerEnter = target;
            foreach (GameObject go in hovered)
            {
                if (!m_Hovered.Contains(go))
                {
                    ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
                }
            }
            m_Hovered = hovered;
        }
    }
}
