using System;

namespace com.ibm.team.foundation.core.preferences.args
{
    /// <summary>
    /// Event arguments for notification preference events.
    /// </summary>
    public class EnableNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// Null means the value was not given; false means disabled.
        /// </summary>
        public bool? IsNotificationEnabled { get; set; }
    }
}
