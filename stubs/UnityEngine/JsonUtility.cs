// Stand-in for Unity's JsonUtility, through Newtonsoft.Json with Unity's field rules: public fields and
// [SerializeField] fields, no properties, [NonSerialized] left out; a null string, list or [Serializable]
// class is written as "", [] or an object with its defaults, as Unity writes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using (System.IO.StringWriter text = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            using (JsonTextWriter writer = new JsonTextWriter(text) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
            {
                // An array, list or primitive passed in directly is written here the way
                // Newtonsoft writes it, while Unity supports only an object at the top level.
                JsonSerializer.Create(settings).Serialize(writer, obj);
                return text.ToString();
            }
        }

        public static T FromJson<T>(string json)
        {
            T obj = (T)Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }

        class UnityFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> fields = new List<MemberInfo>();
                for (Type type = objectType; type != null && type != typeof(object); type = type.BaseType)
                {
                    // Fields of UnityEngine.Object types are left out here, while Unity writes
                    // them as instance IDs. Dictionary, object and interface fields pass this
                    // filter, so Newtonsoft writes them, while Unity skips them.
                    fields.InsertRange(0, type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !f.IsNotSerialized
                            && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !typeof(Object).IsAssignableFrom(f.FieldType)));
                }
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                property.ValueProvider = new DefaultWhenNull(property.ValueProvider, ((FieldInfo)member).FieldType);
                return property;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                JsonContract contract = base.CreateContract(objectType);
                if (contract is JsonObjectContract objectContract && objectContract.DefaultCreator == null)
                {
                    objectContract.DefaultCreator = () => Activator.CreateInstance(objectType, true);
                }
                return contract;
            }
        }

        class DefaultWhenNull : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;

            public DefaultWhenNull(IValueProvider inner, Type type)
            {
                this.inner = inner;
                this.type = type;
            }

            public void SetValue(object target, object value) { inner.SetValue(target, value); }

            public object GetValue(object target)
            {
                object value = inner.GetValue(target);
                if (value != null) return value;
                if (type == typeof(string)) return "";
                if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
                if (typeof(IList).IsAssignableFrom(type) || type.IsDefined(typeof(SerializableAttribute), false))
                {
                    return Activator.CreateInstance(type, true);
                }
                return null;
            }
        }
    }
}
