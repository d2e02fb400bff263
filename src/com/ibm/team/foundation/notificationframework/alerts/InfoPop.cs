using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace com.ibm.team.foundation.notificationframework.alerts
{
    /// <summary>
    /// This class aggregates a list of notification events to be displayed in one alert popup  (actually named INfoPop)
    /// </summary>
    public class InfoPop
    {
        #region attributes

        private List<IInfoPopChangeListener> eventChangeListeners;
        /// <summary>
        /// Auto-close delays in milliseconds: 5 s for info, 8 s for warning, 30 s for error.
        /// </summary>
        private const int INFO_TIMEOUT = 5000;
        private const int WARNING_TIMEOUT = 8000;
        private const int ERROR_TIMEOUT = 30000;

        private List<NotificationInfo> fEvents = new List<NotificationInfo>();

        public int AutoCloseTimeout { get; private set; }
        public const int INFOPOP_WIDTH = 200;
        /// <summary>
        /// State values follow the order in which InfoPopManager advances a popup.
        /// </summary>
        internal const int STATE_REQUEST_OPEN = 0;
        internal const int STATE_DISPOSED = 3;
        internal const int STATE_OPEN = 1;
        internal const int STATE_REQUEST_DISPOSE = 2;

        public int State { get; set; }
        public System.DateTime VisibleSince { get; set; }
        public bool MouseInPopup { get; set; }
        public NotificationInfo Event { get; private set; }
        public bool Sticky { get; private set; }
        public string TriggerId { get; set; }

        public Dispatcher Dispatcher
        {
            get {
                // Falls back to the dispatcher of whichever thread reads this property.
                return Event.Dispatcher ?? Dispatcher.CurrentDispatcher;
            }
        }

        public bool HasEvents
        {
            get { return fEvents.Count > 0; }
        }

        #endregion

        #region constructors & static methods

        public InfoPop(NotificationInfo info)
        {
            Event = info;
            fEvents.Add(Event);
            eventChangeListeners = new List<IInfoPopChangeListener>(1);

            UpdateAutoCloseTimeout(info);
        }

        #endregion

        #region private & internal methods

        private void UpdateAutoCloseTimeout(NotificationInfo info)
        {
            // Severity 0 is treated as error, 1 as warning, and anything else as info. The timeout
            // only grows: a popup at 8000 ms that receives an info event keeps 8000 ms.
            if (info.Severity == 0)
            {
                AutoCloseTimeout = ERROR_TIMEOUT;
            }
            else if ((info.Severity == 1) && (AutoCloseTimeout < WARNING_TIMEOUT))
            {
                AutoCloseTimeout = WARNING_TIMEOUT;
            }
            else if (AutoCloseTimeout < INFO_TIMEOUT)
            {
                AutoCloseTimeout = INFO_TIMEOUT;
            }
        }

        /// <summary>
        /// Used in the AlertManager to append an infopop to the list of notifications defined in this
        /// AlertPopup. 
        /// <para>The refresh of the popop is managed by the AlertManager as the loop runs over the
        /// list of popup defined every 220 ms to check their state and refresh them.
        /// </para>
        /// </summary>
        /// <param name="info"></param>
        internal void AddEvent(NotificationInfo info)
        {
            lock (fEvents)
            {
                // Events that match an existing one by IsSameTo are ignored. They do not reset the
                // clock or notify listeners.
                foreach (NotificationInfo tocheck in fEvents)
                {
                    if (tocheck.IsSameTo(info))
                    {
                        return;
                    }
                }
                fEvents.Add(info);
            }
            // Each newly stacked event restarts the auto-close clock.
            VisibleSince = System.DateTime.Now;

            // Stacking onto a popup that is about to close keeps it open.
            if (State == STATE_REQUEST_DISPOSE)
            {
                /* if the popup is again request opened (stacked by another infopop) set it to open. */
                State = STATE_OPEN;
            }

            UpdateAutoCloseTimeout(info);
            NotifyAddEventListeners();
        }

        internal void RemoveEvent(NotificationInfo info)
        {
            lock (fEvents)
            {
                fEvents.Remove(info);
            }
        }

        public List<NotificationInfo> GetEvents()
        {
            // Returns the internal list itself, not a copy. AddEvent and RemoveEvent lock this
            // same list.
            return fEvents;
        }


        public void RegisterEventChangeListener(IInfoPopChangeListener listener)
        {
            if (!eventChangeListeners.Contains(listener))
            {
                eventChangeListeners.Add(listener);
            }
        }

        private void NotifyAddEventListeners()
        {
            foreach (IInfoPopChangeListener listener in eventChangeListeners)
            {
                listener.EventAdded();
            }
        }

        #endregion
    }
}
