// Stand-in for UnityEngine.PlayerPrefs (a JSON file in Application.persistentDataPath) and JsonUtility (over Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, int> Ints => ints ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(FilePath))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => Ints.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value) => Ints[key] = value;

        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Ints, Formatting.Indented));
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new UnityFieldsResolver() };

        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, Settings);

        sealed class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var fields = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    fields.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType)));
                }
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }

            static bool Serializable(Type t)
            {
                if (t.IsArray)
                {
                    return Serializable(t.GetElementType());
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return Serializable(t.GetGenericArguments()[0]);
                }
                return !typeof(Object).IsAssignableFrom(t) && (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType);
            }
        }
    }
}
