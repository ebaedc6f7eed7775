// Stand-in for UnityEngine.Rigidbody2D (Unity engine): a body that moves its object by its velocity each frame.
// No gravity, drag or collision response is simulated: the Physics2D stand-in only moves bodies and reports overlaps.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;

        public float gravityScale = 1f;

        public bool simulated = true;

        public Vector2 position
        {
            get
            {
                Vector3 p = transform.position;
                return new Vector2(p.x, p.y);
            }
            set
            {
                transform.position = new Vector3(value.x, value.y, transform.position.z);
            }
        }

        /// <summary>Moves the object by velocity * dt (called by the Physics2D stand-in once per frame).</summary>
        internal void StandInStep(float dt)
        {
            if (!simulated || bodyType == RigidbodyType2D.Static)
            {
                return;
            }
            if (velocity.x == 0f && velocity.y == 0f)
            {
                return;
            }
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
        }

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

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }
}
