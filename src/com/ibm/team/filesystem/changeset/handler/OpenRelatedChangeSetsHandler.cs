/*
 * Extends the open-change-set handler so it first checks on the server whether the given change
 * sets have related change sets. If they do not, it warns the user instead of opening the view.
 * The check runs through a blocking operation runner with a progress dialog, and its completion
 * callback stores the answer in a nullable flag. The view is then opened in BaseSearchOn mode.
 */
namespace com.ibm.team.filesystem.changeset.handler
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using com.ibm.team.filesystem.changeset.resources;
    using com.ibm.team.filesystem.ui.data;
    using com.ibm.team.foundation.core;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.core.wrappers;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.scm.common;
    using com.ibm.team.scm.common.wrappers;
    using com.ibm.team.filesystem.changeset.data;
    using com.ibm.team.filesystem.changeset.ui;

    internal class OpenRelatedChangeSetsHandler : OpenChangeSetItemHandler
    {
        public OpenRelatedChangeSetsHandler(IChangeSetExplorerViewProvider changeSetExplorerPackage, ChangeSetWrapper[] changeSetWrappers)
            : base(changeSetExplorerPackage, changeSetWrappers) {}

        public override void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                if (args.Parameter is string[])
                {
                    string[] changeSetIds = args.Parameter as string[];
                    string reposURL = GetRepositoryURL();

                    // if no changesets are found, display a modal message dialog
                    if (!HasRelatedChangeSets(reposURL, changeSetIds))
                    {
                        NotifyUserForNoResult();
                        return;
                    }

                    ChangeSetExplorerView view = changeSetExplorerPackage.GetChangeSetExplorerView();

                    // Unlike the base handler, this passes BaseSearchOn mode and the fixed
                    // "workspace" context type, not the component's context type.
                    ShowChangeSets(GetRepositoryURL(), GetWorkspaceID(), changeSetIds, ChangeSetConfigInput.OpenMode.BaseSearchOn, view, "workspace");
                }
            }
            catch (Exception exception)
            {
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(ChangeSetExplorerResources.ShowChangeSetChanges, ChangeSetExplorerResources.ErrorOpenChangesets, exception);
            }
            args.Handled = true;
        }

        /// <summary>
        /// The answer passes out of the runner only through the captured nullable; null means that
        /// no result was recorded.
        /// </summary>
        private bool HasRelatedChangeSets(string repositoryUrl, string[] changeSetIds)
        {
            bool? foundRelatedChanges = null;
            // IsBlocking is set because foundRelatedChanges is read right after Run, so the
            // callback must have assigned it by then.
            new OperationRunner<string[], bool>(new ProgressMonitorDialog(null, ChangeSetExplorerResources.LoadingChangeSets)) { IsBlocking = true }
                .Run(
                    delegate(string[] changeSets, IProgressMonitor monitor)
                    {
                        return ChangeSetExplorerUtil.HasRelatedChangeSets(repositoryUrl, changeSets, monitor);
                    },
                    changeSetIds,
                    delegate(string[] changeSets, bool result, bool isCancelled, Exception error)
                    {
                        // On cancel or error the flag stays null.
                        if (isCancelled || error != null)
                        {
                            return;
                        }

                        foundRelatedChanges = result;
                    });

            // Traced: null gives true, true gives true, and false gives false. So only a definite
            // false from the server stops the view from opening; a cancelled or failed check still
            // opens it.
            return (foundRelatedChanges.GetValueOrDefault(true) || !foundRelatedChanges.HasValue);
        }

        private void NotifyUserForNoResult()
        {
            com.ibm.team.foundation.ui.MessageDialog.Warn(null, ChangeSetExplorerResources.NoRelatedChanges_Title, ChangeSetExplorerResources.NoRelatedChanges_Message);
        }
    }
}
