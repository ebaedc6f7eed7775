// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled and disabled.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                Lifecycle.EnabledChanged(this);
            }
        }

        internal bool standInEnabledRaw
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && standInGameObject != null && standInGameObject.activeInHierarchy; }
        }
    }
}
