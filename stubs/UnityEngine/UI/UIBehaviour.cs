// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity engine).
using UnityEngine.StandIn;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of every UI component: a MonoBehaviour whose messages are overridable. Its type
    /// initializer registers the UI describers used by Engine.Show.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        static UIBehaviour()
        {
            Engine.EnsureUIDescribers();
        }

        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
