// Not an engine API: the host's loader of plain view files, standing in for the engine's prefab
// assets. A view file (JSON, under a Resources root, "<path>.json") holds one object tree:
//   { "name": "X", "active": true, "layer": "Touchable",
//     "components": [ { "type": "UILabel", "enabled": true, "fields": { "text": "Hello" } } ],
//     "children": [ ... ] }
// A field value is a JSON number, string (also enum names), bool, an array ([x, y, z] for vectors
// and colours, else a list or array field), or an object:
//   { "ref": "Child/Path" }            an object, transform or component of the view (path from the
//                                      view's root, "" for the root; "component" picks a type),
//   { "asset": "Resources/Path" }      an asset loaded through Resources,
//   { "target": "Path", "method": "M" } an EventDelegate calling M on a script of that object
//                                      ("args": ["Path", ...] passes those objects to M;
//                                      {"ref": "Path", "field": "name"} passes a member of one).
// The loaded view is a prefab (outside the scene); the game makes live copies with Instantiate.
// Missing art (textures, materials, sprites, sounds...) is a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

public static class ViewLoader
{
    const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static Dictionary<string, Type> typesByName;

    // The Resources.AssetLoader of the host.
    public static UnityEngine.Object Load(string path, Type type)
    {
        if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type))
        {
            string file = FindView(path);
            if (file == null)
            {
                return null;
            }
            // Each call reads and parses the file again and builds a new prefab, so two loads of
            // one path give two distinct objects. In Unity, repeated Resources.Load calls for one
            // path return the same loaded asset.
            GameObject view = LoadView(file, path);
            if (type == typeof(GameObject))
            {
                return view;
            }
            return view.GetComponent(type);
        }
        // Any type other than GameObject or a component gets a new blank asset from Placeholder,
        // whether or not anything exists at that path. Unity's Resources.Load returns null when
        // nothing is found, so missing art never shows up as null here.
        return Placeholder(path, type);
    }

    // A blank asset of the asked kind, for art that is not here.
    static UnityEngine.Object Placeholder(string path, Type type)
    {
        UnityEngine.Object asset = null;
        if (type == typeof(Texture2D) || type == typeof(Texture))
        {
            asset = new Texture2D(2, 2);
        }
        else if (type == typeof(Material))
        {
            asset = new Material((Shader)null);
        }
        else if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
        {
            asset = (UnityEngine.Object)Activator.CreateInstance(type);
        }
        if (asset != null)
        {
            asset.name = Path.GetFileName(path);
        }
        return asset;
    }

    static string FindView(string path)
    {
        foreach (string root in Resources.Roots)
        {
            string file = Path.Combine(root, path + ".json");
            if (File.Exists(file))
            {
                return file;
            }
        }
        return null;
    }

    public static GameObject LoadView(string file, string path)
    {
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
        {
            JsonElement rootElement = doc.RootElement;
            string name = rootElement.TryGetProperty("name", out JsonElement n) ? n.GetString() : Path.GetFileName(path);
            GameObject root = EngineLoop.CreatePrefab(name);
            List<(Component, JsonElement)> pending = new List<(Component, JsonElement)>();
            Fill(root, rootElement, pending, file);
            foreach ((Component c, JsonElement fields) in pending)
            {
                SetFields(c, fields, root, file);
            }
            return root;
        }
    }

    // Builds the object's components and children; fields are set once the whole tree stands, so
    // links may point anywhere in it.
    static void Fill(GameObject go, JsonElement e, List<(Component, JsonElement)> pending, string file)
    {
        if (e.TryGetProperty("active", out JsonElement active) && active.ValueKind == JsonValueKind.False)
        {
            go.SetActive(false);
        }
        if (e.TryGetProperty("layer", out JsonElement layer))
        {
            go.layer = LayerMask.NameToLayer(layer.GetString());
        }
        if (e.TryGetProperty("position", out JsonElement pos))
        {
            go.transform.localPosition = (Vector3)Convert(pos, typeof(Vector3), null, file);
        }
        if (e.TryGetProperty("components", out JsonElement comps))
        {
            foreach (JsonElement ce in comps.EnumerateArray())
            {
                string typeName = ce.GetProperty("type").GetString();
                Type type = FindType(typeName);
                if (type == null)
                {
                    throw new Exception(file + ": no component type " + typeName);
                }
                Component c = go.GetComponent(type);
                if (c == null || !(c is Transform))
                {
                    c = go.AddComponent(type);
                    InitSerialized(c);
                }
                if (ce.TryGetProperty("enabled", out JsonElement en) && en.ValueKind == JsonValueKind.False && c is Behaviour)
                {
                    ((Behaviour)c).enabled = false;
                }
                if (ce.TryGetProperty("fields", out JsonElement fields))
                {
                    pending.Add((c, fields));
                }
            }
        }
        if (e.TryGetProperty("children", out JsonElement children))
        {
            foreach (JsonElement ch in children.EnumerateArray())
            {
                GameObject child = new GameObject(ch.GetProperty("name").GetString());
                // Put under the view first, so that no script of it runs in the scene.
                child.transform.SetParent(go.transform, false);
                Fill(child, ch, pending, file);
            }
        }
    }

    // What the engine's deserializer leaves in a script's serialized fields that the data does not
    // set: empty lists, arrays and strings rather than null.
    public static void InitSerialized(Component c)
    {
        if (!(c is MonoBehaviour))
        {
            return;
        }
        // Only null strings, one-dimensional arrays and List<T> fields are filled. A null field
        // whose type is a plain [Serializable] class stays null here, whereas Unity's deserializer
        // gives such a field a new instance.
        for (Type t = c.GetType(); t != null && t.Assembly == typeof(GameManager).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(FieldFlags | BindingFlags.DeclaredOnly))
            {
                bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly;
                if (!serialized || f.GetValue(c) != null)
                {
                    continue;
                }
                Type ft = f.FieldType;
                if (ft == typeof(string))
                {
                    f.SetValue(c, "");
                }
                else if (ft.IsArray && ft.GetArrayRank() == 1)
                {
                    f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
        }
    }

    public static Type FindType(string name)
    {
        if (typesByName == null)
        {
            typesByName = new Dictionary<string, Type>();
            foreach (Assembly a in new[] { typeof(GameObject).Assembly, typeof(GameManager).Assembly })
            {
                foreach (Type t in a.GetTypes())
                {
                    if (typeof(UnityEngine.Object).IsAssignableFrom(t))
                    {
                        typesByName[t.FullName] = t;
                        typesByName.TryAdd(t.Name, t);
                    }
                }
            }
        }
        typesByName.TryGetValue(name, out Type found);
        return found;
    }

    static void SetFields(object target, JsonElement fields, GameObject root, string file)
    {
        foreach (JsonProperty p in fields.EnumerateObject())
        {
            Type memberType;
            Action<object> set;
            FieldInfo f = FindField(target.GetType(), p.Name);
            if (f != null)
            {
                memberType = f.FieldType;
                set = v => f.SetValue(target, v);
            }
            else
            {
                PropertyInfo prop = target.GetType().GetProperty(p.Name, FieldFlags);
                if (prop == null || !prop.CanWrite)
                {
                    throw new Exception(file + ": " + target.GetType().Name + " has no field " + p.Name);
                }
                memberType = prop.PropertyType;
                set = v => prop.SetValue(target, v);
            }
            set(Convert(p.Value, memberType, root, file));
        }
    }

    static FieldInfo FindField(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, FieldFlags | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return f;
            }
        }
        return null;
    }

    static object Convert(JsonElement v, Type type, GameObject root, string file)
    {
        if (v.ValueKind == JsonValueKind.Null)
        {
            return null;
        }
        if (type == typeof(string))
        {
            return v.GetString();
        }
        if (type == typeof(bool))
        {
            return v.GetBoolean();
        }
        if (type.IsEnum)
        {
            return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt64());
        }
        if (type.IsPrimitive || type == typeof(decimal))
        {
            return System.Convert.ChangeType(v.GetDouble(), type);
        }
        if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Vector4) || type == typeof(Color))
        {
            float[] a = v.EnumerateArray().Select(x => (float)x.GetDouble()).ToArray();
            float At(int i, float d) => i < a.Length ? a[i] : d;
            if (type == typeof(Vector3))
            {
                return new Vector3(At(0, 0), At(1, 0), At(2, 0));
            }
            if (type == typeof(Vector2))
            {
                return new Vector2(At(0, 0), At(1, 0));
            }
            if (type == typeof(Vector4))
            {
                return new Vector4(At(0, 0), At(1, 0), At(2, 0), At(3, 0));
            }
            return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
        }
        if (type == typeof(AnimationCurve))
        {
            // [[time, value], ...]
            List<Keyframe> keys = new List<Keyframe>();
            foreach (JsonElement k in v.EnumerateArray())
            {
                keys.Add(new Keyframe((float)k[0].GetDouble(), (float)k[1].GetDouble()));
            }
            return new AnimationCurve(keys.ToArray());
        }
        if (type == typeof(EventDelegate))
        {
            GameObject go = Find(root, v.GetProperty("target").GetString(), file);
            string method = v.GetProperty("method").GetString();
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb.GetType().GetMethod(method, FieldFlags) != null)
                {
                    EventDelegate ed = new EventDelegate(mb, method);
                    if (v.TryGetProperty("args", out JsonElement args))
                    {
                        int i = 0;
                        foreach (JsonElement arg in args.EnumerateArray())
                        {
                            JsonElement a = arg;
                            if (a.ValueKind == JsonValueKind.Object)
                            {
                                // { "ref": "Path", "field": "name" } passes that member of the object.
                                ed.parameters[i].field = a.GetProperty("field").GetString();
                                a = a.GetProperty("ref");
                            }
                            ed.parameters[i++].obj = Find(root, a.GetString(), file);
                        }
                    }
                    return ed;
                }
            }
            throw new Exception(file + ": no script with " + method + " on " + go.name);
        }
        if (v.ValueKind == JsonValueKind.Array)
        {
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (JsonElement x in v.EnumerateArray())
            {
                list.Add(Convert(x, element, root, file));
            }
            if (type.IsArray)
            {
                Array arr = Array.CreateInstance(element, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            return list;
        }
        if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("ref", out JsonElement r))
        {
            GameObject go = Find(root, r.GetString(), file);
            if (type == typeof(GameObject))
            {
                return go;
            }
            Type want = v.TryGetProperty("component", out JsonElement cn) ? FindType(cn.GetString()) : type;
            Component c = go.GetComponent(want);
            if (c == null)
            {
                throw new Exception(file + ": no " + want.Name + " on " + r.GetString());
            }
            return c;
        }
        if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("asset", out JsonElement asset))
        {
            return Resources.Load(asset.GetString(), type);
        }
        if (v.ValueKind == JsonValueKind.Object)
        {
            // A plain [Serializable] class: its fields one by one.
            object o = Activator.CreateInstance(type, true);
            SetFields(o, v, root, file);
            return o;
        }
        throw new Exception(file + ": cannot read " + v + " as " + type.Name);
    }

    static GameObject Find(GameObject root, string path, string file)
    {
        if (string.IsNullOrEmpty(path) || path == ".")
        {
            return root;
        }
        Transform t = root.transform.Find(path);
        if (t == null)
        {
            throw new Exception(file + ": no object " + path);
        }
        return t.gameObject;
    }
}
