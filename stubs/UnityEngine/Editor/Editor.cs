// Stand-in for the Unity engine's API: the UnityEditor namespace. AssetDatabase and PrefabUtility
// hold the calls of the authoring tools: asset paths start with "Assets/" (Application.dataPath);
// a model (.fbx) stands as its bones and renderers in the .prefab JSON format of Resources/, and
// a prefab is written in that format.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public sealed class AssetDatabase
    {
        public static T LoadAssetAtPath<T>(string assetPath) where T : Object
        {
            string file = FullPath(assetPath);
            if (!File.Exists(file)) return null;
            // Every file is parsed as prefab JSON and built by Prefab.Build, so only what that
            // returns can come back as T, and any other type gives null, unlike Unity, which loads
            // the asset as its imported type.
            var json = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            return Prefab.Build(json.RootElement, Path.GetFileNameWithoutExtension(file)) as T;
        }

        internal static string FullPath(string assetPath) => Path.Combine(Application.dataPath, assetPath.Substring("Assets/".Length));
    }

    public sealed class PrefabUtility
    {
        /// Writes the object and its children as a prefab file; the asset is imported at once (Resources.Load finds it).
        public static GameObject CreatePrefab(string path, GameObject go)
        {
            string file = AssetDatabase.FullPath(path);
            var root = Node(go, go);
            root["name"] = Path.GetFileNameWithoutExtension(file);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            ResourceStore.ClearCache();
            return AssetDatabase.LoadAssetAtPath<GameObject>(path);
        }

        static JsonObject Node(GameObject go, GameObject root)
        {
            var node = new JsonObject { ["name"] = go.name };
            if (!go.activeSelf) node["active"] = false;
            if (go.tag != "Untagged") node["tag"] = go.tag;
            if (go.layer != 0) node["layer"] = go.layer;
            var t = go.transform;
            if (t.localPosition != Vector3.zero) node["position"] = Value(t.localPosition, root, 0);
            if (t.localRotation != Quaternion.identity) node["rotation"] = Value(t.localEulerAngles, root, 0);
            if (t.localScale != Vector3.one) node["scale"] = Value(t.localScale, root, 0);
            var comps = new JsonArray();
            foreach (var c in go.GetComponents<Component>())
            {
                if (c is Transform) continue;
                var cj = new JsonObject { ["type"] = c.GetType().FullName };
                if (c is Behaviour b && !b.enabled) cj["enabled"] = false;
                var fields = new JsonObject();
                bool engine = c.GetType().Assembly == typeof(Object).Assembly;
                for (var ty = c.GetType(); ty != typeof(Component) && ty != typeof(Behaviour) && ty != typeof(MonoBehaviour); ty = ty.BaseType)
                    foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (engine ? f.IsLiteral : !Serializer.IsSerialized(f)) continue;
                        object v = f.GetValue(c);
                        if (engine && v == null) continue;
                        // An auto-property's field is written under the property's name.
                        string name = f.Name.StartsWith("<") ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name;
                        if (TryValue(v, root, 0, out var value)) fields[name] = value;
                    }
                if (fields.Count > 0) cj["fields"] = fields;
                comps.Add(cj);
            }
            if (comps.Count > 0) node["components"] = comps;
            var children = new JsonArray();
            foreach (Transform child in t) children.Add(Node(child.gameObject, root));
            if (children.Count > 0) node["children"] = children;
            return node;
        }

        static JsonNode Value(object v, GameObject root, int depth) => TryValue(v, root, depth, out var n) ? n : null;

        // A value in the prefab format; false for what a prefab does not hold (assets, engine internals).
        static bool TryValue(object v, GameObject root, int depth, out JsonNode node)
        {
            node = null;
            if (v == null) return true;
            // References to assets such as materials or meshes, and to objects outside the root's
            // hierarchy, give false and their field is left out of the file, unlike Unity, which
            // keeps asset references in a prefab.
            if (v is Object o)
            {
                var go = o as GameObject ?? (o as Component)?.gameObject;
                if (go == null) return false;
                string path = "";
                for (var t = go.transform; t != root.transform; t = t.parent)
                {
                    if (t == null) return false;
                    path = t.name + (path.Length > 0 ? "/" + path : "");
                }
                node = "@" + path;
                return true;
            }
            var type = v.GetType();
            if (v is string s) { node = s; return true; }
            if (v is bool b) { node = b; return true; }
            if (type.IsEnum) { node = v.ToString(); return true; }
            if (v is float fl) { node = fl; return float.IsFinite(fl); }
            if (v is double d) { node = d; return double.IsFinite(d); }
            if (type.IsPrimitive) { node = JsonValue.Create(Convert.ToInt64(v)); return true; }
            if (depth > 7) return false;
            if (v is IList list && (type.IsArray || type.IsGenericType))
            {
                var arr = new JsonArray();
                foreach (var item in list)
                {
                    if (!TryValue(item, root, depth + 1, out var n)) return false;
                    arr.Add(n);
                }
                node = arr;
                return true;
            }
            bool engine = type.Assembly == typeof(Object).Assembly;
            if (!type.IsValueType && (engine || !Serializer.IsSerializableType(type))) return false;
            var obj = new JsonObject();
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if ((engine ? f.IsPublic : Serializer.IsSerialized(f)) && TryValue(f.GetValue(v), root, depth + 1, out var n)) obj[f.Name] = n;
            node = obj;
            return true;
        }
    }
}
