// Stand-in for JsonFx.Json's JsonReader (JsonFx 1.x): parses with System.Text.Json and maps public fields/properties by name.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace JsonFx.Json
{
    public class JsonDeserializationException : Exception
    {
        public JsonDeserializationException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class JsonReader
    {
        static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
        static readonly ConcurrentDictionary<Type, Dictionary<string, MemberInfo>> Maps = new ConcurrentDictionary<Type, Dictionary<string, MemberInfo>>();

        public static T Deserialize<T>(string value)
        {
            if (value == null) return default(T);
            value = value.TrimEnd('\0', ' ', '\t', '\r', '\n');
            if (value.Length == 0) return default(T);
            try
            {
                using (var doc = JsonDocument.Parse(value, Options))
                    return (T)Convert(doc.RootElement, typeof(T));
            }
            catch (JsonDeserializationException) { throw; }
            catch (Exception e) { throw new JsonDeserializationException("JSON to " + typeof(T).Name + ": " + e.Message, e); }
        }

        static object Convert(JsonElement e, Type t)
        {
            if (t == typeof(object)) return Untyped(e);
            Type under = Nullable.GetUnderlyingType(t);
            if (e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined)
                return t.IsValueType && under == null ? Activator.CreateInstance(t) : null;
            if (under != null) t = under;
            if (t == typeof(string))
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t.IsEnum)
                return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, e.GetInt64()) : Enum.Parse(t, e.GetString(), true);
            if (t == typeof(bool))
                return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0)
                    || (e.ValueKind == JsonValueKind.String && (e.GetString() == "1" || string.Equals(e.GetString(), "true", StringComparison.OrdinalIgnoreCase)));
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (e.ValueKind == JsonValueKind.String) return System.Convert.ChangeType(e.GetString(), t, CultureInfo.InvariantCulture);
                if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) return System.Convert.ChangeType(e.ValueKind == JsonValueKind.True, t);
                if (e.TryGetInt64(out long l)) return System.Convert.ChangeType(l, t, CultureInfo.InvariantCulture);
                if (e.TryGetUInt64(out ulong ul)) return System.Convert.ChangeType(ul, t, CultureInfo.InvariantCulture);
                if (t == typeof(decimal)) return e.GetDecimal();
                return System.Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            }
            if (t == typeof(DateTime)) return DateTime.Parse(e.GetString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                Expect(e, JsonValueKind.Array, t);
                var arr = Array.CreateInstance(et, e.GetArrayLength());
                int i = 0;
                foreach (var item in e.EnumerateArray()) arr.SetValue(Convert(item, et), i++);
                return arr;
            }
            Type dictIf = Generic(t, typeof(IDictionary<,>));
            if (dictIf != null)
            {
                Expect(e, JsonValueKind.Object, t);
                Type kt = dictIf.GetGenericArguments()[0], vt = dictIf.GetGenericArguments()[1];
                var dict = (IDictionary)New(t.IsInterface ? typeof(Dictionary<,>).MakeGenericType(kt, vt) : t);
                foreach (var p in e.EnumerateObject())
                {
                    object key = kt == typeof(string) ? p.Name : kt.IsEnum ? Enum.Parse(kt, p.Name, true) : System.Convert.ChangeType(p.Name, kt, CultureInfo.InvariantCulture);
                    dict[key] = Convert(p.Value, vt);
                }
                return dict;
            }
            Type listIf = Generic(t, typeof(IList<>));
            if (listIf != null)
            {
                Expect(e, JsonValueKind.Array, t);
                Type et = listIf.GetGenericArguments()[0];
                var list = (IList)New(t.IsInterface ? typeof(List<>).MakeGenericType(et) : t);
                foreach (var item in e.EnumerateArray()) list.Add(Convert(item, et));
                return list;
            }
            Expect(e, JsonValueKind.Object, t);
            object obj = New(t);
            var map = Maps.GetOrAdd(t, MemberMap);
            foreach (var p in e.EnumerateObject())
            {
                if (!map.TryGetValue(p.Name, out MemberInfo m)) continue;   // unknown members are ignored
                if (m is FieldInfo f) f.SetValue(obj, Convert(p.Value, f.FieldType));
                else { var pi = (PropertyInfo)m; pi.SetValue(obj, Convert(p.Value, pi.PropertyType)); }
            }
            return obj;
        }

        static void Expect(JsonElement e, JsonValueKind kind, Type t)
        {
            if (e.ValueKind != kind) throw new JsonDeserializationException("expected " + kind + " for " + t.Name + ", got " + e.ValueKind);
        }

        static object New(Type t) => t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);

        static Type Generic(Type t, Type def)
        {
            if (t.IsGenericType && t.GetGenericTypeDefinition() == def) return t;
            foreach (var i in t.GetInterfaces()) if (i.IsGenericType && i.GetGenericTypeDefinition() == def) return i;
            return null;
        }

        // Public instance fields (not read-only) and public get/set properties, by declared name.
        internal static Dictionary<string, MemberInfo> MemberMap(Type t)
        {
            // Member attributes such as JsonName and JsonIgnore are never read here, unlike
            // JsonFx, which renames or skips members by them. So JSON keys must match the declared
            // C# names exactly.
            var map = new Dictionary<string, MemberInfo>();
            foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (!f.IsInitOnly) map[f.Name] = f;
            foreach (var p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0 && !map.ContainsKey(p.Name)) map[p.Name] = p;
            return map;
        }

        // Untyped values: objects become Dictionary<string, object>, arrays object[], whole numbers int (or long), others double.
        static object Untyped(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) d[p.Name] = Untyped(p.Value);
                    return d;
                case JsonValueKind.Array:
                    var a = new object[e.GetArrayLength()];
                    int i = 0;
                    foreach (var item in e.EnumerateArray()) a[i++] = Untyped(item);
                    return a;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    if (e.TryGetInt32(out int n)) return n;
                    if (e.TryGetInt64(out long l)) return l;
                    return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
