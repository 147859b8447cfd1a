// Stand-in for MiniJSON's Json class: reads JSON text into plain values (Dictionary<string, object>,
// List<object>, string, long, double, bool, null) and writes such values back, handing the
// parsing and writing on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>The value that the text holds, or null when the text is empty or not valid JSON.</summary>
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                using (var doc = JsonDocument.Parse(json))
                {
                    return ToPlain(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>JSON text for dictionaries, lists, strings, numbers, bools and null; anything else is written as its ToString().</summary>
        public static string Serialize(object obj)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream))
                {
                    Write(writer, obj);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        static object ToPlain(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject())
                    {
                        dict[p.Name] = ToPlain(p.Value);
                    }
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in e.EnumerateArray())
                    {
                        list.Add(ToPlain(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    // Whole numbers come back as long, the others as double.
                    string raw = e.GetRawText();
                    long l;
                    // A whole number beyond long's range comes back here as a double. MiniJSON's
                    // long parse gives 0 for it.
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l))
                    {
                        return l;
                    }
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        static void Write(Utf8JsonWriter w, object value)
        {
            switch (value)
            {
                case null:
                    w.WriteNullValue();
                    break;
                case string s:
                    w.WriteStringValue(s);
                    break;
                case bool b:
                    w.WriteBooleanValue(b);
                    break;
                case char c:
                    w.WriteStringValue(c.ToString());
                    break;
                case IDictionary dict:
                    w.WriteStartObject();
                    foreach (DictionaryEntry entry in dict)
                    {
                        w.WritePropertyName(entry.Key.ToString());
                        Write(w, entry.Value);
                    }
                    w.WriteEndObject();
                    break;
                case IList list:
                    w.WriteStartArray();
                    foreach (var item in list)
                    {
                        Write(w, item);
                    }
                    w.WriteEndArray();
                    break;
                case float f:
                    // MiniJSON writes NaN and the infinities bare, as ToString("R") gives them,
                    // without the quotes added here.
                    if (float.IsFinite(f))
                    {
                        w.WriteNumberValue(f);
                    }
                    else
                    {
                        // NaN and the infinities have no JSON number, so they are written as text.
                        w.WriteStringValue(f.ToString(CultureInfo.InvariantCulture));
                    }
                    break;
                case double d:
                    if (double.IsFinite(d))
                    {
                        w.WriteNumberValue(d);
                    }
                    else
                    {
                        w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
                    }
                    break;
                case decimal m:
                    w.WriteNumberValue(m);
                    break;
                case ulong ul:
                    w.WriteNumberValue(ul);
                    break;
                case sbyte or byte or short or ushort or int or uint or long:
                    w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    break;
                default:
                    w.WriteStringValue(value.ToString());
                    break;
            }
        }
    }
}
