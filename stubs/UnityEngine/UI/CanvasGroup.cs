// Stand-in for UnityEngine.CanvasGroup (Unity engine).
namespace UnityEngine
{
    /// <summary>
    /// Alpha, interactable and blocksRaycasts for a UI subtree. Selectables under a group that is not
    /// interactable are not interactable; Engine.Click ignores targets under a group that does not
    /// block raycasts. A group with ignoreParentGroups stops the walk up.
    /// </summary>
    public class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;

        [SerializeField]
        private bool m_Interactable = true;

        [SerializeField]
        private bool m_BlocksRaycasts = true;

        [SerializeField]
        private bool m_IgnoreParentGroups;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }

        public bool ignoreParentGroups
        {
            get { return m_IgnoreParentGroups; }
            set { m_IgnoreParentGroups = value; }
        }
    }
}
