// Stand-in for UnityEngine.UI.Image (Unity engine).
namespace UnityEngine.UI
{
    /// <summary>A sprite shown in the UI, with its fill amount (0..1).</summary>
    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }
    }
}
