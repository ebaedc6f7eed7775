// Stand-in for UnityEngine.EventSystems.BaseEventData (Unity engine).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }
}
