/*
 * Builds the operation that unloads a workspace, or selected components of it, from the copy file
 * area. If the content is loaded, it first checks whether the open solution comes from what is
 * being unloaded, and it asks the user to confirm with a message assembled from these findings.
 * The solution is closed only after a Yes. Returning null from CreateOperation means nothing is
 * run.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common.wrappers;
using System;

namespace com.ibm.team.filesystem.ui.handlers {
    internal class UnloadWorkspaceAndComponentHandler : SimpleUnloadWorkspaceAndComponentHandler {
        private readonly IScmFunctions scmFunctions;

        public UnloadWorkspaceAndComponentHandler(DependencyObject parent, WorkspaceWrapper wrapper,
                List<string> componentItemIds,
                ICommand command, IScmFunctions scmFunctions)
            : base(parent, wrapper, componentItemIds, command) {
            this.scmFunctions = scmFunctions;
        }

        /// <summary>
        /// Returns null, meaning no operation, when there is no copy file area, when the solution
        /// check is cancelled, or when the user declines.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea) {
            string cfa = SyncCache.Instance.GetCopyFileArea();

            if (cfa == null) {
                return null;
            }

            SolutionToComponentMapper mapper = new SolutionToComponentMapper(scmFunctions);

            IProgressViewer viewer;
            // With a parent control, progress is shown in the VS status bar; without one, a
            // progress dialog is used.
            if (ParentControl != null) {
                viewer = new VsStatusbarProgressViewer(ParentControl, ActionTitle);
            } else {
                viewer = new ProgressMonitorDialog(null, ActionTitle);
            }

            // Only loaded content can hold the open solution, so the solution check is skipped
            // otherwise.
            bool isLoaded = IsTrackedOrLoaded() == true;

            bool closeSolution = false;
            if (isLoaded) {
                bool? result = mapper.ArePartOfOpenSolution(cfa, wrapper.ItemId, componentItemIds, viewer);
                // A null result means the solution check was cancelled, so the unload is
                // abandoned.
                if (result == null) {
                    return null;
                } else {
                    closeSolution = result == true;
                }
            }

            bool hasUnresolvedChanges = HasUnresolvedChanges();
            if (!ConfirmDeleteContent(isLoaded, closeSolution, hasUnresolvedChanges)) {
                return null;
            } else {
                // The solution is closed after confirmation and before the operation is created,
                // so it is never closed when the user says No.
                if (closeSolution) {
                    ScmUtil.CloseSolution();
                }
                // A null component list is passed on as a null array, the same case the
                // confirmation text treats as unloading the whole workspace.
                return new UnloadComponentsOperation(cfa, wrapper, componentItemIds != null ? componentItemIds.ToArray() : null, true);
            }
        }

        /// <summary>
        /// Streams skip the prompt. For example, two components, loaded, with unresolved changes
        /// gives the components warning, a space, the delete-folder warning, a new line, and the
        /// unresolved-changes warning.
        /// </summary>
        protected bool ConfirmDeleteContent(bool isLoaded, bool closeSolution, bool hasUnresolvedChanges) {
            if (wrapper.IsStream) {
                return true;
            }
            StringBuilder messageBuilder = new StringBuilder();
            if (componentItemIds == null) {
                messageBuilder.Append(UnloadWorkspaceWarning);
            } else if (componentItemIds.Count == 1) {
                messageBuilder.Append(UnloadWorkspaceAndComponentHandler_UnloadComponentWarning);
            } else {
                messageBuilder.Append(UnloadWorkspaceAndComponentHandler_UnloadComponentsWarning);
            }
            if (isLoaded) {
                messageBuilder.Append(' ').Append(UnloadWorkspaceAndComponentHandler_DeleteFolderWarning);
            }
            if (hasUnresolvedChanges) {
                messageBuilder.Append(System.Environment.NewLine).Append(UnloadWorkspaceAndComponentHandler_UnresolvedChangesWarning);
            }
            if (closeSolution) {
                messageBuilder.Append(System.Environment.NewLine).Append(FilesystemUIResources.UnloadWorkspaceAndComponentHandler_SolutionClosedWarning);
            }
            // Yes is the default button, and only Yes lets the unload proceed.
            return (MessageDialog.YesNo(ParentControl, ActionTitle, messageBuilder.ToString(), MessageBoxResult.Yes, MessageBoxResult.No) == MessageBoxResult.Yes);
        }
    }
}
