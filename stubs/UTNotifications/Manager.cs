// Stand-in for UTNotifications.Manager (UTNotifications plugin): no device notifications here, nothing is shown.
using System.Collections.Generic;

namespace UTNotifications
{
    public class Manager
    {
        private static Manager instance;

        public static Manager Instance => instance ?? (instance = new Manager());

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            return true;
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id,
            IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1,
            ICollection<Button> buttons = null)
        {
        }

        public void CancelNotification(int id)
        {
        }

        /// <summary>A button of a notification (nested so that it does not clash with UnityEngine.UI.Button).</summary>
        public class Button
        {
        }
    }
}
