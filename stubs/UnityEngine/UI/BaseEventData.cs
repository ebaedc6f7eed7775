// Stand-in for UnityEngine.EventSystems.BaseEventData (Unity engine).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private readonly EventSystem _eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            _eventSystem = eventSystem;
        }

        public bool used { get; private set; }

        public GameObject selectedObject
        {
            get { return _eventSystem != null ? _eventSystem.currentSelectedGameObject : null; }
            set
            {
                if (_eventSystem != null)
                {
                    _eventSystem.SetSelectedGameObject(value, this);
                }
            }
        }

        public void Use()
        {
            used = true;
        }
    }
}
