// Stand-in for UnityEngine.YieldInstruction and the engine's built-in waits (Unity engine).
namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // Stand-in for UnityEngine.WaitForSeconds: waits the given scaled game time.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float standInSeconds;

        public WaitForSeconds(float seconds)
        {
            standInSeconds = seconds;
        }
    }

    // Stand-in for UnityEngine.WaitForEndOfFrame: resumes after LateUpdate of the frame.
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Stand-in for UnityEngine.WaitForFixedUpdate: resumes after the next fixed step.
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
