// Stand-in for UnityEngine.AssetBundle, AssetBundleRequest, Caching, Cache and Hash128. A bundle is a FOLDER read
// plainly: each file under it is one asset, named by its path relative to the folder in lower case with '/'
// (e.g. "assets/abs/gamedata/items.bytes"), and found by that name, that name less its extension, or its bare file
// name less its extension, in any case. A TextAsset is the file's bytes; every other kind of asset comes from
// Resources.AssetLoader (the host's), given the file's full path less its extension. There is no download cache:
// Caching is always ready and only keeps the settings made on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, string> files = new Dictionary<string, string>();
        private readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        private AssetBundle(string folder)
        {
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                if (!file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                {
                    files[Path.GetRelativePath(folder, file).Replace('\\', '/').ToLowerInvariant()] = file;
                }
            }
        }

        /// <summary>The bundle in the folder at path, or null (with an error logged) when there is none.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            AssetBundle bundle = new AssetBundle(path);
            bundle.name = Path.GetFileName(path);
            return bundle;
        }

        public string[] GetAllAssetNames()
        {
            string[] names = new string[files.Count];
            files.Keys.CopyTo(names, 0);
            return names;
        }

        public bool Contains(string name)
        {
            return FindFile(name) != null;
        }

        /// <summary>The asset of that name and type, or null; the same name and type give the same object.</summary>
        public Object LoadAsset(string name, Type type)
        {
            string file = FindFile(name);
            if (file == null)
            {
                return null;
            }
            Object asset;
            if (loaded.TryGetValue((file, type), out asset) && asset)
            {
                return asset;
            }
            asset = Make(file, type);
            if (asset)
            {
                loaded[(file, type)] = asset;
            }
            return asset;
        }

        /// <summary>Loads the asset at the start of the next frame.</summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest request = new AssetBundleRequest();
            EngineLoop.CompleteNextFrame(request, delegate
            {
                request.asset = LoadAsset(name, type);
            });
            return request;
        }

        /// <summary>Frees the bundle (it then counts as null); with true, the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in loaded.Values)
                {
                    if (asset)
                    {
                        Destroy(asset);
                    }
                }
            }
            loaded.Clear();
            files.Clear();
            destroyed = true;
        }

        private string FindFile(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            string key = name.Replace('\\', '/').ToLowerInvariant();
            string file;
            if (files.TryGetValue(key, out file))
            {
                return file;
            }
            foreach (KeyValuePair<string, string> pair in files)
            {
                string withoutExtension = Path.ChangeExtension(pair.Key, null);
                if (withoutExtension == key || Path.GetFileName(withoutExtension) == key)
                {
                    return pair.Value;
                }
            }
            return null;
        }

        private static Object Make(string file, Type type)
        {
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                TextAsset text = new TextAsset(File.ReadAllBytes(file));
                text.name = Path.GetFileNameWithoutExtension(file);
                return text;
            }
            if (Resources.AssetLoader != null)
            {
                Object asset = Resources.AssetLoader(Path.ChangeExtension(file, null), type);
                if (asset && type.IsInstanceOfType(asset))
                {
                    return asset;
                }
            }
            return null;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Caching
    {
        internal static int expirationDelay = 150 * 24 * 60 * 60;

        public static bool ready
        {
            get { return true; }
        }

        public static Cache defaultCache
        {
            get { return new Cache(); }
        }
    }

    /// <summary>The one download cache; its settings are kept in Caching.</summary>
    public struct Cache
    {
        /// <summary>Seconds an unused entry is kept.</summary>
        public int expirationDelay
        {
            get { return Caching.expirationDelay; }
            set { Caching.expirationDelay = value; }
        }
    }

    /// <summary>A 128-bit hash, written as 32 hex digits.</summary>
    public struct Hash128
    {
        private ulong high;
        private ulong low;

        /// <summary>Reads up to 32 hex digits; a digit that is not hex counts as 0.</summary>
        public static Hash128 Parse(string hashString)
        {
            Hash128 hash = new Hash128();
            string digits = (hashString ?? string.Empty).PadRight(32, '0');
            for (int i = 0; i < 32; i++)
            {
                int value;
                if (!int.TryParse(digits[i].ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                {
                    value = 0;
                }
                if (i < 16)
                {
                    hash.high = (hash.high << 4) | (uint)value;
                }
                else
                {
                    hash.low = (hash.low << 4) | (uint)value;
                }
            }
            return hash;
        }

        public override string ToString()
        {
            return high.ToString("x16", CultureInfo.InvariantCulture) + low.ToString("x16", CultureInfo.InvariantCulture);
        }
    }
}
