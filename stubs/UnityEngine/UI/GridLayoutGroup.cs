// Stand-in for UnityEngine.UI.GridLayoutGroup (Unity engine).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Grid layout settings as plain values; nothing is laid out.</summary>
    public class GridLayoutGroup : UIBehaviour
    {
        [SerializeField]
        private Vector2 m_Spacing = new Vector2(0f, 0f);

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }
}
