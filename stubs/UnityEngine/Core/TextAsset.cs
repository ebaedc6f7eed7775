// Stand-in for UnityEngine.TextAsset (Unity engine): a text asset; with no file it is a blank placeholder named after its path.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal string standInText = string.Empty;

        public TextAsset()
        {
        }

        public TextAsset(string text)
        {
            standInText = text ?? string.Empty;
        }

        public string text
        {
            get { return standInText; }
        }

        public byte[] bytes
        {
            get { return System.Text.Encoding.UTF8.GetBytes(standInText); }
        }

        public override string ToString()
        {
            return standInText;
        }
    }
}
