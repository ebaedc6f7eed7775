// Stand-in for UnityEngine.Transform (Unity engine): the hierarchy and the local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform standInParent;
        internal readonly List<Transform> standInChildren = new List<Transform>();

        internal Vector3 standInLocalPosition = new Vector3(0f, 0f, 0f);
        internal Quaternion standInLocalRotation = new Quaternion(0f, 0f, 0f, 1f);
        internal Vector3 standInLocalScale = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        // --- hierarchy -------------------------------------------------------------------------------------------

        public Transform parent
        {
            get { return standInParent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.standInParent != null)
                {
                    t = t.standInParent;
                }
                return t;
            }
        }

        // Children as code sees them (the loader's hidden placeholders left out).
        internal List<Transform> VisibleChildren()
        {
            List<Transform> list = new List<Transform>(standInChildren.Count);
            foreach (Transform child in standInChildren)
            {
                if (!child.standInGameObject.standInPlaceholder)
                {
                    list.Add(child);
                }
            }
            return list;
        }

        private bool HasPlaceholderChild()
        {
            foreach (Transform child in standInChildren)
            {
                if (child.standInGameObject.standInPlaceholder)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Hidden placeholder children added by the view loader are left out of this count, of
        /// GetChild, of the enumerator and of Find, whereas Unity counts every child.
        /// </summary>
        public int childCount
        {
            get { return HasPlaceholderChild() ? VisibleChildren().Count : standInChildren.Count; }
        }

        public Transform GetChild(int index)
        {
            List<Transform> children = HasPlaceholderChild() ? VisibleChildren() : standInChildren;
            if (index < 0 || index >= children.Count)
            {
                // Unity throws a UnityException with this message; this stub throws
                // ArgumentOutOfRangeException instead.
                throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            }
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            // The enumerator runs over a list copied at this moment, so children reparented inside
            // a foreach are still all visited, unlike Unity's enumerator, which walks live child
            // indices and skips some.
            return VisibleChildren().GetEnumerator();
        }

        public Transform Find(string n)
        {
            if (n == null)
            {
                return null;
            }
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current.standInChildren)
                {
                    if (!child.standInGameObject.standInPlaceholder && child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public bool IsChildOf(Transform parent)
        {
            Transform t = this;
            while (t != null)
            {
                if (t == parent)
                {
                    return true;
                }
                t = t.standInParent;
            }
            return false;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, standInParent))
            {
                return;
            }
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("Cannot make a GameObject a child of itself or its children.");
                return;
            }
            GameObject go = standInGameObject;
            bool before = go.activeInHierarchy;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            int oldScene = go.scene.handle;
            if ((object)standInParent != null)
            {
                standInParent.standInChildren.Remove(this);
            }
            standInParent = parent;
            if (parent != null)
            {
                parent.standInChildren.Add(this);
                Lifecycle.SetAssetFlag(go, parent.standInGameObject.standInIsAsset);
            }
            else
            {
                go.standInSceneHandle = oldScene;
            }
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = parent != null ? parent.lossyScale : new Vector3(1f, 1f, 1f);
                standInLocalScale = new Vector3(SafeDiv(worldScale.x, ps.x), SafeDiv(worldScale.y, ps.y), SafeDiv(worldScale.z, ps.z));
            }
            bool after = go.activeInHierarchy;
            if (before && !after)
            {
                Lifecycle.Deactivate(go);
            }
            else if (!before && after)
            {
                Lifecycle.Activate(go);
            }
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            // A root object keeps its place here and in SetSiblingIndex, unlike Unity, which
            // reorders root objects within their scene.
            if (standInParent == null)
            {
                return;
            }
            standInParent.standInChildren.Remove(this);
            standInParent.standInChildren.Add(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (standInParent == null)
            {
                return;
            }
            List<Transform> visible = standInParent.VisibleChildren();
            visible.Remove(this);
            index = Math.Max(0, Math.Min(index, visible.Count));
            List<Transform> all = standInParent.standInChildren;
            all.Remove(this);
            if (index >= visible.Count)
            {
                all.Add(this);
            }
            else
            {
                all.Insert(all.IndexOf(visible[index]), this);
            }
        }

        // --- local values ----------------------------------------------------------------------------------------

        public Vector3 localPosition
        {
            get { return standInLocalPosition; }
            set { standInLocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return standInLocalRotation; }
            set { standInLocalRotation = Rotations.Normalize(value); }
        }

        public Vector3 localScale
        {
            get { return standInLocalScale; }
            set { standInLocalScale = value; }
        }

        // --- world values ----------------------------------------------------------------------------------------

        public Vector3 position
        {
            get
            {
                if (standInParent == null)
                {
                    return standInLocalPosition;
                }
                return standInParent.TransformPoint(standInLocalPosition);
            }
            set
            {
                standInLocalPosition = standInParent == null ? value : standInParent.InverseTransformPoint(value);
            }
        }

        public Quaternion rotation
        {
            get
            {
                if (standInParent == null)
                {
                    return standInLocalRotation;
                }
                return Rotations.Multiply(standInParent.rotation, standInLocalRotation);
            }
            set
            {
                Quaternion q = standInParent == null ? value : Rotations.Multiply(Rotations.Inverse(standInParent.rotation), value);
                standInLocalRotation = Rotations.Normalize(q);
            }
        }

        public Vector3 lossyScale
        {
            // Scales multiply axis by axis and ignore rotation, so under a rotated, non-uniformly
            // scaled parent this differs from Unity, which derives lossyScale from the world
            // matrix.
            get
            {
                if (standInParent == null)
                {
                    return standInLocalScale;
                }
                Vector3 p = standInParent.lossyScale;
                return new Vector3(p.x * standInLocalScale.x, p.y * standInLocalScale.y, p.z * standInLocalScale.z);
            }
        }

        public Vector3 up
        {
            get { return Rotations.Rotate(rotation, new Vector3(0f, 1f, 0f)); }
            set { rotation = Rotations.FromTo(new Vector3(0f, 1f, 0f), value); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 scaled = new Vector3(p.x * standInLocalScale.x, p.y * standInLocalScale.y, p.z * standInLocalScale.z);
            Vector3 rotated = Rotations.Rotate(standInLocalRotation, scaled);
            Vector3 local = new Vector3(rotated.x + standInLocalPosition.x, rotated.y + standInLocalPosition.y, rotated.z + standInLocalPosition.z);
            return standInParent == null ? local : standInParent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = standInParent == null ? p : standInParent.InverseTransformPoint(p);
            Vector3 moved = new Vector3(local.x - standInLocalPosition.x, local.y - standInLocalPosition.y, local.z - standInLocalPosition.z);
            Vector3 unrotated = Rotations.Rotate(Rotations.Inverse(standInLocalRotation), moved);
            return new Vector3(SafeDiv(unrotated.x, standInLocalScale.x), SafeDiv(unrotated.y, standInLocalScale.y), SafeDiv(unrotated.z, standInLocalScale.z));
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Quaternion delta = Rotations.FromEuler(xAngle, yAngle, zAngle);
            localRotation = Rotations.Multiply(standInLocalRotation, delta);
        }

        internal static float SafeDiv(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        // Copies the local values (RectTransform adds its own).
        internal virtual void CopyLocalValuesFrom(Transform source)
        {
            standInLocalPosition = source.standInLocalPosition;
            standInLocalRotation = source.standInLocalRotation;
            standInLocalScale = source.standInLocalScale;
        }
    }
}
