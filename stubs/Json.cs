// Stand-in for Unity: JsonUtility with Unity's field rules, and the serialized-field rules Instantiate shares.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UseFields } }
        };

        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);

        static void UseFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (var f in Serialized.Fields(info.Type))
            {
                // UnityEngine.Object references fail IsData and are left out here; Unity's
                // JsonUtility writes them as instance IDs.
                if (!Serialized.IsData(f.FieldType)) continue;
                var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                // A null string gives "" and a null array or List an empty one, but a null
                // [Serializable] class field is written as null; Unity's serializer has no null
                // for such fields and writes an instance with default values.
                p.Get = o => f.GetValue(o) ?? Serialized.EmptyFor(f.FieldType);
                p.Set = (o, v) => f.SetValue(o, v);
                info.Properties.Add(p);
            }
            var type = info.Type;
            if (!type.IsAbstract && !type.IsInterface) info.CreateObject = () => Serialized.New(type);
        }
    }

    static class Serialized
    {
        static readonly Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static List<FieldInfo> Fields(Type type)
        {
            if (cache.TryGetValue(type, out var list)) return list;
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            list = new List<FieldInfo>();
            // Readonly fields pass this filter, so they take part in JSON and cloning here;
            // Unity's serializer skips readonly fields.
            foreach (var t in chain)
                foreach (var f in t.GetFields(Flags))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        list.Add(f);
            return cache[type] = list;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static bool IsPlain(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract
            && !t.IsGenericType && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t);

        internal static bool IsData(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsData(t.GetElementType());
            return IsList(t) ? IsData(t.GetGenericArguments()[0]) : IsPlain(t);
        }

        internal static object EmptyFor(Type t) =>
            t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : IsList(t) ? Activator.CreateInstance(t) : null;

        internal static object New(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (var f in Fields(source.GetType()))
                if (TryClone(f.GetValue(source), map, out var value)) f.SetValue(target, value);
        }

        static bool TryClone(object value, Dictionary<object, object> map, out object result)
        {
            result = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object o)
            {
                if (map.TryGetValue(o, out var clone)) result = clone;
                return true;
            }
            var type = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) { TryClone(array.GetValue(i), map, out var e); copy.SetValue(e, i); }
                result = copy;
                return true;
            }
            if (IsList(type))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) { TryClone(item, map, out var e); copy.Add(e); }
                result = copy;
                return true;
            }
            if (!IsPlain(type)) return false;
            result = New(type);
            CopyFields(value, result, map);
            return true;
        }
    }
}
