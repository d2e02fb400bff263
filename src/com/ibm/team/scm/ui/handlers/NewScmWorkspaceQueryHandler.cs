/*
 * Registers a command handler for creating a new workspace query. It passes the NewWorkspaceQuery
 * command to the base handler. It opens a workspace query editor whose input joins the selected
 * item's owner and repository with a search-view query runner. The flow mirrors the snapshot
 * handler, with the workspace item type, factory, caption and icon in place of the snapshot ones.
 */
using System.Windows;

using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.handlers;

using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.editors.query;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client;

namespace com.ibm.team.scm.ui.handlers
{
    public class NewScmWorkspaceQueryHandler : AbstractNewScmQueryHandler
    {
        public NewScmWorkspaceQueryHandler(System.Windows.DependencyObject parent, com.ibm.team.foundation.ui.TreeItem item, ISearchViewProvider searchViewProvider)
            : base(parent, item, searchViewProvider, SCMUILibraryCommands.NewWorkspaceQuery)
        {
        }

        #region AbstractNewScmQueryHandler

        public override string ActionTitle
        {
            get
            {
                return ScmUIResources.NEW_WORKSPACE_QUERY;
            }
        }

        protected override void OpenEditorForNewQuery()
        {
            OwnerEditorInput ownerInput = getOwnerInput(this.selectedItem as com.ibm.team.scm.ui.util.ScmTreeItem);
            IScmQueryRunner runner = new ScmQueryRunner(this.searchViewProvider);

            // The workspace item type string is also the prefix ScmUrlOpenHandler matches for
            // workspace links.
            QueryItemEditorInput editorInput = new QueryItemEditorInput(GetTeamRepository(this.selectedItem), ownerInput, runner, "com.ibm.team.scm.Workspace");//$NON-NLS-1$

            // A controller for a new, unsaved editor comes from the workspace query factory. It
            // receives its data before its tab is created.
            var controller = com.ibm.team.foundation.ui.editors.RtcEditorManager.DefaultInstance.GetControllerForNew(this.parent, editors.query.WorkspaceQueryEditViewControllerFactory.DefaultInstance);

            controller.SetEditorData(editorInput);
            controller.CreateTabbedEditor(ScmUIResources.WORKSPACE_QUERY_CAPTION, SCMImageCollection.GetImageUri("scm_query_stream_obj.gif"), null);//$NON-NLS-1$
        }

        #endregion
    }
}
