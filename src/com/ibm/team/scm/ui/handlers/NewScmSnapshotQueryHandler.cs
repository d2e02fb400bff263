/*
 * Registers a command handler for creating a new snapshot query. It builds the base handler with
 * the NewSnapshotQuery command. When asked to open the editor, it combines the selected tree
 * item's owner and repository with a query runner bound to the search view provider. That input
 * goes to a new controller from the default editor manager, which then creates the tab.
 */
using System;
using System.Windows;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.handlers;

using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.editors.query;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client;


namespace com.ibm.team.scm.ui.handlers
{
    public class NewScmSnapshotQueryHandler : AbstractNewScmQueryHandler
    {
        #region constructor

        /// <summary>
        /// Creates a new baseline set query
        /// </summary>
        /// <param name="parent">shell parent</param>
        /// <param name="item">the selected item</param>
        public NewScmSnapshotQueryHandler(System.Windows.DependencyObject parent, TreeItem item, ISearchViewProvider searchViewProvider)
            : base(parent, item, searchViewProvider, SCMUILibraryCommands.NewSnapshotQuery)
        {
        }

        #endregion

        #region AbstractNewScmQueryHandler

        public override String ActionTitle
        {
            get
            {
                return ScmUIResources.NEW_SNAPSHOT_QUERY;
            }
        }

        protected override void OpenEditorForNewQuery()
        {
            // The `as` cast gives null when the selection is not an ScmTreeItem, and getOwnerInput
            // receives that null unchanged.
            OwnerEditorInput ownerInput = getOwnerInput(this.selectedItem as com.ibm.team.scm.ui.util.ScmTreeItem);
            // This runner is built without an ScmQueryItemWrapper, unlike the snapshot runner
            // RunScmQueryHandler creates for a saved query.
            IScmQueryRunner runner = new ScmQueryRunner(searchViewProvider);

            // The item type string is the baseline-set type, the same one ScmUrlOpenHandler uses
            // to recognise snapshot links.
            QueryItemEditorInput editorInput = new QueryItemEditorInput(GetTeamRepository(this.selectedItem), ownerInput, runner, "com.ibm.team.scm.BaselineSet");//$NON-NLS-1$

            var controller = com.ibm.team.foundation.ui.editors.RtcEditorManager.DefaultInstance.GetControllerForNew(this.parent, editors.query.SnapshotQueryEditViewControllerFactory.DefaultInstance);
            // The input is attached before the tab is created, so the editor is built already
            // holding it.
            controller.SetEditorData(editorInput);
            controller.CreateTabbedEditor(ScmUIResources.SNAPSHOT_QUERY_CAPTION, SCMImageCollection.GetImageUri("scm_query_snapshot_obj.gif")/*$NON-NLS-1$*/, null);
        }


        #endregion
    }
}
