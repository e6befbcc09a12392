// Stand-in for Unity's Instantiate and serialized-field rules: clones a hierarchy, copying fields as Unity serializes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
            var map = new Dictionary<Object, Object>();
            if (src == null)
            {
                Object copy = Create(original.GetType()) as Object;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject)
                {
                    Lifecycle.Call(copy, "Awake");
                    Lifecycle.Call(copy, "OnEnable");
                }
                return copy;
            }
            Lifecycle.BeginDefer();
            try
            {
                GameObject clone = CloneTree(src, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                }
                clone.name = src.name + "(Clone)";
                Transform t = clone.m_Transform, st = src.m_Transform;
                if (!pos.HasValue && st.m_Parent != null && (parent == null || worldStays))
                {
                    t.position = st.position;
                    t.rotation = st.rotation;
                }
                if (parent != null) t.SetParent(parent, worldStays && !pos.HasValue);
                if (pos.HasValue)
                {
                    t.position = pos.Value;
                    t.rotation = rot.Value;
                }
            }
            finally
            {
                Lifecycle.EndDefer();
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.m_Transform is RectTransform);
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_Transform.CopyFrom(src.m_Transform);
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
                Lifecycle.Attach(go, n);
                map[c] = n;
                Lifecycle.Activate(n);
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                GameObject cc = CloneTree(child.m_GameObject, map);
                cc.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        // Unity's serializer leaves no serialized field of a new component or asset null: arrays and lists
        // start empty, strings "", and serializable classes as new instances.
        internal static void InitSerializedFields(object o, int depth = 0)
        {
            if (depth > 6 || IsEngine(o.GetType())) return;
            foreach (FieldInfo f in FieldsToCopy(o.GetType()))
            {
                if (IsEngine(f.DeclaringType) || f.GetValue(o) != null || typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsValueType) continue;
                Type t = f.FieldType;
                object v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Create(t);
                if (!t.IsArray && t != typeof(string) && !(v is IList)) InitSerializedFields(v, depth + 1);
                f.SetValue(o, v);
            }
        }

        static object Create(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return FormatterServices.GetUninitializedObject(t);
            }
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in FieldsToCopy(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, depth));
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object r) ? r : o;
            if (v is Events.UnityEventBase ev) return ev.CloneFor(x => x is Object xo && map.TryGetValue(xo, out Object xr) ? xr : x);
            Type t = v.GetType();
            if (t.IsValueType || v is string || v is Delegate || depth > 8) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) n.Add(Copy(e, map, depth + 1));
                return n;
            }
            if (!IsEngine(t) && !IsSerializableType(t)) return v;
            object copy = Create(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        // Engine stand-in types copy all their state; game types copy only what Unity serializes.
        static FieldInfo[] FieldsToCopy(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (IsEngine(t) ? !f.IsLiteral : IsSerializedField(f)) list.Add(f);
                }
            }
            return s_Fields[type] = list.ToArray();
        }

        static bool IsCoreBase(Type t) =>
            t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) ||
            t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(ValueType);

        static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;

        // Unity's rule: public or [SerializeField], not static, const, readonly or [NonSerialized], of a serializable type.
        internal static bool IsSerializedField(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType);

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElementType(t.GetGenericArguments()[0]);
            if (IsEngine(t)) return true;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            // Any struct outside System counts in this stub, unlike Unity, which serializes a
            // custom struct only when it is marked [Serializable].
            return t.IsValueType || t.IsSerializable;
        }

        static bool IsElementType(Type t) =>
            !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(t);

        // Fields JsonUtility reads and writes for a type (Unity's serialized fields, base classes first).
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType) chain.Insert(0, t);
            var list = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (IsSerializedField(f)) list.Add(f);
                }
            }
            return list;
        }
    }
}
