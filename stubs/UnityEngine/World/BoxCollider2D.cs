// Stand-in for UnityEngine.BoxCollider2D (Unity engine): an axis-aligned box in world space.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        /// <summary>
        /// The box ignores the object's rotation, unlike Unity, where a BoxCollider2D turns with
        /// its transform.
        /// </summary>
        internal override void WorldBox(out Vector2 min, out Vector2 max)
        {
            Vector2 center = WorldCenter;
            Vector2 scale = AbsScale;
            Vector2 half = new Vector2(size.x * scale.x * 0.5f, size.y * scale.y * 0.5f);
            min = center - half;
            max = center + half;
        }

        internal override bool ContainsPoint(Vector2 point)
        {
            Vector2 min;
            Vector2 max;
            WorldBox(out min, out max);
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
        }

        internal override float RayEntry(Vector2 origin, Vector2 direction, out Vector2 normal)
        {
            Vector2 min;
            Vector2 max;
            WorldBox(out min, out max);
            normal = Vector2.zero;
            if (ContainsPoint(origin))
            {
                normal = -direction;
                return 0f;
            }
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            Vector2 entryNormal = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x : origin.y;
                float d = axis == 0 ? direction.x : direction.y;
                float lo = axis == 0 ? min.x : min.y;
                float hi = axis == 0 ? max.x : max.y;
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                float sign = -1f;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                    sign = 1f;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    entryNormal = axis == 0 ? new Vector2(sign, 0f) : new Vector2(0f, sign);
                }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax)
                {
                    return -1f;
                }
            }
            if (tMin < 0f)
            {
                return -1f;
            }
            normal = entryNormal;
            return tMin;
        }
    }
}
