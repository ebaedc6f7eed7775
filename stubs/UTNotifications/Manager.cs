// Stand-in for UTNotifications.Manager (UTNotifications plugin): records scheduled and cancelled notifications.
using System.Collections.Generic;

namespace UTNotifications
{
    /// <summary>
    /// No device notifications here: the manager keeps the pending notifications (a new one replaces
    /// the pending one with the same id) and the ids cancelled, for tests and the host.
    /// </summary>
    public class Manager
    {
        private static Manager instance;

        private readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();
        private readonly List<int> cancelled = new List<int>();

        static Manager()
        {
            UnityEngine.StandIn.Engine.Resetting += () => instance = null;
        }

        public static Manager Instance => instance ?? (instance = new Manager());

        public bool Initialized { get; private set; }

        /// <summary>The notifications scheduled and not cancelled, oldest first.</summary>
        public IReadOnlyList<ScheduledNotification> Scheduled => scheduled;

        /// <summary>The ids passed to CancelNotification, oldest first.</summary>
        public IReadOnlyList<int> Cancelled => cancelled;

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            Initialized = true;
            return true;
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id,
            IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1,
            ICollection<Button> buttons = null)
        {
            scheduled.RemoveAll(n => n.Id == id);
            scheduled.Add(new ScheduledNotification(triggerInSeconds, title, text, id));
        }

        public void CancelNotification(int id)
        {
            scheduled.RemoveAll(n => n.Id == id);
            cancelled.Add(id);
        }

        /// <summary>A button of a notification (nested so that it does not clash with UnityEngine.UI.Button).</summary>
        public class Button
        {
            public string title;
        }

        public sealed class ScheduledNotification
        {
            public ScheduledNotification(int triggerInSeconds, string title, string text, int id)
            {
                TriggerInSeconds = triggerInSeconds;
                Title = title;
                Text = text;
                Id = id;
            }

            public int TriggerInSeconds { get; }
            public string Title { get; }
            public string Text { get; }
            public int Id { get; }
        }
    }
}
