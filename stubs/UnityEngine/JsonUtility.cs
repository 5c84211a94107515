// Stand-in for the Unity engine: JsonUtility over public and [SerializeField] fields (never properties),
// handed on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4 }))
                WriteObject(w, obj, obj.GetType());
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            JsonNode node = JsonNode.Parse(json);
            if (!(node is JsonObject o)) throw new ArgumentException("JSON must represent an object type.");
            // Any type with a parameterless constructor is built here, MonoBehaviour and
            // ScriptableObject included, whereas Unity's FromJson refuses to create such types and
            // throws.
            object obj = Activator.CreateInstance(type, true);
            return ReadObject(o, type, obj);
        }

        // Serialized fields, base class first.
        static List<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                chain.Insert(0, t);
            var fields = new List<FieldInfo>();
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (Supported(f.FieldType, true)) fields.Add(f);
                }
            return fields;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool Supported(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (allowCollection && t.IsArray && t.GetArrayRank() == 1) return Supported(t.GetElementType(), false);
            if (allowCollection && IsList(t)) return Supported(t.GetGenericArguments()[0], false);
            if (t.IsArray || t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (typeof(Object).IsAssignableFrom(t)) return false;
            // The engine's own structs (vectors, colours) and [Serializable] classes and structs.
            return t.IsValueType && t.Assembly == typeof(JsonUtility).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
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
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(char)) w.WriteNumberValue((char)v);
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t.IsArray || IsList(t))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null) foreach (object e in (IEnumerable)v) WriteValue(w, e, et);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? Activator.CreateInstance(t, true), t);
        }

        static object ReadObject(JsonObject o, Type type, object obj)
        {
            foreach (FieldInfo f in Fields(type))
                if (o.TryGetPropertyValue(f.Name, out JsonNode n) && n != null)
                    f.SetValue(obj, ReadValue(n, f.FieldType, f.GetValue(obj)));
            return obj;
        }

        // An array or List<> of type t holding items; the prefab reader builds its lists so too.
        internal static object ToCollection(Type t, Type et, List<object> items)
        {
            if (t.IsArray)
            {
                Array a = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            var list = (IList)Activator.CreateInstance(t);
            foreach (object e in items) list.Add(e);
            return list;
        }

        static object ReadValue(JsonNode n, Type t, object existing)
        {
            if (t.IsArray || IsList(t))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                if (n is JsonArray arr)
                    foreach (JsonNode e in arr) items.Add(e == null ? Default(et) : ReadValue(e, et, null));
                return ToCollection(t, et, items);
            }
            if (n is JsonObject o)
                return ReadObject(o, t, existing ?? Activator.CreateInstance(t, true));

            JsonElement el = n.GetValue<JsonElement>();
            if (t == typeof(string)) return el.ValueKind == JsonValueKind.String ? el.GetString() : el.GetRawText();
            if (t == typeof(bool)) return el.ValueKind == JsonValueKind.True;
            if (el.ValueKind == JsonValueKind.String)
                return t.IsEnum ? Enum.Parse(t, el.GetString()) : Convert.ChangeType(el.GetString(), t, System.Globalization.CultureInfo.InvariantCulture);
            if (t.IsEnum) return Enum.ToObject(t, el.GetInt64());
            if (t == typeof(float)) return el.GetSingle();
            if (t == typeof(double)) return el.GetDouble();
            if (el.TryGetInt64(out long l)) return Convert.ChangeType(l, t);
            return Convert.ChangeType(el.GetDouble(), t);
        }

        static object Default(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;
    }
}
