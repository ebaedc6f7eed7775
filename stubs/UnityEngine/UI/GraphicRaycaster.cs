// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity engine).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Lets taps reach the UI of its Canvas. Engine.Click and Engine.Drag ignore a target whose
    /// nearest Canvas with a GraphicRaycaster has it disabled.
    /// </summary>
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
