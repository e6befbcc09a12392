// Stand-in for Unity's native message dispatch: AddComponent, Awake/OnEnable/OnDisable/OnDestroy by reflection, Destroy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<Component> s_Pending = new List<Component>();
        static int s_DeferDepth;

        internal static void Reset()
        {
            s_Pending.Clear();
            s_DeferDepth = 0;
        }

        // The most-derived parameterless method of that name, public or not (a subclass method hides a base one).
        internal static MethodInfo Find(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
            }
            s_Methods[(type, name)] = m;
            return m;
        }

        // A method taking no argument or one argument that accepts value.
        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) return m;
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
                }
            }
            return null;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static object Call(Object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            return m == null ? null : Invoke(target, m, null);
        }

        internal static void BeginDefer() => s_DeferDepth++;

        // Ends a deferred block (scene build or Instantiate): Awake and OnEnable then run in creation order.
        internal static void EndDefer()
        {
            if (--s_DeferDepth > 0) return;
            Component[] list = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (Component c in list) Activate(c);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (!go) throw new NullReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform)) ReplaceTransform(go, new RectTransform());
                return go.m_Transform;
            }
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("Cannot add component of type '" + type.Name + "' to '" + go.name + "'.");
                return null;
            }
            // DisallowMultipleComponent is not checked here, so a second copy is added. Unity
            // refuses it and returns null.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && !t.IsAbstract && !t.IsInterface && go.GetComponent(t) == null) AddComponent(go, t);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Cloner.InitSerializedFields(c);
            Attach(go, c);
            Activate(c);
            return c;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb) EngineLoop.Behaviours.Add(mb);
        }

        internal static void ReplaceTransform(GameObject go, Transform t)
        {
            Transform old = go.m_Transform;
            t.m_GameObject = go;
            t.m_Awoken = true;
            t.m_LocalRotation = old.m_LocalRotation;
            t.m_LocalScale = old.m_LocalScale;
            t.m_Parent = old.m_Parent;
            t.localPosition = old.localPosition;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = t;
                t.m_Children.Add(child);
            }
            go.m_Components[0] = t;
            go.m_Transform = t;
            old.m_Destroyed = true;
        }

        // Awake once, then OnEnable, for a component whose object is active in the hierarchy.
        internal static void Activate(Component c)
        {
            if (!c || c.m_GameObject == null) return;
            if (s_DeferDepth > 0)
            {
                s_Pending.Add(c);
                return;
            }
            if (!c.m_GameObject.activeInHierarchy) return;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Call(c, "Awake");
                if (!c || !c.m_GameObject.activeInHierarchy) return;
            }
            if (c.m_EnableCalled || (c is Behaviour b && !b.m_Enabled)) return;
            c.m_EnableCalled = true;
            Call(c, "OnEnable");
            if (c is MonoBehaviour mb && !mb.m_Started) EngineLoop.QueueStart(mb);
        }

        internal static void Deactivate(Component c)
        {
            if (!c.m_EnableCalled) return;
            c.m_EnableCalled = false;
            Call(c, "OnDisable");
        }

        internal static void PropagateActive(GameObject go, bool active)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (active) Activate(c);
                else Deactivate(c);
            }
            if (!active) CoroutineRunner.StopAllOn(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf) PropagateActive(child.m_GameObject, active);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            switch (o)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                default:
                    Call(o, "OnDisable");
                    Call(o, "OnDestroy");
                    o.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroying) return;
            SetDestroying(go);
            if (go.activeInHierarchy) PropagateActive(go, false);
            CallOnDestroy(go);
            MarkDestroyed(go);
            go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
        }

        static void SetDestroying(GameObject go)
        {
            go.m_Destroying = true;
            foreach (Transform child in go.m_Transform.m_Children) SetDestroying(child.m_GameObject);
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Awoken && !(c is Transform)) Call(c, "OnDestroy");
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) CallOnDestroy(child.m_GameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) MarkDestroyed(child.m_GameObject);
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
                if (c is MonoBehaviour mb) CoroutineRunner.Stop(mb, x => true);
            }
            go.m_Destroyed = true;
        }

        /// <summary>
        /// No RequireComponent dependency is checked here, while Unity refuses to destroy a
        /// component that another component on the object requires.
        /// </summary>
        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            Deactivate(c);
            if (c.m_Awoken) Call(c, "OnDestroy");
            c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb) CoroutineRunner.Stop(mb, x => true);
        }
    }
}
