/*
 * Wires the pending-changes find-locks command so that running it lists, in the search view, the
 * locks for the stream-to-repository-URL map from LockUnlockUtility. The work is passed to the
 * static SearchLocksHandler.DisplayFlowTargetLocks, so results appear only once some
 * SearchLocksHandler has been constructed.
 */
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.filesystem.ui.handlers
{
	public class FindLocksHandler : CommandHandler
	{
		private readonly AbstractPendingChangesControl parentControl;

		public FindLocksHandler(AbstractPendingChangesControl parentControl)
			: base(parentControl, com.ibm.team.filesystem.ui.FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.FindLocksCommand)
		{
			this.parentControl = parentControl;
		}

		public override string ActionTitle
		{
			get
			{
				return FilesystemUIResources.FindLocksTitle;
			}
		}

		protected override string ErrorMessage
		{
			get
			{
				return FilesystemUIResources.FindLocksFailed;
			}
		}

		protected override void PerformExecute(object sender, ExecutedRoutedEventArgs ea)
		{
			if (parentControl != null)
			{
				SearchLocksHandler.DisplayFlowTargetLocks(LockUnlockUtility.GetStreamId2RepositoryURL());
			}
		}


        /// <summary>
        /// The command is enabled only while the parent control reports at least one visible node;
        /// a null or empty list disables it.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> selectedNodes = parentControl.GetVisibleNodes();

            if (selectedNodes == null || selectedNodes.Count == 0)
            {
                return false;
            }

            return true;
        }
	}
}
