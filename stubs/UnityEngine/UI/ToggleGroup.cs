// Stand-in for UnityEngine.UI.ToggleGroup (Unity engine).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps at most one of its toggles on: a toggle that turns on switches the others off. Unless
    /// allowSwitchOff is set, the last toggle that is on cannot be switched off.
    /// </summary>
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField]
        private bool m_AllowSwitchOff;

        [System.NonSerialized]
        private List<Toggle> _toggles;

        private List<Toggle> Toggles
        {
            get
            {
                if (_toggles == null)
                {
                    _toggles = new List<Toggle>();
                }

                return _toggles;
            }
        }

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!Toggles.Contains(toggle))
            {
                Toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            Toggles.Remove(toggle);
        }

        /// <summary>Switches every other toggle of the group off (each raises its onValueChanged when sendCallback).</summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle other in Toggles.ToArray())
            {
                if (other != null && other != toggle && other.isOn)
                {
                    other.SwitchOffForGroup(sendCallback);
                }
            }
        }

        internal bool AnyOtherToggleOn(Toggle toggle)
        {
            foreach (Toggle other in Toggles)
            {
                if (other != null && other != toggle && other.isOn)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
