// Stand-in for the Unity engine's Resources folder and its assets (TextAsset, Sprite, Texture,
// AudioClip, prefabs), and for Instantiate's copy of an object tree. A prefab is a JSON tree:
// {"name", "active", "pos", "scale", "size", "components": [{"type", field: value}], "children"}.
// A field value is a number, string, bool, array (vector, colour or list), a path inside the
// prefab ("" is its root), a resource path (Prefab/..., Sprite/...), an object for a
// [Serializable] class, or for an event {"target": path, "method": name, "arg": value}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public class TextAsset : Object { public string text; }
    public class Texture : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        /// <summary>The Resources folder copied next to the binaries.</summary>
        public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static Object Load(string path)
        {
            Object asset;
            if (cache.TryGetValue(path, out asset)) return asset;
            string file = Path.Combine(Root, path);
            // Only a .json file becomes a TextAsset, or a prefab under Prefab/, whereas Unity also
            // reads .txt, .bytes and other text files as TextAssets. A .png gives an empty Sprite
            // and a .wav an empty AudioClip with no image or sound data in them, unlike Unity,
            // which loads the file's contents.
            if (File.Exists(file + ".json"))
                asset = path.StartsWith("Prefab/") ? (Object)Prefabs.Load(File.ReadAllText(file + ".json"))
                    : new TextAsset { text = File.ReadAllText(file + ".json") };
            else if (File.Exists(file + ".png")) asset = new Sprite();
            else if (File.Exists(file + ".wav")) asset = new AudioClip();
            else return null;
            asset.name = Path.GetFileName(path);
            cache[path] = asset;
            return asset;
        }
    }

    static class Prefabs
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static GameObject Load(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                List<KeyValuePair<Component, JsonElement>> wiring = new List<KeyValuePair<Component, JsonElement>>();
                GameObject root = Make(doc.RootElement, null, wiring);
                foreach (var w in wiring)
                    foreach (JsonProperty p in w.Value.EnumerateObject())
                        if (p.Name != "type") Set(w.Key, p.Name, p.Value, root);
                return root;
            }
        }

        static GameObject Make(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> wiring)
        {
            GameObject go = new GameObject(e.GetProperty("name").GetString(), true);
            JsonElement v;
            if (e.TryGetProperty("active", out v)) go.SetActive(v.GetBoolean());
            if (e.TryGetProperty("pos", out v)) go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), null);
            if (e.TryGetProperty("scale", out v)) go.transform.localScale = (Vector3)Convert(v, typeof(Vector3), null);
            if (e.TryGetProperty("size", out v)) ((RectTransform)go.transform).sizeDelta = (Vector2)Convert(v, typeof(Vector2), null);
            if (parent != null) go.transform.SetParent(parent, false);
            if (e.TryGetProperty("components", out v))
                foreach (JsonElement c in v.EnumerateArray())
                    wiring.Add(new KeyValuePair<Component, JsonElement>(go.AddComponent(TypeOf(c.GetProperty("type").GetString())), c));
            if (e.TryGetProperty("children", out v))
                foreach (JsonElement child in v.EnumerateArray()) Make(child, go.transform, wiring);
            return go;
        }

        internal static Type TypeOf(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name) ?? a.GetType("UnityEngine.UI." + name))
                .First(t => t != null);
        }

        static void Set(object target, string name, JsonElement value, GameObject root)
        {
            FieldInfo f = null;
            for (Type t = target.GetType(); t != null && f == null; t = t.BaseType)
                f = t.GetField(name, Fields | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, Convert(value, f.FieldType, root)); return; }
            PropertyInfo p = target.GetType().GetProperty(name);
            p.SetValue(target, Convert(value, p.PropertyType, root));
        }

        static object Convert(JsonElement v, Type type, GameObject root)
        {
            if (type == typeof(string)) return v.GetString();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            if (type.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), type);
            if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color))
            {
                float[] n = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
                if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n[3]);
                return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                string path = v.GetString();
                GameObject go = (path.Contains("/") ? Resources.Load(path) as GameObject : null) ?? Find(root, path);
                if (type == typeof(GameObject)) return go;
                if (go == null) return Resources.Load(path);
                return go.GetComponent(type);
            }
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                UnityEventBase ev = (UnityEventBase)Activator.CreateInstance(type);
                foreach (JsonElement c in v.ValueKind == JsonValueKind.Array ? v.EnumerateArray().ToArray() : new[] { v })
                {
                    JsonElement arg;
                    object a = !c.TryGetProperty("arg", out arg) ? null : arg.ValueKind == JsonValueKind.String ? arg.GetString() : (object)arg.GetDouble();
                    ev.calls.Add(new PersistentCall { target = Find(root, c.GetProperty("target").GetString()), method = c.GetProperty("method").GetString(), arg = a });
                }
                return ev;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                IList list = (IList)Activator.CreateInstance(type);
                Type item = type.GetGenericArguments()[0];
                foreach (JsonElement x in v.EnumerateArray()) list.Add(Convert(x, item, root));
                return list;
            }
            object o = Activator.CreateInstance(type);
            foreach (JsonProperty p in v.EnumerateObject()) Set(o, p.Name, p.Value, root);
            return o;
        }

        static GameObject Find(GameObject root, string path)
        {
            Transform t = root.transform;
            foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t.gameObject;
        }

        /// <summary>Instantiate: a fresh copy of the original's tree, its inner references pointed at
        /// the copy, Awake held back until the copy is wired.</summary>
        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = Object.OwnerOf(original);
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Engine.Build(() =>
            {
                copy = Copy(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.Where(m => m.Key is Component && !(m.Key is Transform)))
                    CopyFields(pair.Key, pair.Value, map);
            });
            return (T)(original is GameObject ? copy : map[original]);
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.SetActive(source.activeSelf);
            // Only the active state, local position, local scale and size of the transform are
            // carried over here, whereas Unity's Instantiate copies the whole transform, rotation
            // included.
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            ((RectTransform)go.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
            if (parent != null) go.transform.SetParent(parent, false);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Skip(1)) map[c] = go.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children) Copy(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(to, Map(f.GetValue(from), map));
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            UnityEventBase ev = value as UnityEventBase;
            if (ev != null)
            {
                UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(ev.GetType());
                copy.calls.AddRange(ev.calls.Select(c => new PersistentCall { target = (GameObject)Map(c.target, map), method = c.method, arg = c.arg }));
                return copy;
            }
            IList list = value as IList;
            if (list != null && !value.GetType().IsArray)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object x in list) copy.Add(Map(x, map));
                return copy;
            }
            if (value == null || value is string || value.GetType().IsValueType) return value;
            object clone = Activator.CreateInstance(value.GetType());
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
