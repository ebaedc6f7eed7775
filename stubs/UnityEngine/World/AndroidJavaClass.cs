// Stand-in for UnityEngine.AndroidJavaClass (Unity engine): a Java class handle whose calls do nothing.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}
