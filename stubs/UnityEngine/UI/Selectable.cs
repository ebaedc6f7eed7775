// Stand-in for UnityEngine.UI.Selectable (Unity engine).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of the controls that take input: the interactable flag (combined with the CanvasGroups
    /// above) and the graphic that shows the control. The pointer handlers do nothing here; the
    /// controls override the ones they react to.
    /// </summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private bool m_Interactable = true;

        [SerializeField]
        private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>The target graphic as an Image, else the Image on this object (what Unity assigns by default).</summary>
        public Image image
        {
            get
            {
                Image target = m_TargetGraphic as Image;
                if (target != null)
                {
                    return target;
                }

                return GetComponent<Image>();
            }
            set { m_TargetGraphic = value; }
        }

        /// <summary>Interactable itself and not under a CanvasGroup that is not interactable.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }

            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group == null || !group.enabled)
                    {
                        continue;
                    }

                    if (!group.interactable)
                    {
                        return false;
                    }

                    if (group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }

            return true;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
