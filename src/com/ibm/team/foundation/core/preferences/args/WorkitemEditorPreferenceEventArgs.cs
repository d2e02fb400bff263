using System;

namespace com.ibm.team.foundation.core.preferences.args
{
    /// <summary>
    /// Event arguments for WIE preference events.
    /// </summary>
    public class WorkItemEditorPreferenceEventArgs : EventArgs
    {
        /// <summary>
        /// Each nullable flag is null when that setting is not part of the change.
        /// </summary>
        public bool? IsSubscribeOnCommentEnabled { get; set; }
        public bool? IsWebBrowserEnabledAsDefaultEditor { get; set; }
    }
}
