// Not an engine API: the host's maker of the game's blueprint data files. The game reads its tables
// as one Thrift struct in binary (e.g. Resources "Blueprint/Tables"); this writes that file from a
// plain JSON source beside it, and the other "*.source.json" files there (one a part of the game),
// whose records are added. Every table of the struct is present with empty records unless a
// source gives some:
//   { "Constant": { "Records": { "ChatTextLengthMax": { "Value": "40" } } } }
// Map keys are enum names or numbers; fields are the struct's property names.
//   Player --make-data QuavaRix.Blueprint.Tables src/Resources/Blueprint/Tables.source.json src/Resources/Blueprint/Tables.bytes
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;
using Thrift.Protocol;
using Thrift.Transport;

public static class DataMaker
{
    public static int Make(string typeName, string source, string output)
    {
        Type type = typeof(GameManager).Assembly.GetType(typeName);
        if (type == null)
        {
            Console.Error.WriteLine("no type " + typeName);
            return 2;
        }
        object data = NewWithEmptyTables(type);
        foreach (string file in Sources(source))
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                Fill(data, doc.RootElement);
            }
        }
        Idl idl = Idl.Read(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(source)), FindIdlFolder()));
        using (FileStream stream = File.Create(output))
        {
            TProtocol op = new TBinaryProtocol(new TStreamTransport(null, stream));
            WriteTables(data, idl, op);
        }
        Console.WriteLine("wrote " + output);
        return 0;
    }

    // The generated Write leaves out empty collections, so a table with no records would read back
    // as null; an empty table is written here field by field, as the IDL describes it.
    static void WriteTables(object data, Idl idl, TProtocol op)
    {
        Type type = data.GetType();
        op.WriteStructBegin(new TStruct(type.Name));
        foreach (Idl.Field f in idl.Fields(type.FullName))
        {
            PropertyInfo p = type.GetProperty(f.Name);
            object table = p != null ? p.GetValue(data) : null;
            if (table == null)
            {
                continue;
            }
            op.WriteFieldBegin(new TField(f.Name, TType.Struct, f.Id));
            if (IsTablesStruct(table.GetType()))
            {
                // A struct of tables (the localized ones): its tables are written the same way.
                WriteTables(table, idl, op);
                op.WriteFieldEnd();
                continue;
            }
            bool hasRecords = false;
            foreach (PropertyInfo tp in table.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (tp.GetIndexParameters().Length == 0 && tp.GetValue(table) is ICollection c && c.Count > 0)
                {
                    hasRecords = true;
                }
            }
            if (hasRecords)
            {
                ((TBase)table).Write(op);
            }
            else
            {
                op.WriteStructBegin(new TStruct(table.GetType().Name));
                foreach (Idl.Field tf in idl.Fields(table.GetType().FullName))
                {
                    if (tf.Type.StartsWith("map<"))
                    {
                        string[] kv = Idl.Args(tf.Type);
                        op.WriteFieldBegin(new TField(tf.Name, TType.Map, tf.Id));
                        op.WriteMapBegin(new TMap(idl.TTypeOf(kv[0]), idl.TTypeOf(kv[1]), 0));
                        op.WriteMapEnd();
                        op.WriteFieldEnd();
                    }
                    else if (tf.Type.StartsWith("list<"))
                    {
                        op.WriteFieldBegin(new TField(tf.Name, TType.List, tf.Id));
                        op.WriteListBegin(new TList(idl.TTypeOf(Idl.Args(tf.Type)[0]), 0));
                        op.WriteListEnd();
                        op.WriteFieldEnd();
                    }
                }
                op.WriteFieldStop();
                op.WriteStructEnd();
            }
            op.WriteFieldEnd();
        }
        op.WriteFieldStop();
        op.WriteStructEnd();
    }

    // The IDL folder of the blueprint classes, from the Resources folder of the source.
    static string FindIdlFolder()
    {
        return Path.Combine("..", "..", "QuavaRix", "Blueprint");
    }

    // A struct whose properties are all tables (TBase), as Tables and L10N.Tables are.
    static bool IsTablesStruct(Type type)
    {
        foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (p.GetIndexParameters().Length == 0 && !typeof(TBase).IsAssignableFrom(p.PropertyType))
            {
                return false;
            }
        }
        return true;
    }

    // The struct with each struct-typed property set to a new one whose collections are empty.
    static object NewWithEmptyTables(Type type)
    {
        object data = Activator.CreateInstance(type);
        foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (p.CanWrite && p.GetIndexParameters().Length == 0 && IsTablesStruct(p.PropertyType))
            {
                p.SetValue(data, NewWithEmptyTables(p.PropertyType));
            }
            else if (p.CanWrite && p.GetIndexParameters().Length == 0 && typeof(TBase).IsAssignableFrom(p.PropertyType))
            {
                object table = Activator.CreateInstance(p.PropertyType);
                foreach (PropertyInfo tp in p.PropertyType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (tp.CanWrite && tp.GetIndexParameters().Length == 0 && typeof(ICollection).IsAssignableFrom(tp.PropertyType))
                    {
                        tp.SetValue(table, Activator.CreateInstance(tp.PropertyType));
                    }
                }
                p.SetValue(data, table);
            }
        }
        return data;
    }

    // The source, then the other "*.source.json" beside it (one a part of the game) by name: each
    // adds its records to the tables.
    static List<string> Sources(string source)
    {
        List<string> files = new List<string> { Path.GetFullPath(source) };
        List<string> parts = new List<string>(Directory.GetFiles(Path.GetDirectoryName(files[0]), "*.source.json"));
        parts.Sort(StringComparer.Ordinal);
        parts.Remove(files[0]);
        files.AddRange(parts);
        return files;
    }

    static void Fill(object target, JsonElement e)
    {
        foreach (JsonProperty jp in e.EnumerateObject())
        {
            PropertyInfo p = target.GetType().GetProperty(jp.Name, BindingFlags.Public | BindingFlags.Instance);
            if (p == null || p.GetIndexParameters().Length != 0)
            {
                throw new Exception(target.GetType().Name + " has no " + jp.Name);
            }
            object current = p.GetValue(target);
            if (jp.Value.ValueKind == JsonValueKind.Object && current is IDictionary records)
            {
                foreach (DictionaryEntry entry in (IDictionary)Convert(jp.Value, p.PropertyType))
                {
                    records[entry.Key] = entry.Value;
                }
            }
            else if (jp.Value.ValueKind == JsonValueKind.Object && current != null)
            {
                Fill(current, jp.Value);
                p.SetValue(target, current);
            }
            else
            {
                p.SetValue(target, Convert(jp.Value, p.PropertyType));
            }
        }
    }

    static object Convert(JsonElement v, Type type)
    {
        if (type == typeof(string))
        {
            return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
        }
        if (type == typeof(bool))
        {
            return v.GetBoolean();
        }
        if (type.IsEnum)
        {
            return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt64());
        }
        if (type.IsPrimitive)
        {
            return System.Convert.ChangeType(v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString()) : v.GetDouble(), type);
        }
        if (typeof(IDictionary).IsAssignableFrom(type))
        {
            Type[] args = type.GetGenericArguments();
            IDictionary map = (IDictionary)Activator.CreateInstance(type);
            foreach (JsonProperty jp in v.EnumerateObject())
            {
                object key = args[0].IsEnum ? Enum.Parse(args[0], jp.Name) : System.Convert.ChangeType(jp.Name, args[0]);
                map[key] = Convert(jp.Value, args[1]);
            }
            return map;
        }
        if (typeof(IList).IsAssignableFrom(type))
        {
            Type element = type.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(type);
            foreach (JsonElement x in v.EnumerateArray())
            {
                list.Add(Convert(x, element));
            }
            return list;
        }
        object o = Activator.CreateInstance(type);
        Fill(o, v);
        return o;
    }
}

