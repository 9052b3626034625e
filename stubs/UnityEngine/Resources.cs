// Stand-in for the engine's Resources, TextAsset, AssetBundle and the async operations. Load finds
// an asset the host registered (EngineHost.RegisterAsset), else a text file under
// EngineHost.ResourcesPath (path.xml or path.txt gives a TextAsset); any other asset is missing
// art: a blank placeholder of the asked type, or for an untyped load the type of a placeholder
// file (path.png/.jpg, .mat, .wav/.ogg/.mp3, .prefab), else null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_textExtensions = { ".xml", ".txt" };
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, null);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                return null;
            }
            Type type = systemTypeInstance == typeof(Object) ? null : systemTypeInstance;
            if (EngineHost.s_registeredAssets.TryGetValue(path, out Object registered) && !registered._destroyed)
            {
                if (type == null || type.IsInstanceOfType(registered))
                {
                    return registered;
                }
                if (registered is GameObject go && typeof(Component).IsAssignableFrom(type))
                {
                    Component c = go.GetComponent(type);
                    if (!(c is null))
                    {
                        return c;
                    }
                }
            }
            string key = path + "|" + (type == null ? "" : type.FullName);
            if (s_loaded.TryGetValue(key, out Object cached) && !cached._destroyed)
            {
                return cached;
            }
            Object asset = LoadFromFolder(path, type);
            if (!(asset is null))
            {
                s_loaded[key] = asset;
            }
            return asset;
        }

        /// <summary>
        /// This does nothing, where Unity frees the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        internal static void Reset()
        {
            s_loaded.Clear();
        }

        static Object LoadFromFolder(string path, Type type)
        {
            string file = Path.Combine(EngineHost.ResourcesPath, path);
            string assetName = path.Substring(path.LastIndexOf('/') + 1);
            if (type == null || type == typeof(TextAsset))
            {
                foreach (string extension in s_textExtensions)
                {
                    if (File.Exists(file + extension))
                    {
                        TextAsset text = new TextAsset(File.ReadAllText(file + extension));
                        text.name = assetName;
                        return text;
                    }
                }
                if (type == typeof(TextAsset))
                {
                    return null;
                }
            }
            if (type != null)
            {
                // Unity returns null when no such asset exists. Here, a typed load that is not a
                // TextAsset gives a blank placeholder whenever Placeholder can build one of that
                // type.
                return Placeholder(type, assetName);
            }
            if (File.Exists(file + ".png") || File.Exists(file + ".jpg"))
            {
                return Placeholder(typeof(Texture2D), assetName);
            }
            if (File.Exists(file + ".mat"))
            {
                return Placeholder(typeof(Material), assetName);
            }
            if (File.Exists(file + ".wav") || File.Exists(file + ".ogg") || File.Exists(file + ".mp3"))
            {
                return Placeholder(typeof(AudioClip), assetName);
            }
            if (File.Exists(file + ".prefab"))
            {
                return Placeholder(typeof(GameObject), assetName);
            }
            return null;
        }

        static Object Placeholder(Type type, string assetName)
        {
            Object asset;
            if (type == typeof(GameObject))
            {
                asset = EngineHost.CreatePrefab(assetName);
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                asset = EngineHost.CreatePrefab(assetName).AddComponent(type);
            }
            else if (typeof(Texture).IsAssignableFrom(type))
            {
                asset = new Texture2D(1, 1);
            }
            else if (type == typeof(Material))
            {
                asset = new Material(Shader.Find("Diffuse"));
            }
            else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
            {
                asset = (Object)Activator.CreateInstance(type, true);
            }
            else
            {
                return null;
            }
            asset.name = assetName;
            return asset;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; set; }
    }

    public class AssetBundle : Object
    {
        // The stand-in's bundle file lists the names of the assets it holds, one a line; art is
        // missing, so each is the asset the host registered by that name (EngineHost.RegisterAsset).
        readonly HashSet<string> _names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        internal AssetBundle(string contents)
        {
            foreach (string line in contents.Split('\n'))
            {
                _names.Add(line.Trim());
            }
        }

        // The request is finished at once, with no asset for a name the bundle does not hold or
        // an asset not of the asked type.
        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            Object asset = null;
            if (_names.Contains(name))
            {
                EngineHost.s_registeredAssets.TryGetValue(name, out asset);
            }
            return new AssetBundleRequest(type.IsInstanceOfType(asset) ? asset : null);
        }
    }

    public class AsyncOperation
    {
        internal bool _isDone;

        public bool isDone
        {
            get { return _isDone; }
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        readonly Object _asset;

        internal AssetBundleRequest(Object asset)
        {
            _asset = asset;
            _isDone = true;
        }

        public Object asset
        {
            get { return _asset; }
        }
    }
}
