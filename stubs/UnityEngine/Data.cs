/*
 * Stand-in for the engine's saved preferences (kept in a file the host names) and for JsonUtility,
 * with the engine's rules (public and [SerializeField] fields, [NonSerialized] and properties
 * skipped, nested classes only when [Serializable], no parameterless constructor needed), handing
 * the JSON itself on to Newtonsoft.Json.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        // Called by the host: preferences are read from and written to this file.
        public static void UseFile(string path)
        {
            // Before UseFile, values live only in memory and are never written, while Unity keeps
            // them on the device between runs.
            file = path;
            values = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        public static string GetString(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
            // Every SetString and DeleteKey rewrites the whole file at once, with no public Save,
            // while Unity holds changes in memory until PlayerPrefs.Save or quitting.
            Save();
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
            Save();
        }

        static void Save()
        {
            if (file != null) File.WriteAllText(file, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new EngineContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }

        internal class EngineContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (IsSerialized(f)) members.Add(f);
                    }
                }
                return members;
            }

            internal static bool IsSerialized(FieldInfo f)
            {
                if (f.GetCustomAttribute<NonSerializedAttribute>() != null || f.IsInitOnly) return false;
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
                return IsSerializableType(f.FieldType);
            }

            static bool IsSerializableType(Type type)
            {
                if (type.IsArray) return IsSerializableType(type.GetElementType());
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(type.GetGenericArguments()[0]);
                if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
                if (type.Namespace == "UnityEngine") return type.IsValueType;
                if (type.IsGenericType) return false;
                return type.GetCustomAttribute<SerializableAttribute>() != null;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (objectType.GetConstructor(Type.EmptyTypes) == null)
                {
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }
        }
    }
}
