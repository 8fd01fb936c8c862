// Stand-in for Unity (UnityEngine): JsonUtility over public and [SerializeField] fields of [Serializable] types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
            {
                WriteObject(w, obj, obj.GetType());
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            object obj = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            // Malformed text throws System.Text.Json's JsonException here, where Unity throws
            // ArgumentException.
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                ReadFields(doc.RootElement, objectToOverwrite, objectToOverwrite.GetType());
            }
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                var declared = new List<FieldInfo>();
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Supported(f.FieldType))
                    {
                        declared.Add(f);
                    }
                }
                list.InsertRange(0, declared);
            }
            return list;
        }

        static bool Supported(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum)
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Supported(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Supported(t.GetGenericArguments()[0]);
            }
            // Fields of UnityEngine.Object types are left out here. Unity writes them as instance
            // IDs.
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static void WriteObject(Utf8JsonWriter w, object obj, Type type)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(type))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t)
        {
            if (t == typeof(string))
            {
                w.WriteStringValue((string)v ?? "");
            }
            else if (t == typeof(bool))
            {
                w.WriteBooleanValue((bool)v);
            }
            else if (t.IsEnum)
            {
                w.WriteNumberValue(Convert.ToInt64(v));
            }
            else if (t == typeof(float))
            {
                w.WriteRawValue(((float)v).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (t == typeof(double))
            {
                w.WriteRawValue(((double)v).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (t == typeof(char))
            {
                w.WriteNumberValue((char)v);
            }
            else if (t.IsPrimitive)
            {
                w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture));
            }
            else if (t.IsArray || t.IsGenericType)
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null)
                {
                    foreach (object item in (IEnumerable)v)
                    {
                        WriteValue(w, item, e);
                    }
                }
                w.WriteEndArray();
            }
            else
            {
                WriteObject(w, v ?? Activator.CreateInstance(t, true), t);
            }
        }

        static void ReadFields(JsonElement e, object obj, Type type)
        {
            if (e.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            foreach (FieldInfo f in Fields(type))
            {
                if (e.TryGetProperty(f.Name, out JsonElement p))
                {
                    f.SetValue(obj, ReadValue(p, f.FieldType, f.GetValue(obj)));
                }
            }
        }

        static object ReadValue(JsonElement e, Type t, object current)
        {
            if (t == typeof(string))
            {
                return e.ValueKind == JsonValueKind.String ? e.GetString() : current;
            }
            if (t == typeof(bool))
            {
                return e.ValueKind == JsonValueKind.True;
            }
            if (t.IsEnum)
            {
                return Enum.ToObject(t, e.GetInt64());
            }
            if (t == typeof(char))
            {
                return (char)e.GetInt32();
            }
            if (t.IsPrimitive)
            {
                return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            }
            if (t.IsArray || t.IsGenericType)
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                if (e.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        items.Add(ReadValue(item, et, et.IsValueType ? Activator.CreateInstance(et) : null));
                    }
                }
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        a.SetValue(items[i], i);
                    }
                    return a;
                }
                var list = (IList)Activator.CreateInstance(t);
                items.ForEach(i => list.Add(i));
                return list;
            }
            object obj = current ?? Activator.CreateInstance(t, true);
            ReadFields(e, obj, t);
            return obj;
        }
    }
}
