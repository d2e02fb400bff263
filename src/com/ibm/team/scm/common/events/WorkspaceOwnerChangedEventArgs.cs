using System;
using com.ibm.team.process.common;

namespace com.ibm.team.scm.common.events
{
    //This class is used to notify listeners that the owner of the workspace has been changed
    public class WorkspaceOwnerChangedEventArgs : EventArgs
    {
		/// <summary>
		/// Holds the workspace after the change, so oldContributor is the only record of the
		/// previous owner.
		/// </summary>
		public readonly WorkspaceWorkingCopy workspace;
		public readonly ContributorWorkingCopy oldContributor;

        public WorkspaceOwnerChangedEventArgs(WorkspaceWorkingCopy workspace, ContributorWorkingCopy oldContributor)
        {
            this.workspace = workspace;
            this.oldContributor = oldContributor;
        }
    }
}
