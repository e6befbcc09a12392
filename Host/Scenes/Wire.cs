// Unity's part in wiring scenes and prefabs: serialized fields set by name, child objects, UI buttons and their listeners.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Wire
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Sets a serialized field, private ones and those of base classes too, as the inspector would.</summary>
        public static T Set<T>(this T target, string field, object value) where T : class
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Fields);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return target;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>A child object with these components. Under a prefab it is parented before the components are added, so it stays asleep.</summary>
        public static GameObject Child(this GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            foreach (Type t in components)
            {
                go.AddComponent(t);
            }
            return go;
        }

        /// <summary>A UI prefab root (a window, a line, a panel): a prefab with its RectTransform.</summary>
        public static GameObject UIPrefab(string name)
        {
            GameObject root = EngineLoop.NewPrefab(name);
            root.AddComponent<RectTransform>();
            return root;
        }

        /// <summary>A UI child: a RectTransform first, then the components.</summary>
        public static GameObject UI(this GameObject parent, string name, params Type[] components)
        {
            GameObject go = Child(parent, name, typeof(RectTransform));
            foreach (Type t in components)
            {
                go.AddComponent(t);
            }
            return go;
        }

        public static T UI<T>(this GameObject parent, string name) where T : Component => UI(parent, name, typeof(T)).GetComponent<T>();

        /// <summary>A button named for the terminal's `click`; on a prefab, onClick must be a method of one of its components (Instantiate moves it to the copy).</summary>
        public static Button Button(this GameObject parent, string name, UnityAction onClick)
        {
            var button = UI<Button>(parent, name);
            button.gameObject.AddComponent<Image>();
            button.onClick.AddListener(onClick);
            return button;
        }

        public static GameObject Inactive(this GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>A game script that is internal to the game's assembly (added by type, as the scene holds it).</summary>
        public static Type GameType(string name) => typeof(global::World).Assembly.GetType(name, true);

        /// <summary>A blank art asset (sprite, clip, material) as Resources makes for a path with no file.</summary>
        public static T Art<T>(string name) where T : UnityEngine.Object => Resources.Load<T>("Art/" + name);
    }

    /// <summary>Stand-in for a persistent listener with an argument (an inspector-set button call such as SelectMode(1)).</summary>
    public class PersistentCall : MonoBehaviour
    {
        public MonoBehaviour target;
        public string method;
        public int argument;
        public string text;

        public void Invoke()
        {
            // The argument is an int, a bool as 0 or 1 (SetSleeping(true)), or the text (PressNewTab("hostserver")).
            MethodInfo call = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Type type = call.GetParameters()[0].ParameterType;
            call.Invoke(target, new[] { type == typeof(string) ? text : Convert.ChangeType(argument, type) });
        }

        /// <summary>A button that calls target.method(argument).</summary>
        public static Button Button(GameObject parent, string name, MonoBehaviour target, string method, int argument)
        {
            GameObject go = parent.UI(name);
            PersistentCall call = go.AddComponent<PersistentCall>();
            call.target = target;
            call.method = method;
            call.argument = argument;
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            button.onClick.AddListener(call.Invoke);
            return button;
        }

        /// <summary>A button that calls target.method(text).</summary>
        public static Button Button(GameObject parent, string name, MonoBehaviour target, string method, string text)
        {
            Button button = Button(parent, name, target, method, 0);
            button.GetComponent<PersistentCall>().text = text;
            return button;
        }
    }

    /// <summary>Stand-in for an inspector-set call without argument on a field's onValueChanged (OnEdit(), CheckButton()).</summary>
    public class EditCall : MonoBehaviour
    {
        public MonoBehaviour target;
        public string method;

        public void Invoke(string text)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
        }

        /// <summary>Joins field's onValueChanged to target.method().</summary>
        public static void OnValueChanged(InputField field, MonoBehaviour target, string method)
        {
            EditCall call = field.gameObject.AddComponent<EditCall>();
            call.target = target;
            call.method = method;
            field.onValueChanged.AddListener(call.Invoke);
        }
    }

    /// <summary>Stand-in for an input field's inspector-set EventTrigger: its Select and Deselect entries.</summary>
    public class SelectCalls : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        public UnityEvent onSelect = new UnityEvent();
        public UnityEvent onDeselect = new UnityEvent();

        public void OnSelect(BaseEventData eventData) => onSelect.Invoke();

        public void OnDeselect(BaseEventData eventData) => onDeselect.Invoke();

        /// <summary>Joins field's select and deselect to these calls.</summary>
        public static void Join(InputField field, UnityAction select, UnityAction deselect)
        {
            var calls = field.gameObject.AddComponent<SelectCalls>();
            calls.onSelect.AddListener(select);
            calls.onDeselect.AddListener(deselect);
        }
    }
}
