using System;

namespace com.ibm.team.foundation.core.data
{
    /// <summary>
    /// Event args containing the warnings and errors for the current time.
    /// </summary>
	public class AdviseEventArgs : EventArgs
	{
        /// <summary>
        /// Gets the list of advises.
        /// </summary>
		public OperationData[] Advises { get; private set; }

        /// <summary>
        /// The ctor.
        /// </summary>
        /// <param name="advises">the list of advises</param>
        /// <param name="isSilent">if <code>true</code>, the advises are the complete list of advises (not only the advises that are left after filtering suppressed advises) and don't show them. <code>false</code> by default.</param>
		public AdviseEventArgs(OperationData[] advises, bool isSilent)
		{
			Advises = advises;
			// When true, the advises are the full list, not only the unsuppressed ones, and are
			// not to be shown.
			IsSilent = isSilent;
		}

		/// <summary>
        /// If <code>true</code>, the advises are the complete list of advises (not only the advises that are left after filtering suppressed advises) and don't show them. <code>false</code> by default.
		/// </summary>
		public bool IsSilent { get; private set; }
	}
}
