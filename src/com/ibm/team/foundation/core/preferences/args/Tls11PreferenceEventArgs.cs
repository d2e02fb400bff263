using System;

namespace com.ibm.team.foundation.core.preferences.args
{
    /// <summary>
    /// Event arguments for the notification of changes to the TLS 1.1 preferences
    /// </summary>
    public class Tls11PreferenceEventArgs : EventArgs
    {
        /// <summary>
        /// Set to <code>true</code> if the connection to communicate with the secure server should use TLS 1.1, <code>false</code> otherwise
        /// </summary>
        public bool? IsTls11Enabled { get; set; }
    }
}
