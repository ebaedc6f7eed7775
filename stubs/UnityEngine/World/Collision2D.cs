// Stand-in for UnityEngine.Collision2D (Unity engine): what OnCollisionEnter2D/Stay2D/Exit2D receive.
namespace UnityEngine
{
    public class Collision2D
    {
        private readonly Collider2D _collider;
        private readonly Collider2D _otherCollider;

        internal Collision2D(Collider2D collider, Collider2D otherCollider)
        {
            _collider = collider;
            _otherCollider = otherCollider;
        }

        /// <summary>The other object's collider.</summary>
        public Collider2D collider
        {
            get { return _collider; }
        }

        /// <summary>The receiving object's own collider.</summary>
        public Collider2D otherCollider
        {
            get { return _otherCollider; }
        }

        public Rigidbody2D rigidbody
        {
            get { return _collider != null ? _collider.attachedRigidbody : null; }
        }

        public Rigidbody2D otherRigidbody
        {
            get { return _otherCollider != null ? _otherCollider.attachedRigidbody : null; }
        }

        public GameObject gameObject
        {
            get { return _collider != null ? _collider.gameObject : null; }
        }

        public Transform transform
        {
            get { return _collider != null ? _collider.transform : null; }
        }

        public Vector2 relativeVelocity
        {
            get
            {
                Rigidbody2D mine = otherRigidbody;
                Rigidbody2D theirs = rigidbody;
                Vector2 a = theirs != null ? theirs.velocity : Vector2.zero;
                Vector2 b = mine != null ? mine.velocity : Vector2.zero;
                return a - b;
            }
        }
    }
}
