// Stand-in for UnityEngine.UI.RawImage (Unity engine).
namespace UnityEngine.UI
{
    /// <summary>A texture shown in the UI.</summary>
    public class RawImage : Graphic
    {
        [SerializeField]
        private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }
    }
}
