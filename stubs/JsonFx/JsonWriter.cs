// Stand-in for JsonFx.Json's JsonWriter (JsonFx 1.x): writes public fields/properties by name with System.Text.Json's Utf8JsonWriter.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace JsonFx.Json
{
    public class JsonWriter
    {
        static readonly JsonWriterOptions Options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true };

        public static string Serialize(object value)
        {
            using (var ms = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(ms, Options)) Write(w, value, 0);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        static void Write(Utf8JsonWriter w, object v, int depth)
        {
            if (depth > 64) throw new InvalidOperationException("JsonWriter: nesting too deep (cycle?) at " + v.GetType().Name);
            switch (v)
            {
                case null: w.WriteNullValue(); return;
                case string s: w.WriteStringValue(s); return;
                case char c: w.WriteStringValue(c.ToString()); return;
                case bool b: w.WriteBooleanValue(b); return;
                case Enum en: w.WriteStringValue(en.ToString()); return;   // enums as names, as JsonFx does
                case float f: if (float.IsFinite(f)) w.WriteNumberValue(f); else w.WriteNullValue(); return;
                case double d: if (double.IsFinite(d)) w.WriteNumberValue(d); else w.WriteNullValue(); return;
                case decimal m: w.WriteNumberValue(m); return;
                case ulong ul: w.WriteNumberValue(ul); return;
                case sbyte or byte or short or ushort or int or uint or long: w.WriteNumberValue(System.Convert.ToInt64(v, CultureInfo.InvariantCulture)); return;
                case DateTime dt: w.WriteStringValue(dt.ToString("o", CultureInfo.InvariantCulture)); return;
                case Guid or TimeSpan or Uri: w.WriteStringValue(v.ToString()); return;
                case IDictionary dict:
                    w.WriteStartObject();
                    foreach (DictionaryEntry de in dict)
                    {
                        w.WritePropertyName(System.Convert.ToString(de.Key, CultureInfo.InvariantCulture));
                        Write(w, de.Value, depth + 1);
                    }
                    w.WriteEndObject();
                    return;
                case IEnumerable list:
                    w.WriteStartArray();
                    foreach (var item in list) Write(w, item, depth + 1);
                    w.WriteEndArray();
                    return;
            }
            w.WriteStartObject();
            // Every member from the map is written under its declared name, with no attribute
            // checks, unlike JsonFx, whose writer also applies JsonName and JsonIgnore.
            foreach (var m in JsonReader.MemberMap(v.GetType()).Values)
            {
                w.WritePropertyName(m.Name);
                Write(w, m is FieldInfo fi ? fi.GetValue(v) : ((PropertyInfo)m).GetValue(v), depth + 1);
            }
            w.WriteEndObject();
        }
    }
}
