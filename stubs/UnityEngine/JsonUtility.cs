// Stand-in for Unity's JsonUtility, on Newtonsoft.Json with Unity's rules: serialized fields only, no properties, enums as numbers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, Formatting.None, settings);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json))
                JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }

        sealed class UnityContractResolver : DefaultContractResolver
        {
            public UnityContractResolver() => IgnoreSerializableInterface = true;

            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                Serializer.SerializedFields(objectType).Cast<MemberInfo>().ToList();

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                if (contract.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                return contract;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                var type = ((FieldInfo)member).FieldType;
                property.Readable = property.Writable = true;
                property.ValueProvider = new UnityValueProvider(property.ValueProvider, type);
                if (typeof(Object).IsAssignableFrom(type))
                    property.Converter = ObjectReference.Instance;
                else if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()) ||
                         type.IsGenericType && typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0]))
                    property.ItemConverter = ObjectReference.Instance;
                return property;
            }
        }

        // As Unity writes them: a null string is "", a null list or array is empty, a null serializable class is a new one.
        sealed class UnityValueProvider : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;

            public UnityValueProvider(IValueProvider inner, Type type)
            {
                this.inner = inner;
                this.type = type;
            }

            public void SetValue(object target, object value) => inner.SetValue(target, value);

            public object GetValue(object target)
            {
                var value = inner.GetValue(target);
                if (value != null || typeof(Object).IsAssignableFrom(type) || type.IsValueType)
                    return value;
                if (type == typeof(string))
                    return "";
                if (type.IsArray)
                    return Array.CreateInstance(type.GetElementType(), 0);
                if (type.IsGenericType)
                    return Activator.CreateInstance(type);
                // A class that can reach its own type through its fields is written as null here,
                // where Unity nests fresh instances down to its serialization depth limit.
                return Refers(type, type, 0) ? null : Serializer.New(type);
            }

            static bool Refers(Type from, Type to, int depth) => depth < 8 && Serializer.SerializedFields(from).Any(f =>
            {
                var t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
                return t == to || (!t.IsPrimitive && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && Refers(t, to, depth + 1));
            });
        }

        // References to engine objects are written as {"instanceID":n}; reading keeps the object that is there.
        sealed class ObjectReference : JsonConverter
        {
            public static readonly ObjectReference Instance = new ObjectReference();

            public override bool CanConvert(Type objectType) => true;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
                new JObject { ["instanceID"] = value is Object o && o != null ? o.GetInstanceID() : 0 }.WriteTo(writer);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                reader.Skip();
                return existingValue;
            }
        }
    }
}
