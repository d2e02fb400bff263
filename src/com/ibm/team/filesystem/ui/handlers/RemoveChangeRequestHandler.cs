/*
 * Builds a remove-work-items operation over the handler's change sets once the user answers yes to
 * a warning. Nothing is built when none of the change sets has a linked work item.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.resources;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Once confirmed, unlinks from each given change set the work items it carries.
    /// </summary>
    public class RemoveChangeRequestHandler : ChangeRequestCommandHandler
    {
        public RemoveChangeRequestHandler(Dispatcher dispatcher, ChangeSetWrapper[] changeSets, ICommand command)
            : base(changeSets, command, ScmWorkItemLibraryResources.RemoveCR, ScmWorkItemLibraryResources.RemoveCRError)
        {
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // The work-item check comes first, and the short-circuit means the warning is shown
            // only when at least one change set carries work items. No is the default answer, and
            // anything but Yes returns null.
            if (!ChangeSets.Any(cs => cs.WorkItems != null && cs.WorkItems.Count > 0)
                || MessageDialog.YesNo(ActionTitle, FilesystemUIResourceUtil.RemoveWorkItemsWarning, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return null;
            }
            // The operation's input comes from the base class's ChangeSetDataList.
            return new RemoveWorkItemsOperation(ChangeSetDataList());
        }
    }
}
