using System;

namespace com.ibm.team.foundation.ui.search
{
    /// <summary>
    /// The Event arguments to pass on the SearchView Label content changed.
    /// </summary>
    public class SearchViewLabelContentArgs : EventArgs
    {
        /// <summary>
        /// Immutable caption text carried to LabelContentSet subscribers.
        /// </summary>
        private readonly string message;

        /// <summary>
        /// The message is the full caption, already combined with any suffix by SearchView.
        /// </summary>
        public SearchViewLabelContentArgs(string message)
        {
            this.message = message;
        }

        public string Message
        {
            get
            {
                return message;
            }
        }
    }
}
