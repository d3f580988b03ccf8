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
        static Dictionary<string, object> prefs;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, object> Prefs => prefs ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
            : new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key, out object v) && v is long or int ? Convert.ToInt32(v) : defaultValue;

        public static void SetInt(string key, int value) => Prefs[key] = value;

        public static string GetString(string key, string defaultValue) => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void SetString(string key, string value) => Prefs[key] = value;

        /// <summary>
        /// Only this call writes the file; Unity also writes preferences to disk when the
        /// application quits, so here values set without a Save are lost.
        /// </summary>
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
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
