// Stand-in for UnityEngine.TextAsset (Unity engine): a text asset; with no file it is a blank placeholder named after its path.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal string standInText = string.Empty;

        public TextAsset()
        {
        }

        public override string ToString()
        {
            return standInText;
        }
    }
}
