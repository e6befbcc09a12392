// Stand-in for UnityEngine.JsonUtility: Unity's serialized fields to and from Newtonsoft.Json tokens; an object reference reads a Resources path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    // Newtonsoft types appear only inside method bodies, so a build without the package still binds every declaration.
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var token = (Newtonsoft.Json.Linq.JToken)Fields(obj, obj.GetType());
            return token.ToString(prettyPrint ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            object obj = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            // Malformed JSON throws Newtonsoft's JsonReaderException here, where Unity throws
            // ArgumentException.
            Populate(Newtonsoft.Json.Linq.JObject.Parse(json), objectToOverwrite);
        }

        static object Fields(object obj, Type type)
        {
            var o = new Newtonsoft.Json.Linq.JObject();
            foreach (FieldInfo f in Cloner.SerializedFields(type)) o[f.Name] = (Newtonsoft.Json.Linq.JToken)ToToken(f.GetValue(obj));
            return o;
        }

        static object ToToken(object v)
        {
            switch (v)
            {
                case null:
                    return Newtonsoft.Json.Linq.JValue.CreateNull();
                case Object o:
                    return new Newtonsoft.Json.Linq.JObject { ["instanceID"] = o.GetInstanceID() };
                case Enum e:
                    return new Newtonsoft.Json.Linq.JValue(Convert.ToInt64(e, CultureInfo.InvariantCulture));
                case string _:
                case bool _:
                case char _:
                    return new Newtonsoft.Json.Linq.JValue(v);
                case IList list:
                    var a = new Newtonsoft.Json.Linq.JArray();
                    foreach (object e in list) a.Add((Newtonsoft.Json.Linq.JToken)ToToken(e));
                    return a;
            }
            return v.GetType().IsPrimitive ? new Newtonsoft.Json.Linq.JValue(v) : Fields(v, v.GetType());
        }

        static void Populate(object token, object target)
        {
            var o = (Newtonsoft.Json.Linq.JObject)token;
            foreach (FieldInfo f in Cloner.SerializedFields(target.GetType()))
            {
                if (o.TryGetValue(f.Name, out Newtonsoft.Json.Linq.JToken t)) f.SetValue(target, FromToken(t, f.FieldType));
            }
        }

        static object FromToken(object token, Type type)
        {
            var t = (Newtonsoft.Json.Linq.JToken)token;
            if (typeof(Object).IsAssignableFrom(type))
            {
                // Only a string, read as a Resources path, gives an object here. The instanceID
                // form that ToJson writes gives null, while Unity resolves it.
                return t.Type == Newtonsoft.Json.Linq.JTokenType.String ? Resources.Load((string)t, type) : null;
            }
            if (t.Type == Newtonsoft.Json.Linq.JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return t.ToObject(type);
            if (type.IsArray)
            {
                var items = (Newtonsoft.Json.Linq.JArray)t;
                Array a = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(FromToken(items[i], type.GetElementType()), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (Newtonsoft.Json.Linq.JToken item in (Newtonsoft.Json.Linq.JArray)t) list.Add(FromToken(item, type.GetGenericArguments()[0]));
                return list;
            }
            object obj = Activator.CreateInstance(type, true);
            Populate(t, obj);
            return obj;
        }
    }
}
