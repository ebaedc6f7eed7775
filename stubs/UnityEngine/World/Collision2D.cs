// Stand-in for UnityEngine.Collision2D (Unity engine): what OnCollisionEnter2D/Stay2D/Exit2D receive.
namespace UnityEngine
{
    public class Collision2D
    {
    }
}
