// Stand-in for UnityEngine.Collider2D (Unity engine): the shape base of the Physics2D stand-in.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Vector2 offset;

        /// <summary>The Rigidbody2D on this object or its nearest parent that has one.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        /// <summary>The world position of the shape's centre (offset scaled by the object's lossy scale).</summary>
        internal Vector2 WorldCenter
        {
            get
            {
                Vector3 position = transform.position;
                Vector3 scale = transform.lossyScale;
                return new Vector2(position.x + offset.x * scale.x, position.y + offset.y * scale.y);
            }
        }

        internal Vector2 AbsScale
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector2(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            }
        }

        /// <summary>The axis-aligned world box around the shape.</summary>
        internal abstract void WorldBox(out Vector2 min, out Vector2 max);

        internal abstract bool ContainsPoint(Vector2 point);

        /// <summary>Entry distance of the ray origin + t * direction (direction of length 1) into the shape, or -1.</summary>
        internal abstract float RayEntry(Vector2 origin, Vector2 direction, out Vector2 normal);

        // Registered from Awake/OnEnable until OnDestroy; Physics2D skips disabled colliders and inactive objects.
        protected void Awake()
        {
            Physics2D.Register(this);
        }

        protected void OnEnable()
        {
            Physics2D.Register(this);
        }

        protected void OnDestroy()
        {
            Physics2D.Unregister(this);
        }
    }
}
