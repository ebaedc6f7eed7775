// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine).
using UnityEngine.StandIn;

namespace UnityEngine.EventSystems
{
    /// <summary>The scene's event system: the current one and the selected object. Input is delivered by Engine.Click/Drag.</summary>
    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;

        static EventSystem()
        {
            Engine.Resetting += () => _current = null;
        }

        public static EventSystem current
        {
            get { return _current; }
            set { _current = value; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (_current == null)
            {
                _current = this;
            }
        }

        protected override void OnDisable()
        {
            if (_current == this)
            {
                _current = null;
            }

            base.OnDisable();
        }
    }
}
