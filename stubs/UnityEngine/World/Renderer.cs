// Stand-in for UnityEngine.Renderer (Unity engine): plain drawing state, nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;

        public int sortingOrder;

        [SerializeField]
        private string m_SortingLayerName = "Default";

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = string.IsNullOrEmpty(value) ? "Default" : value; }
        }

        public int sortingLayerID
        {
            get { return SortingLayer.NameToID(m_SortingLayerName); }
            set { m_SortingLayerName = SortingLayer.IDToName(value); }
        }
    }
}
