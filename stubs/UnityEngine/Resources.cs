// Stand-in for Unity's Resources: reads the Resources folder of the build output. A ScriptableObject
// comes from <path>.json (its public fields, tuples as {"Item1":..,"Item2":..}; name = file name), a
// GameObject or component from a prefab layout <path>.json (loaded once as an asset that gets no
// messages), an AudioClip from any file <path>.*, a Sprite or Texture2D from an image file if present,
// else null. Loaded assets are cached, so the same path gives the same object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which loads assets imported into the project's Resources folders, this stub
    /// builds every asset from files beside the build: JSON for ScriptableObjects and prefab
    /// layouts, and bare named objects for audio and images. A type outside these kinds always
    /// loads as null.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<(string, string), Object> cache = new Dictionary<(string, string), Object>();
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };

        static readonly JsonSerializerOptions dataOptions = new JsonSerializerOptions
        {
            IncludeFields = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
        };

        public static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Clear() => cache.Clear();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            path = path.Trim('/');
            var kind = Kind(type);
            if (!cache.TryGetValue((kind, path), out var asset))
            {
                asset = kind switch
                {
                    "data" => LoadData(path, type),
                    "prefab" => LoadPrefab(path),
                    "audio" => FindFile(path, null) is { } f ? new AudioClip { name = Path.GetFileNameWithoutExtension(f) } : null,
                    "image" => LoadImage(path, type),
                    _ => null,
                };
                cache[(kind, path)] = asset;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path.Trim('/'));
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .Select(f => Path.GetRelativePath(Root, f).Replace('\\', '/'))
                .Select(f => f.Substring(0, f.Length - Path.GetExtension(f).Length))
                .Distinct()
                .OrderBy(f => f.Length).ThenBy(f => f, StringComparer.Ordinal)
                .Select(Load<T>)
                .Where(a => a != null)
                .ToArray();
        }

        static string Kind(Type type) =>
            typeof(ScriptableObject).IsAssignableFrom(type) ? "data"
            : type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) ? "prefab"
            : type == typeof(AudioClip) ? "audio"
            : typeof(Sprite).IsAssignableFrom(type) || typeof(Texture).IsAssignableFrom(type) ? "image"
            : "";

        static string FindFile(string path, string[] extensions)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            var stem = Path.GetFileName(path);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem
                && (extensions == null || extensions.Contains(Path.GetExtension(f).ToLowerInvariant())));
        }

        static Object LoadData(string path, Type type)
        {
            var file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file)) return null;
            var data = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, dataOptions);
            data.name = Path.GetFileName(path);
            return data;
        }

        static Object LoadImage(string path, Type type)
        {
            var file = FindFile(path, imageExtensions);
            if (file == null) return null;
            // The sprite or texture is an empty object that carries only the file's name. Unlike
            // Unity, no pixels, size or rect are read from the image.
            Object image = type == typeof(Sprite) ? new Sprite() : new Texture2D(0, 0);
            image.name = Path.GetFileNameWithoutExtension(file);
            return image;
        }

        // ---- prefab layouts -------------------------------------------------------------------

        static GameObject LoadPrefab(string path)
        {
            var file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file)) return null;
            using var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
            var objects = new List<(GameObject, JsonElement)>();
            Engine.creatingAsset = true;
            try
            {
                var root = Build(doc.RootElement, null, objects);
                var added = new List<(Component, JsonElement)>();
                foreach (var (go, e) in objects)
                {
                    if (!e.TryGetProperty("components", out var comps)) continue;
                    foreach (var c in comps.EnumerateObject())
                        added.Add((go.AddComponent(FindType(c.Name, path)), c.Value));
                }
                foreach (var (component, values) in added)
                    foreach (var v in values.EnumerateObject()) SetMember(component, v.Name, v.Value, root, path);
                return root;
            }
            finally { Engine.creatingAsset = false; }
        }

        static GameObject Build(JsonElement e, Transform parent, List<(GameObject, JsonElement)> objects)
        {
            var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : "GameObject");
            if (parent != null) go.transform.SetParent(parent, false);
            if (e.TryGetProperty("active", out var a)) go.SetActive(a.GetBoolean());
            if (e.TryGetProperty("tag", out var t)) go.tag = t.GetString();
            if (e.TryGetProperty("position", out var p)) go.transform.localPosition = (Vector3)Convert(p, typeof(Vector3), null, "");
            objects.Add((go, e));
            if (e.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray()) Build(child, go.transform, objects);
            return go;
        }

        static Type FindType(string fullName, string prefab) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null)
            ?? throw new InvalidOperationException($"{prefab}: unknown component type {fullName}");

        static void SetMember(object target, string member, JsonElement value, GameObject root, string prefab)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                if (t.GetProperty(member, flags) is { CanWrite: true } prop)
                {
                    prop.SetValue(target, Convert(value, prop.PropertyType, root, prefab));
                    return;
                }
                if (t.GetField(member, flags) is { } field)
                {
                    field.SetValue(target, Convert(value, field.FieldType, root, prefab));
                    return;
                }
            }
            throw new InvalidOperationException($"{prefab}: {target.GetType().FullName} has no member {member}");
        }

        static object Convert(JsonElement v, Type type, GameObject root, string prefab)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(GameObject)) return Resolve(root, v.GetString(), prefab);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = Resolve(root, v.GetString(), prefab);
                return typeof(Transform).IsAssignableFrom(type) ? go.transform
                    : go.GetComponent(type) ?? throw new InvalidOperationException($"{prefab}: {v.GetString()} has no {type.Name}");
            }
            if (typeof(Object).IsAssignableFrom(type)) return Load(v.GetString(), type);
            if (type.IsArray)
            {
                var items = v.EnumerateArray().ToList();
                var array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(Convert(items[i], type.GetElementType(), root, prefab), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in v.EnumerateArray()) list.Add(Convert(item, type.GetGenericArguments()[0], root, prefab));
                return list;
            }
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
            {
                var f = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                float At(int i, float d) => i < f.Length ? f[i] : d;
                if (type == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (type == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
            }
            return v.Deserialize(type, dataOptions);
        }

        static GameObject Resolve(GameObject root, string path, string prefab)
        {
            if (string.IsNullOrEmpty(path)) return root;
            return root.transform.Find(path)?.gameObject ?? throw new InvalidOperationException($"{prefab}: no object at {path}");
        }
    }
}
