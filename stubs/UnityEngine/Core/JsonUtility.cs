// Stand-in for UnityEngine.JsonUtility with Unity's field rules (public fields and [SerializeField] private ones, no
// properties, no dictionaries, nested classes only if [Serializable], Object references left out; null strings and arrays
// written as "" and []), handed on to Newtonsoft.Json through a custom contract resolver.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            NullValueHandling = NullValueHandling.Include,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            FloatParseHandling = FloatParseHandling.Double,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            try { return JsonConvert.DeserializeObject(json, type, s_Settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            try { JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        sealed class UnityFieldResolver : DefaultContractResolver
        {
            static readonly HashSet<Type> s_Skip = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var chain = new List<Type>();
                for (var t = objectType; t != null && t != typeof(object) && !s_Skip.Contains(t); t = t.BaseType) chain.Insert(0, t);
                var result = new List<MemberInfo>();
                var names = new HashSet<string>();
                foreach (var t in chain)     // base class fields first, as Unity writes them
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                            && Serializable(f.FieldType) && names.Add(f.Name)) result.Add(f);
                return result;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.Ignored = false;
                var ft = ((FieldInfo)member).FieldType;
                if (ft == typeof(string) || ft.IsArray || IsList(ft))
                    p.ValueProvider = new NonNullProvider(p.ValueProvider, ft);
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (!objectType.IsAbstract && !objectType.IsInterface)
                {
                    c.DefaultCreatorNonPublic = false;
                    c.DefaultCreator = () =>
                    {
                        try { return Activator.CreateInstance(objectType, true); }
                        catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(objectType); }
                    };
                }
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    c.OnSerializingCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    c.OnDeserializedCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return c;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                // Unity types and the game's [Serializable] classes are plain field bags (no converters, no ISerializable).
                if (!objectType.IsPrimitive && !objectType.IsEnum && objectType != typeof(string) && !objectType.IsArray && !IsList(objectType)
                    && (objectType.Namespace ?? "").StartsWith("System") == false)
                    return CreateObjectContract(objectType);
                return base.CreateContract(objectType);
            }

            static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

            static bool Serializable(Type t)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
                if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
                if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
                if (IsList(t)) return Element(t.GetGenericArguments()[0]);
                if ((t.Namespace ?? "").StartsWith("System") || t.IsAbstract || t.IsInterface) return false;
                return t.IsSerializable || (t.IsValueType && t.Namespace == "UnityEngine");
            }
            static bool Element(Type t) { return !t.IsArray && !IsList(t) && Serializable(t); }
        }

        // Writes null strings, arrays and lists as Unity does: "" and [].
        sealed class NonNullProvider : IValueProvider
        {
            readonly IValueProvider m_Inner; readonly Type m_Type;
            public NonNullProvider(IValueProvider inner, Type type) { m_Inner = inner; m_Type = type; }
            public void SetValue(object target, object value) { m_Inner.SetValue(target, value); }
            public object GetValue(object target)
            {
                var v = m_Inner.GetValue(target);
                if (v != null) return v;
                if (m_Type == typeof(string)) return "";
                if (m_Type.IsArray) return Array.CreateInstance(m_Type.GetElementType(), 0);
                return Activator.CreateInstance(m_Type);
            }
        }
    }
}