// The little of the Thrift IDL files that the data maker needs: each struct's fields (id, type,
// name) by full name, and which names are enums.
public class Idl
{
    public class Field
    {
        public short Id;
        public string Type;
        public string Name;
    }

    readonly Dictionary<string, List<Field>> structs = new Dictionary<string, List<Field>>();
    readonly HashSet<string> enums = new HashSet<string>();
    readonly HashSet<string> structNames = new HashSet<string>();

    public static Idl Read(string folder)
    {
        Idl idl = new Idl();
        foreach (string file in Directory.GetFiles(folder, "*.thrift"))
        {
            string ns = "";
            string current = null;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                Match m;
                if ((m = Regex.Match(line, @"^namespace\s+csharp\s+([\w.]+)")).Success)
                {
                    ns = m.Groups[1].Value;
                }
                else if ((m = Regex.Match(line, @"^enum\s+(\w+)")).Success)
                {
                    idl.enums.Add(m.Groups[1].Value);
                }
                else if ((m = Regex.Match(line, @"^(struct|union|exception)\s+(\w+)")).Success)
                {
                    current = ns + "." + m.Groups[2].Value;
                    idl.structNames.Add(m.Groups[2].Value);
                    idl.structs[current] = new List<Field>();
                }
                else if (line.StartsWith("}"))
                {
                    current = null;
                }
                else if (current != null && (m = Regex.Match(line, @"^(\d+)\s*:\s*(?:required\s+|optional\s+)?(.+?)\s+(\w+)\s*(\(.*\))?\s*[,;]?$")).Success)
                {
                    idl.structs[current].Add(new Field { Id = short.Parse(m.Groups[1].Value), Type = m.Groups[2].Value.Replace(" ", ""), Name = m.Groups[3].Value });
                }
            }
        }
        return idl;
    }

    public List<Field> Fields(string fullName)
    {
        return structs.TryGetValue(fullName, out List<Field> fields) ? fields : new List<Field>();
    }

    // "map<i32,X>" gives "i32" and "X"; nested types keep their brackets.
    public static string[] Args(string type)
    {
        string inner = type.Substring(type.IndexOf('<') + 1, type.Length - type.IndexOf('<') - 2);
        int depth = 0;
        for (int i = 0; i < inner.Length; i++)
        {
            if (inner[i] == '<')
            {
                depth++;
            }
            else if (inner[i] == '>')
            {
                depth--;
            }
            else if (inner[i] == ',' && depth == 0)
            {
                return new[] { inner.Substring(0, i), inner.Substring(i + 1) };
            }
        }
        return new[] { inner };
    }

    public TType TTypeOf(string type)
    {
        switch (type)
        {
            case "bool": return TType.Bool;
            case "byte":
            case "i8": return TType.Byte;
            case "i16": return TType.I16;
            case "i32": return TType.I32;
            case "i64": return TType.I64;
            case "double": return TType.Double;
            case "string":
            case "binary": return TType.String;
        }
        if (type.StartsWith("map<"))
        {
            return TType.Map;
        }
        if (type.StartsWith("list<"))
        {
            return TType.List;
        }
        if (type.StartsWith("set<"))
        {
            return TType.Set;
        }
        if (enums.Contains(type))
        {
            return TType.I32;
        }
        return TType.Struct;
    }
}
