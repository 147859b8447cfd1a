// Stand-in for UnityEngine.Resources, ResourceRequest and TextAsset: a TextAsset is read from a file
// under one of Resources.Roots (Unity-style path without extension, any extension); every other
// kind of asset comes from Resources.AssetLoader, which the host sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        // Folders that play the part of the project's Resources folders, searched in order.
        public static List<string> Roots = new List<string>();

        // Makes any asset that is not a TextAsset file (prefabs, textures, materials ...):
        // given the path and the type asked for, it answers the asset or null.
        public static Func<string, Type, Object> AssetLoader;

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // The same path and type answer the same object, as long as it is not destroyed.
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (loaded.TryGetValue((path, systemTypeInstance), out asset) && asset)
            {
                return asset;
            }
            asset = Find(path, systemTypeInstance);
            if (asset)
            {
                loaded[(path, systemTypeInstance)] = asset;
            }
            return asset;
        }

        static Object Find(string path, Type type)
        {
            if (type != typeof(TextAsset) && AssetLoader != null)
            {
                Object asset = AssetLoader(path, type);
                if (asset && type.IsInstanceOfType(asset))
                {
                    return asset;
                }
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FindFile(path);
                if (file != null)
                {
                    TextAsset text = new TextAsset(File.ReadAllBytes(file));
                    text.name = Path.GetFileName(path);
                    return text;
                }
            }
            return null;
        }

        // The first file under a root whose path, less its extension, is the asked path.
        static string FindFile(string path)
        {
            string folder = Path.GetDirectoryName(path) ?? "";
            string fileName = Path.GetFileName(path);
            foreach (string root in Roots)
            {
                string dir = Path.Combine(root, folder);
                if (!Directory.Exists(dir))
                {
                    continue;
                }
                foreach (string file in Directory.GetFiles(dir, fileName + ".*"))
                {
                    if (Path.GetFileNameWithoutExtension(file) == fileName && !file.EndsWith(".meta"))
                    {
                        return file;
                    }
                }
            }
            return null;
        }

        // The asset is looked up at the start of the next frame.
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            EngineLoop.CompleteNextFrame(request, delegate
            {
                request.asset = Load(path, type);
            });
            return request;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public byte[] bytes
        {
            get { return data; }
        }

        // The bytes read as UTF-8, without a leading byte-order mark.
        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
