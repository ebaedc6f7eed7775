// Part of the Unity engine stand-in: builds GameObjects from the JSON views in Resources (prefabs, scenes, ScriptableObject data).
//
// View format (one JSON file per prefab, scene or asset, at Resources/<path>.json; scenes at Resources/Scenes/<name>.json):
//
//   Object view (a prefab or a scene root):
//   { "name": "P_WinLose",            // default: the file name (prefab) or "GameObject"
//     "active": true,                  // activeSelf, default true
//     "tag": "Untagged", "layer": 0,
//     "position": [0, 0, 0],           // LOCAL position; [x, y] also accepted
//     "rotation": [0, 0, 90],          // local Euler angles in degrees
//     "scale": [1, 1, 1],              // local scale
//     "components": [
//       { "type": "C_BattleResult",                 // full name or simple name, any loaded assembly
//         "confirmButton": "Panel/Btn_Confirm",      // reference: path from this view's root ("." = the root)
//         "starShinerPrefab": "@Global/P_StarShiner",// reference: another Resources view or asset ("@path")
//         "sprites": ["@Card/A", "@Card/B"],         // arrays and lists of references or values
//         "speed": 2.5, "mode": "Fast",              // values by JsonUtility rules (enums by name or number)
//         "offset": [1, 2] },                        // structs: an object by field name, or an array in field order
//       { "type": "RectTransform", "anchoredPosition": [0, 10], "sizeDelta": [200, 80] },  // sets the object's transform
//       { "type": "UnityEngine.UI.Button", "enabled": false } ],
//     "children": [ <object view>, "@path", { "prefab": "@path", ...overrides } ] }
//
//   - A component member is a serialized field (public or [SerializeField]) found by name (also m_<name> / _<name>,
//     any case), else a public settable property of that name. "enabled" sets Behaviour.enabled.
//   - "/Root/a/b" refers to an object of the scene being loaded (from a root), else to any loaded object.
//   - A component reference is the component of the field's type on the object found by the path.
//   - A prefab instance { "prefab": "@path", "name", "active", "tag", "layer", "position", "rotation", "scale",
//     "components": [...], "children": [...] } copies the prefab and applies the overrides (a listed component type is
//     set on the instance's root component of that type, or added); its paths are from the enclosing view's root.
//   - An object gets a RectTransform when its parent has one, or when it or an object below it (not counting objects
//     below a Canvas) lists "RectTransform", a UnityEngine.UI component or a Canvas.
//   - An engine-type reference (GameObject, Transform, Text, Image, Animator, Sprite, AudioClip, ...: a type from the
//     stand-in assembly) in a project component that the view leaves unset gets a blank placeholder: a hidden child
//     object with that component (not counted by childCount, Find or GetComponentInChildren), or a blank asset.
//     Project component references are never filled in. An explicit null stays null.
//   - Components implementing UnityEngine.StandIn.IViewData get ReadView(their raw entry) after the fields are set.
//   - A UnityEvent field (a Button's "m_OnClick", ...) takes persistent calls as Unity serializes them:
//     { "m_PersistentCalls": [ { "m_Target": "Panel", "m_MethodName": "SetActive", "m_BoolArgument": false } ] }; the method
//     runs on the target's first component that has it, else on the GameObject itself, with the event's argument or the
//     fixed m_ObjectArgument / m_BoolArgument of its parameter type.
//
//   Scene view: { "roots": [ <object view> | "@path" | { "prefab": "@path", ... }, ... ] }
//   ScriptableObject data: { "type": "SO_BattleSettings", <field>: <value>, ... } ("$type" may be used instead of "type"
//   when the class has a field named "type"); references in it can only be "@path".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine.StandIn
{
    internal static class ViewLoader
    {
        private sealed class Pending
        {
            public Component component;
            public JsonElement json;
            public GameObject viewRoot;
            public HashSet<string> set = new HashSet<string>();
        }

        private sealed class Context
        {
            public readonly List<Pending> pending = new List<Pending>();
            public readonly List<GameObject> sceneRoots = new List<GameObject>();
            public string source;
        }

        internal static readonly JsonDocumentOptions JsonOptions = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        // --- entry points ----------------------------------------------------------------------------------------

        // A prefab asset (stays an asset: no messages). onBuilt registers it before references are resolved (cycles).
        internal static GameObject LoadPrefab(JsonElement view, string path, Action<GameObject> onBuilt)
        {
            Context ctx = new Context { source = path };
            string fallbackName = path.Substring(path.LastIndexOf('/') + 1);
            GameObject root = BuildNode(view, null, null, ctx, fallbackName);
            onBuilt?.Invoke(root);
            Finish(ctx);
            return root;
        }

        // The roots of a scene, still as assets; the scene manager makes them live and activates them.
        internal static List<GameObject> BuildScene(JsonElement view, string sceneName)
        {
            Context ctx = new Context { source = "Scenes/" + sceneName };
            if (view.ValueKind == JsonValueKind.Object && view.TryGetProperty("roots", out JsonElement roots) && roots.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement entry in roots.EnumerateArray())
                {
                    GameObject go = BuildNode(entry, null, null, ctx, "GameObject");
                    if (go != null)
                    {
                        ctx.sceneRoots.Add(go);
                    }
                }
            }
            else
            {
                Debug.LogWarning("Scene view " + sceneName + " has no \"roots\" array.");
            }
            Finish(ctx);
            return ctx.sceneRoots;
        }

        // A ScriptableObject from its data ({ "type": ..., fields }); null when the type is unknown.
        internal static ScriptableObject LoadScriptableObject(JsonElement data, Type type, string path, Action<Object> onBuilt)
        {
            ScriptableObject so = ScriptableObject.StandInCreate(type);
            if (so == null)
            {
                return null;
            }
            so.name = path.Substring(path.LastIndexOf('/') + 1);
            onBuilt?.Invoke(so);
            HashSet<string> set = new HashSet<string>();
            Func<string, Type, Object> resolve = (s, t) => ResolveAsset(s, t, path);
            foreach (JsonProperty p in data.EnumerateObject())
            {
                if (p.Name == "$type" || (p.Name == "type" && !data.TryGetProperty("$type", out _)))
                {
                    continue;
                }
                SetMember(so, p, resolve, set, path);
            }
            FillPlaceholders(so, null, set, 0);
            ScriptableObject.StandInEnable(so);
            return so;
        }

        // The class a data file names, if it is a ScriptableObject.
        internal static Type ScriptableObjectType(JsonElement data)
        {
            if (data.ValueKind != JsonValueKind.Object || data.TryGetProperty("components", out _) || data.TryGetProperty("children", out _))
            {
                return null;
            }
            JsonElement typeName;
            if (!data.TryGetProperty("$type", out typeName) && !data.TryGetProperty("type", out typeName))
            {
                return null;
            }
            if (typeName.ValueKind != JsonValueKind.String)
            {
                return null;
            }
            return TypeResolver.Find(typeName.GetString(), typeof(ScriptableObject));
        }

        // --- building --------------------------------------------------------------------------------------------

        private static GameObject BuildNode(JsonElement node, Transform parent, GameObject viewRoot, Context ctx, string fallbackName)
        {
            if (node.ValueKind == JsonValueKind.String)
            {
                return Instance(node.GetString(), default(JsonElement), parent, viewRoot, ctx);
            }
            if (node.ValueKind != JsonValueKind.Object)
            {
                Debug.LogWarning("View " + ctx.source + ": an object view must be a JSON object, got " + node.GetRawText());
                return null;
            }
            if (node.TryGetProperty("prefab", out JsonElement prefab) && prefab.ValueKind == JsonValueKind.String)
            {
                return Instance(prefab.GetString(), node, parent, viewRoot, ctx);
            }
            string name = node.TryGetProperty("name", out JsonElement n) && n.ValueKind == JsonValueKind.String ? n.GetString() : fallbackName;
            GameObject go = new GameObject(name, true);
            if (parent != null)
            {
                Lifecycle.AttachRaw(go.transform, parent);
            }
            GameObject root = viewRoot ?? go;
            List<KeyValuePair<Type, JsonElement>> components = ReadComponentTypes(node, ctx);
            if (parent is RectTransform || WantsRect(node, ctx))
            {
                Lifecycle.MakeRectTransform(go);
            }
            ApplyObjectSettings(go, node);
            AddComponents(go, components, root, ctx, false);
            BuildChildren(go, node, root, ctx);
            return go;
        }

        private static GameObject Instance(string reference, JsonElement overrides, Transform parent, GameObject viewRoot, Context ctx)
        {
            string path = reference.StartsWith("@", StringComparison.Ordinal) ? reference.Substring(1) : reference;
            GameObject prefab = Resources.LoadPrefab(path);
            if (prefab == null)
            {
                Debug.LogWarning("View " + ctx.source + ": no prefab view '" + path + "'.");
                return null;
            }
            GameObject go = Cloner.CopyHierarchy(prefab, new Dictionary<Object, Object>());
            if (parent != null)
            {
                Lifecycle.AttachRaw(go.transform, parent);
            }
            if (overrides.ValueKind == JsonValueKind.Object)
            {
                GameObject root = viewRoot ?? go;
                if (overrides.TryGetProperty("name", out JsonElement n) && n.ValueKind == JsonValueKind.String)
                {
                    go.name = n.GetString();
                }
                ApplyObjectSettings(go, overrides);
                AddComponents(go, ReadComponentTypes(overrides, ctx), root, ctx, true);
                BuildChildren(go, overrides, root, ctx);
            }
            return go;
        }

        // An entry written as a plain string, or as an object holding that string under the given property.
        private static string StringOrProperty(JsonElement entry, string property)
        {
            if (entry.ValueKind == JsonValueKind.String)
            {
                return entry.GetString();
            }
            if (entry.ValueKind == JsonValueKind.Object && entry.TryGetProperty(property, out JsonElement value) && value.ValueKind == JsonValueKind.String)
            {
                return value.GetString();
            }
            return null;
        }

        private static List<KeyValuePair<Type, JsonElement>> ReadComponentTypes(JsonElement node, Context ctx)
        {
            List<KeyValuePair<Type, JsonElement>> list = new List<KeyValuePair<Type, JsonElement>>();
            if (!node.TryGetProperty("components", out JsonElement comps) || comps.ValueKind != JsonValueKind.Array)
            {
                return list;
            }
            foreach (JsonElement entry in comps.EnumerateArray())
            {
                string typeName = StringOrProperty(entry, "type");
                Type type = TypeResolver.Find(typeName, typeof(Component));
                if (type == null)
                {
                    Debug.LogWarning("View " + ctx.source + ": unknown component type '" + typeName + "'.");
                    continue;
                }
                list.Add(new KeyValuePair<Type, JsonElement>(type, entry));
            }
            return list;
        }

        // UI objects get a RectTransform: an entry listing RectTransform, a UnityEngine.UI component or a Canvas, or an
        // entry with such an object below it (a Canvas below does not count: it may sit in a world object).
        private static bool WantsRect(JsonElement node, Context ctx)
        {
            if (IsUIEntry(node, ctx))
            {
                return true;
            }
            if (!node.TryGetProperty("children", out JsonElement children) || children.ValueKind != JsonValueKind.Array)
            {
                return false;
            }
            foreach (JsonElement child in children.EnumerateArray())
            {
                string prefabPath = StringOrProperty(child, "prefab");
                if (prefabPath != null)
                {
                    GameObject prefab = Resources.LoadPrefab(prefabPath.TrimStart('@'));
                    if (prefab != null && prefab.transform is RectTransform && !HasCanvas(prefab))
                    {
                        return true;
                    }
                    continue;
                }
                if (child.ValueKind == JsonValueKind.Object && !HasCanvasEntry(child, ctx) && WantsRect(child, ctx))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool HasCanvas(GameObject go)
        {
            foreach (Component c in go.standInComponents)
            {
                if (c.GetType().Name == "Canvas")
                {
                    return true;
                }
            }
            return false;
        }

        private static bool HasCanvasEntry(JsonElement node, Context ctx)
        {
            foreach (Type t in ComponentTypeNames(node))
            {
                if (t.Name == "Canvas")
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsUIEntry(JsonElement node, Context ctx)
        {
            foreach (Type t in ComponentTypeNames(node))
            {
                if (t == typeof(RectTransform) || t.Name == "Canvas")
                {
                    return true;
                }
                for (Type b = t; b != null; b = b.BaseType)
                {
                    if (b.Namespace == "UnityEngine.UI" && b.Assembly == typeof(Object).Assembly)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static IEnumerable<Type> ComponentTypeNames(JsonElement node)
        {
            if (node.ValueKind != JsonValueKind.Object || !node.TryGetProperty("components", out JsonElement comps) || comps.ValueKind != JsonValueKind.Array)
            {
                yield break;
            }
            foreach (JsonElement entry in comps.EnumerateArray())
            {
                string typeName = StringOrProperty(entry, "type");
                Type type = TypeResolver.Find(typeName, typeof(Component));
                if (type != null)
                {
                    yield return type;
                }
            }
        }

        private static void ApplyObjectSettings(GameObject go, JsonElement node)
        {
            if (node.TryGetProperty("active", out JsonElement active) && (active.ValueKind == JsonValueKind.True || active.ValueKind == JsonValueKind.False))
            {
                go.standInActiveSelf = active.GetBoolean();
            }
            if (node.TryGetProperty("tag", out JsonElement tag) && tag.ValueKind == JsonValueKind.String)
            {
                go.tag = tag.GetString();
            }
            if (node.TryGetProperty("layer", out JsonElement layer) && layer.ValueKind == JsonValueKind.Number)
            {
                go.layer = layer.GetInt32();
            }
            Transform t = go.transform;
            if (node.TryGetProperty("position", out JsonElement pos))
            {
                t.standInLocalPosition = ReadVector(pos, t.standInLocalPosition);
            }
            if (node.TryGetProperty("rotation", out JsonElement rot))
            {
                Vector3 e = ReadVector(rot, new Vector3(0f, 0f, 0f));
                t.standInLocalRotation = Rotations.FromEuler(e.x, e.y, e.z);
            }
            if (node.TryGetProperty("scale", out JsonElement scale))
            {
                t.standInLocalScale = ReadVector(scale, t.standInLocalScale);
            }
        }

        private static Vector3 ReadVector(JsonElement e, Vector3 fallback)
        {
            float[] v = { fallback.x, fallback.y, fallback.z };
            if (e.ValueKind == JsonValueKind.Array)
            {
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray())
                {
                    if (i < 3 && item.ValueKind == JsonValueKind.Number)
                    {
                        v[i] = (float)item.GetDouble();
                    }
                    i++;
                }
            }
            else if (e.ValueKind == JsonValueKind.Object)
            {
                string[] names = { "x", "y", "z" };
                for (int i = 0; i < 3; i++)
                {
                    if (e.TryGetProperty(names[i], out JsonElement item) && item.ValueKind == JsonValueKind.Number)
                    {
                        v[i] = (float)item.GetDouble();
                    }
                }
            }
            else if (e.ValueKind == JsonValueKind.Number)
            {
                float f = (float)e.GetDouble();
                v[0] = f;
                v[1] = f;
                v[2] = f;
            }
            return new Vector3(v[0], v[1], v[2]);
        }

        private static void AddComponents(GameObject go, List<KeyValuePair<Type, JsonElement>> components, GameObject viewRoot, Context ctx, bool reuseExisting)
        {
            foreach (KeyValuePair<Type, JsonElement> entry in components)
            {
                Component c;
                if (typeof(Transform).IsAssignableFrom(entry.Key))
                {
                    c = entry.Key == typeof(RectTransform) ? Lifecycle.MakeRectTransform(go) : go.transform;
                }
                else
                {
                    c = reuseExisting ? go.GetComponent(entry.Key) : null;
                    if (c == null)
                    {
                        c = go.AddComponent(entry.Key);
                    }
                }
                if (c != null)
                {
                    ctx.pending.Add(new Pending { component = c, json = entry.Value, viewRoot = viewRoot });
                }
            }
        }

        private static void BuildChildren(GameObject go, JsonElement node, GameObject viewRoot, Context ctx)
        {
            if (!node.TryGetProperty("children", out JsonElement children) || children.ValueKind != JsonValueKind.Array)
            {
                return;
            }
            foreach (JsonElement child in children.EnumerateArray())
            {
                BuildNode(child, go.transform, viewRoot, ctx, "GameObject");
            }
        }

        // --- fields ----------------------------------------------------------------------------------------------

        private static void Finish(Context ctx)
        {
            foreach (Pending p in ctx.pending)
            {
                if (p.json.ValueKind != JsonValueKind.Object)
                {
                    continue;
                }
                Pending captured = p;
                Func<string, Type, Object> resolve = (s, t) => Resolve(s, t, captured.viewRoot, ctx);
                string where = ctx.source + " (" + p.component.gameObject.name + "/" + p.component.GetType().Name + ")";
                foreach (JsonProperty prop in p.json.EnumerateObject())
                {
                    if (prop.Name == "type")
                    {
                        continue;
                    }
                    SetMember(p.component, prop, resolve, p.set, where);
                }
            }
            foreach (Pending p in ctx.pending)
            {
                FillPlaceholders(p.component, p.component.gameObject, p.set, 0);
            }
            foreach (Pending p in ctx.pending)
            {
                if (p.component is IViewData data && p.json.ValueKind == JsonValueKind.Object)
                {
                    try
                    {
                        data.ReadView(p.json);
                    }
                    catch (Exception e)
                    {
                        Engine.LogException(e);
                    }
                }
            }
        }

        private static void SetMember(Object target, JsonProperty prop, Func<string, Type, Object> resolve, HashSet<string> set, string where)
        {
            Type type = target.GetType();
            if (prop.Name == "enabled" && target is Behaviour b && (prop.Value.ValueKind == JsonValueKind.True || prop.Value.ValueKind == JsonValueKind.False))
            {
                b.standInEnabledRaw = prop.Value.GetBoolean();
                return;
            }
            try
            {
                FieldInfo f = SerializedFields.FieldByName(type, prop.Name);
                if (f != null)
                {
                    f.SetValue(target, SerializedFields.FromJson(prop.Value, f.FieldType, resolve, f.GetValue(target), where));
                    set.Add(f.Name);
                    return;
                }
                PropertyInfo p = FindProperty(type, prop.Name);
                if (p != null)
                {
                    p.SetValue(target, SerializedFields.FromJson(prop.Value, p.PropertyType, resolve, null, where));
                    return;
                }
                if (target is IViewData)
                {
                    return;
                }
                Debug.LogWarning("View " + where + ": no serialized field or property '" + prop.Name + "'.");
            }
            catch (Exception e)
            {
                Debug.LogWarning("View " + where + ": can't set '" + prop.Name + "': " + (e.InnerException ?? e).Message);
            }
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            PropertyInfo found = null;
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (p.CanWrite && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0
                    && string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    if (p.Name == name)
                    {
                        return p;
                    }
                    found = found ?? p;
                }
            }
            return found;
        }

        // Blank placeholders for engine-type references the view left unset, in project-declared fields only.
        private static void FillPlaceholders(object target, GameObject owner, HashSet<string> set, int depth)
        {
            if (depth > 6)
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields.Of(target.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly)
                {
                    continue;
                }
                if (set != null && set.Contains(f.Name))
                {
                    if (!SerializedFields.IsComposite(f.FieldType) && !f.FieldType.IsArray && !SerializedFields.IsList(f.FieldType))
                    {
                        continue;
                    }
                }
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                if (ReferenceEquals(v, null))
                {
                    if (Placeholders.IsEngineType(ft) && (set == null || !set.Contains(f.Name)))
                    {
                        f.SetValue(target, Placeholders.For(ft, f.Name, owner));
                    }
                    continue;
                }
                if (SerializedFields.IsComposite(ft))
                {
                    FillPlaceholders(v, owner, null, depth + 1);
                    if (ft.IsValueType)
                    {
                        f.SetValue(target, v);
                    }
                }
                else if ((ft.IsArray || SerializedFields.IsList(ft)) && SerializedFields.IsComposite(SerializedFields.ElementType(ft))
                    && !SerializedFields.ElementType(ft).IsValueType)
                {
                    foreach (object item in (IEnumerable)v)
                    {
                        if (item != null)
                        {
                            FillPlaceholders(item, owner, null, depth + 1);
                        }
                    }
                }
            }
        }

        // --- references ------------------------------------------------------------------------------------------

        private static Object Resolve(string s, Type t, GameObject viewRoot, Context ctx)
        {
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }
            if (s.StartsWith("@", StringComparison.Ordinal))
            {
                return ResolveAsset(s, t, ctx.source);
            }
            GameObject go = null;
            if (s == ".")
            {
                go = viewRoot;
            }
            else if (s.StartsWith("/", StringComparison.Ordinal))
            {
                string[] parts = s.Trim('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in ctx.sceneRoots)
                {
                    if (root.name == parts[0])
                    {
                        Transform found = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                        if (found != null)
                        {
                            go = found.gameObject;
                            break;
                        }
                    }
                }
                if (go == null)
                {
                    go = Engine.Find(s);
                }
            }
            else if (viewRoot != null)
            {
                Transform found = viewRoot.transform.Find(s);
                if (found == null)
                {
                    string[] parts = s.Split(new[] { '/' }, 2);
                    if (parts[0] == viewRoot.name)
                    {
                        found = parts.Length > 1 ? viewRoot.transform.Find(parts[1]) : viewRoot.transform;
                    }
                }
                go = found != null ? found.gameObject : null;
            }
            if (go == null)
            {
                Debug.LogWarning("View " + ctx.source + ": no object at '" + s + "'.");
                return null;
            }
            return Pick(go, t, s, ctx.source);
        }

        private static Object Pick(GameObject go, Type t, string s, string source)
        {
            if (t == typeof(GameObject) || t == typeof(Object))
            {
                return go;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                Component c = go.GetComponent(t);
                if (c == null)
                {
                    Debug.LogWarning("View " + source + ": '" + s + "' has no " + t.Name + ".");
                }
                return c;
            }
            Debug.LogWarning("View " + source + ": '" + s + "' is an object, not a " + t.Name + ".");
            return null;
        }

        private static Object ResolveAsset(string s, Type t, string source)
        {
            if (!s.StartsWith("@", StringComparison.Ordinal))
            {
                Debug.LogWarning("View " + source + ": '" + s + "' must be an \"@path\" reference here.");
                return null;
            }
            string path = s.Substring(1);
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject prefab = Resources.LoadPrefab(path);
                if (prefab == null)
                {
                    Debug.LogWarning("View " + source + ": no prefab view '" + path + "'.");
                    return null;
                }
                return Pick(prefab, t, s, source);
            }
            Object asset = Resources.Load(path, t);
            if (asset == null)
            {
                Debug.LogWarning("View " + source + ": no asset '" + path + "' of type " + t.Name + ".");
            }
            return asset;
        }
    }
}
