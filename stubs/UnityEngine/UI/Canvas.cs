// Stand-in for UnityEngine.Canvas (Unity engine).
namespace UnityEngine
{
    /// <summary>
    /// A UI root: camera and sorting as plain values. A disabled Canvas hides its UI,
    /// so Engine.Click and Engine.Drag ignore targets under it.
    /// </summary>
    public class Canvas : Behaviour
    {
        [SerializeField]
        private Camera m_Camera;

        [SerializeField]
        private bool m_OverrideSorting;

        [SerializeField]
        private int m_SortingOrder;

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }

        public bool overrideSorting
        {
            get { return m_OverrideSorting; }
            set { m_OverrideSorting = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }
}
