/*
 * Listens for open-in-explorer requests raised through the shared MergeGapEventMediator and shows
 * the requested change sets in the explorer view. Each request's change set IDs are collected in
 * order, and the view is opened with the first change set's repository and workspace under a fixed
 * "workspace" context type.
 */
namespace com.ibm.team.filesystem.changeset.handler
{
    using System.Windows;
    using System.Collections.Generic;
    using com.ibm.team.scm.common.wrappers;

    using com.ibm.team.filesystem.changeset.ui;
    using com.ibm.team.filesystem.changeset.data;
    using com.ibm.team.filesystem.ui.data;

    public class OpenChangeSetRequestListener
    {
        private IChangeSetExplorerViewProvider changeExplorerViewprovider;

        public OpenChangeSetRequestListener(IChangeSetExplorerViewProvider ceViewProvider)
        {
            changeExplorerViewprovider = ceViewProvider;
            // Subscribing in the constructor means the mediator's event keeps this listener
            // reachable for as long as that mediator instance lives.
            MergeGapEventMediator.DefaultInstance.OpenInChangeExplorerEventHandler += OpenChangeSet;
        }

        private void OpenChangeSet(object sender, OpenInChangeExplorerEventArgs args)
        {
            List<ChangeSetWrapper> wrappers = args.ChangeSets;
            // An empty request is ignored.
            if (wrappers.Count > 0)
            {
                // The repository and workspace are taken only from the first change set and
                // applied to all IDs. For example, three wrappers give three IDs but one
                // repository URL.
                ChangeSetWrapper changeSetWrapper = wrappers[0];
                string repositoryURL = changeSetWrapper.RepositoryURL;
                string workspaceID = changeSetWrapper.WorkspaceId;
                string[] changeSetIds = new string[wrappers.Count];
                for (int i = 0; i < wrappers.Count; ++i)
                {
                    changeSetIds[i] = wrappers[i].ChangeSetId;
                }
                ChangeSetExplorerView view = changeExplorerViewprovider.GetChangeSetExplorerView();
                // The context type is always "workspace" here, whatever the component of the
                // change sets.
                BaseHandler.ShowChangeSets(
                    repositoryURL, workspaceID, changeSetIds, view, "workspace");
            }
        }
    }
}
