// Stand-in for UnityEngine.UI.Mask (Unity engine).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Clips its children to its Image when enabled; here only the component and its enabled flag.</summary>
    public class Mask : UIBehaviour
    {
    }
}
