// Stand-in of the Unity engine's platform services: Application, Screen, SystemInfo, PlayerPrefs (a plain file whose
// path is a setting), Resources (files under a folder, by default Resources/ beside the program) and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { Android }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
        public static string identifier { get; set; } = "com.example.fleetbattle";
        public static string version { get; set; } = "1.0";
        /// <summary>
        /// Gives a fixed string, where Unity gives the version of the running engine.
        /// </summary>
        public static string unityVersion { get { return "stand-in"; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only prints the address to the console; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
        /// <summary>Answers at once with an identifier made from the device's.</summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback callback)
        {
            callback(new Guid(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier))).ToString(), true, "");
            return true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, settable numbers that are not read from any display, where Unity reports the real
        /// screen size.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Made from the host's machine name in lower case, where Unity gives an identifier of the
        /// device itself; two hosts with the same name get the same value.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName.ToLowerInvariant(); } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        /// <summary>
        /// A fixed value, where Unity reports the device's model.
        /// </summary>
        public static string deviceModel { get { return "host"; } }
    }

    /// <summary>Kept in a plain file, one "kind key value" a line, written on every change.</summary>
    public static class PlayerPrefs
    {
        static string file = "playerprefs.prefs";
        static Dictionary<string, object> values;

        public static string path { get { return file; } set { file = value; values = null; } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Unescape(p[1]), v = Unescape(p[2]);
                        values[key] = p[0] == "int" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "float" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        static void Set(string key, object value) { Values[key] = value; Save(); }
        static T Get<T>(string key, T def) { return Values.TryGetValue(key, out var v) && v is T t ? t : def; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save()
        {
            File.WriteAllLines(file, Values.Select(p => string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\t{2}",
                p.Value is int ? "int" : p.Value is float ? "float" : "string", Escape(p.Key), Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture)))));
        }
    }

    public static class Resources
    {
        public static string root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string name) where T : Object
        {
            var dir = Path.GetDirectoryName(Path.Combine(root, name));
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(name) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            // Every file found is read as text into a TextAsset, taking the first match by name
            // whatever its extension; for any T that a TextAsset is not, the cast gives null,
            // where Unity would load an asset of that type.
            return new TextAsset { text = File.ReadAllText(file), name = name } as T;
        }
    }

    internal static class Serialization
    {
        /// <summary>Public fields and [SerializeField] ones, as Unity serializes them.</summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            var t = f.FieldType;
            if (t.IsArray) t = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t));
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component); t = t.BaseType) chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)).Where(IsSerialized);
        }
    }

    /// <summary>Over the serialized fields of [Serializable] classes; references to engine objects are left out.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            using (var ms = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    WriteObject(w, obj);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        static void WriteObject(Utf8JsonWriter w, object obj)
        {
            w.WriteStartObject();
            foreach (var f in Serialization.Fields(obj.GetType()))
            {
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t)
        {
            // A null string comes out as "" and a null array or list as [], as in Unity, but a
            // null nested object is written as null, where Unity writes one with default field
            // values.
            if (v == null) { if (t == typeof(string)) w.WriteStringValue(""); else if (t.IsArray || typeof(IList).IsAssignableFrom(t)) { w.WriteStartArray(); w.WriteEndArray(); } else w.WriteNullValue(); return; }
            if (v is string s) w.WriteStringValue(s);
            else if (v is bool b) w.WriteBooleanValue(b);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt32(v));
            else if (v is float f) w.WriteNumberValue(f);
            else if (v is double d) w.WriteNumberValue(d);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (v is IList list)
            {
                w.WriteStartArray();
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                foreach (var item in list) WriteValue(w, item, et);
                w.WriteEndArray();
            }
            else WriteObject(w, v);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            var obj = Create(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object obj)
        {
            using (var doc = JsonDocument.Parse(json)) Fill(doc.RootElement, obj);
        }

        static object Create(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        static object Fill(JsonElement e, object obj)
        {
            if (e.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON parse error: an object was expected");
            foreach (var f in Serialization.Fields(obj.GetType()))
                if (!typeof(Object).IsAssignableFrom(f.FieldType) && e.TryGetProperty(f.Name, out var v))
                    f.SetValue(obj, Read(v, f.FieldType, f.GetValue(obj)));
            return obj;
        }

        static object Read(JsonElement e, Type t, object current)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? current : null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetInt32() != 0);
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt32());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = e.EnumerateArray().Select(x => typeof(Object).IsAssignableFrom(et) ? null : Read(x, et, null)).ToList();
                if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var i in items) list.Add(i);
                return list;
            }
            return Fill(e, current ?? Create(t));
        }
    }
}
