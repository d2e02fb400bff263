using System;

namespace com.ibm.team.foundation.core.preferences.args
{
    /// <summary>
    /// Event arguments for Current Work preference events
    /// </summary>
    public class CurrentWorkPreferenceEventArgs : EventArgs
    {
        /// <summary>
        /// Null means the value was not given; false means disabled.
        /// </summary>
        public bool? IsCurrentWorkEnabled { get; set; }
    }
}
