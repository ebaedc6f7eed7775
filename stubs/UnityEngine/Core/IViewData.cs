// Part of the Unity engine stand-in: a component that reads extra data from its view entry (Animator reads "clips").
using System.Text.Json;

namespace UnityEngine.StandIn
{
    public interface IViewData
    {
        // Called by the view loader after the component's fields are set, with the component's raw JSON entry.
        void ReadView(JsonElement component);
    }
}
