// Stand-in for UnityEngine.AudioClip (Unity engine): a sound clip asset; no art ships, so it is a blank placeholder named after its path.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
