/*
 * Collects the work items linked to the handler's change sets and runs an operation over them.
 * When it completes, the ids it produced open in the default work item editor. CreateOperation
 * builds the input list, and RunCompleted reads the operation's WorkItemIdList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Opens the work items linked with the given change sets in the work item editor.
    /// </summary>
    public class OpenChangeRequestHandler : ChangeRequestCommandHandler
    {
        public OpenChangeRequestHandler(Dispatcher dispatcher, ChangeSetWrapper[] changeSets, ICommand command)
            : base(changeSets, command, ScmWorkItemLibraryResources.OpenCR, ScmWorkItemLibraryResources.OpenCRError)
        {
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // Change sets without a work item list are skipped. Each work item becomes one
            // WorkItemData tagged with its change set's repository, so an item linked from two
            // change sets appears twice.
            List<WorkItemData> linked = ChangeSets.Where(cs => cs.WorkItems != null)
                .SelectMany(cs => cs.WorkItems.Select(w => new WorkItemData(cs.RepositoryURL, w.Id, w.WorkItemItemId, w.Summary)))
                .ToList();
            // With no linked work items at all, no operation is created.
            return linked.Count > 0 ? new CreateWorkItemURIOperation(linked) : null;
        }

        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // The base completion handling runs first, whatever the result.
            base.RunCompleted(operation, result, cancelled, error);
            List<int> ids = ((CreateWorkItemURIOperation)operation).WorkItemIdList;
            // Editors open only on success with a non-null id list. Repository comes from the base
            // class.
            if (result && ids != null)
            {
                WorkItemClientUIEnvironment.CurrentWorkItemEditorHelper.OpenWorkItemsInDefaultEditor(null, ids, Repository);
            }
        }
    }
}
