// Stand-in for UnityEngine.RectTransform (Unity engine): a Transform with plain anchor, pivot and size values (no layout).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal Vector2 standInAnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 standInAnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 standInPivot = new Vector2(0.5f, 0.5f);
        internal Vector2 standInSizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        // The anchored position is the local x/y (as with anchors meeting at the parent's pivot).
        public Vector2 anchoredPosition
        {
            get { return new Vector2(standInLocalPosition.x, standInLocalPosition.y); }
            set { standInLocalPosition = new Vector3(value.x, value.y, standInLocalPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return standInSizeDelta; }
            set { standInSizeDelta = value; }
        }

        public Vector2 anchorMin
        {
            get { return standInAnchorMin; }
            // Anchors are only stored in this stub: changing them moves nothing, and
            // anchoredPosition ignores them, whereas in Unity the anchors decide what
            // anchoredPosition is measured from.
            set { standInAnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return standInAnchorMax; }
            set { standInAnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return standInPivot; }
            set { standInPivot = value; }
        }

        public Vector2 offsetMin
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector2(a.x - standInSizeDelta.x * standInPivot.x, a.y - standInSizeDelta.y * standInPivot.y);
            }
            set
            {
                Vector2 old = offsetMin;
                float dx = value.x - old.x;
                float dy = value.y - old.y;
                standInSizeDelta = new Vector2(standInSizeDelta.x - dx, standInSizeDelta.y - dy);
                Vector2 a = anchoredPosition;
                anchoredPosition = new Vector2(a.x + dx * (1f - standInPivot.x), a.y + dy * (1f - standInPivot.y));
            }
        }

        internal override void CopyLocalValuesFrom(Transform source)
        {
            base.CopyLocalValuesFrom(source);
            if (source is RectTransform r)
            {
                standInAnchorMin = r.standInAnchorMin;
                standInAnchorMax = r.standInAnchorMax;
                standInPivot = r.standInPivot;
                standInSizeDelta = r.standInSizeDelta;
            }
        }
    }
}
