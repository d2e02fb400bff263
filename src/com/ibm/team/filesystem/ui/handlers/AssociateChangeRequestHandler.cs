/*
 * Links work items to a fixed set of change sets. The base class receives the change sets, the
 * command and the title and error resources. CreateOperation asks the user to pick work items of
 * Repository and returns an AddWorkItemsOperation over ChangeSetDataList() together with those
 * items.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Links the work items picked from the repository with every given change set.
    /// </summary>
    public class AssociateChangeRequestHandler : ChangeRequestCommandHandler
    {
        public AssociateChangeRequestHandler(Dispatcher dispatcher, ChangeSetWrapper[] changeSets, ICommand command)
            : base(changeSets, command, ScmWorkItemLibraryResources.AssociateCR, ScmWorkItemLibraryResources.AssociateCRError)
        {
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // The dialog is opened with a null first argument and limited to the repository the
            // base class exposes.
            List<WorkItemSummary> picked = WorkItemSelectionDialog.GetWorkItems(null, Repository);
            // A null or empty pick produces no operation, so nothing is linked.
            return picked != null && picked.Count > 0 ? new AddWorkItemsOperation(ChangeSetDataList(), picked) : null;
        }
    }
}
