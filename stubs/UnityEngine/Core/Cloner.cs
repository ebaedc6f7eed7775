// Part of the Unity engine stand-in: Instantiate's deep copy of a hierarchy, with references inside it remapped to the copies.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component component)
            {
                source = component.gameObject;
            }
            if (source == null)
            {
                return CloneAsset(original);
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            Place(copy, source, parent, worldPositionStays, position, rotation);
            bool asset = parent != null && parent.gameObject.standInIsAsset;
            if (!asset)
            {
                copy.standInSceneHandle = SceneManagement.SceneManager.CurrentHandleForNewObjects;
                Lifecycle.SetAssetFlag(copy, false);
                Lifecycle.Activate(copy);
            }
            return map[original];
        }

        private static void Place(GameObject copy, GameObject source, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            Transform t = copy.transform;
            Transform s = source.transform;
            if (parent != null)
            {
                Lifecycle.AttachRaw(t, parent);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation ?? new Quaternion(0f, 0f, 0f, 1f);
            }
            else if (parent == null || worldPositionStays)
            {
                t.position = s.position;
                t.rotation = s.rotation;
            }
        }

        // Copies source and its children as asset objects (no messages yet); map gets every original -> copy.
        internal static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyStructure(source, null, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                SerializedFields.CopyInto(pair.Key, pair.Value, map);
            }
            return copy;
        }

        private static GameObject CopyStructure(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name, true);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.hideFlags = source.hideFlags;
            copy.standInActiveSelf = source.standInActiveSelf;
            copy.standInPlaceholder = source.standInPlaceholder;
            if (source.transform is RectTransform)
            {
                Lifecycle.MakeRectTransform(copy);
            }
            copy.transform.CopyLocalValuesFrom(source.transform);
            if (parent != null)
            {
                Lifecycle.AttachRaw(copy.transform, parent);
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.standInComponents)
            {
                if (c is Transform || c.standInDestroyed)
                {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.standInGameObject = copy;
                copy.standInComponents.Add(cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.transform.standInChildren)
            {
                if (!child.standInGameObject.standInDestroyed)
                {
                    CopyStructure(child.standInGameObject, copy.transform, map, pairs);
                }
            }
            return copy;
        }

        // Instantiate of a ScriptableObject or other asset: a new object with the serialized fields copied.
        private static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            SerializedFields.CopyInto(original, copy, null);
            if (original is TextAsset text)
            {
                ((TextAsset)copy).standInText = text.standInText;
            }
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject so)
            {
                ScriptableObject.StandInEnable(so);
            }
            return copy;
        }
    }
}
