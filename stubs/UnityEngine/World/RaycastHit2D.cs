// Stand-in for UnityEngine.RaycastHit2D (Unity engine): the result of a Physics2D query.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        /// <summary>
        /// Unlike Unity, there is no bool conversion, and point, normal, distance and fraction are
        /// stored but not exposed.
        /// </summary>
        private readonly Collider2D _collider;
        private readonly Vector2 _point;
        private readonly Vector2 _normal;
        private readonly float _distance;
        private readonly float _fraction;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance, float fraction)
        {
            _collider = collider;
            _point = point;
            _normal = normal;
            _distance = distance;
            _fraction = fraction;
        }

        public Collider2D collider
        {
            get { return _collider; }
        }

        public Transform transform
        {
            get { return _collider != null ? _collider.transform : null; }
        }
    }
}
