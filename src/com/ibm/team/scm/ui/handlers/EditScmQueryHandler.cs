/*
 * Opens the editor for an existing SCM query item, choosing the kind of editor from the item's
 * result type. PerformExecute resolves the repository from the wrapper's URL, calls EditQuery, and
 * reports any exception through ExceptionHandler. EditQuery asks RtcEditorManager for a controller
 * keyed by the query's item id. If an editor for that id is already open, it is brought forward;
 * otherwise the controller gets a QueryItemEditorInput and opens a new tab with the caption and
 * icon for that kind.
 */
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.editors.query;
using com.ibm.team.scm.ui.resources;
using System;
using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.scm.ui.handlers
{
    public class EditScmQueryHandler : CommandHandler
    {
        /// <summary>
        /// Stored as the base Wrapper type, although the constructor only accepts
        /// ScmQueryItemWrapper.
        /// </summary>
        private readonly Wrapper wrapper;
        private readonly ISearchViewProvider searchViewProvider;
        private readonly DependencyObject parent;

        /// <summary>
        /// The base receives null rather than parent; parent is kept in a field and passed to the
        /// editor manager.
        /// </summary>
        public EditScmQueryHandler(DependencyObject parent, ScmQueryItemWrapper wrapper, ISearchViewProvider searchViewProvider)
            : base(null, SCMUILibraryCommands.EditScmQuery)
        {
            this.wrapper = wrapper;
            this.searchViewProvider = searchViewProvider;
            this.parent = parent;
        }

        public override string ActionTitle
        {
            get
            {
                return ScmUIResources.EDIT_SCM_QUERY;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return ScmUIResources.ERROR_EDITING_SCM_QUERY;
            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Guards the cast below; a wrapper of any other type makes the command do nothing.
            if (wrapper is ScmQueryItemWrapper)
            {
                try
                {
                    var repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                    EditQuery(repo, wrapper as ScmQueryItemWrapper);
                }
                catch (Exception e)
                {
                    ExceptionHandler.Handle(ParentControl, ScmUIResources.EDIT_SCM_QUERY, e.Message, e);
                }
            }
        }

        /// <summary>
        /// Enabled for any non-null wrapper, without checking the repository or the result type.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return wrapper != null;
        }

        private void EditQuery(ITeamRepository repo, ScmQueryItemWrapper itemWrapper)
        {
            IScmQueryRunner queryRunner = new ScmQueryRunner(searchViewProvider);

            // The input is built before the branch, so it is created even when an open editor is
            // shown or when the result type matches none of the three.
            QueryItemEditorInput input = new QueryItemEditorInput(repo, itemWrapper.ItemId, queryRunner, itemWrapper.ResultType);
            bool editorExists;

            // Result types other than Workspace, BaselineSet and Baseline open nothing. Each
            // branch passes its own controller factory, caption and icon.
            if (itemWrapper.ResultType == "com.ibm.team.scm.Workspace")
            {
                RtcEditViewController controller = RtcEditorManager.DefaultInstance.GetController(parent, itemWrapper.ItemId, out editorExists,
                        WorkspaceQueryEditViewControllerFactory.DefaultInstance);

                // An editor for this item id is already open, so it is shown as it is and the
                // input built above is not applied.
                if (editorExists)
                {
                    controller.ShowEditor();
                    return;
                }
                else
                {
                    controller.SetEditorData(input);
                    controller.CreateTabbedEditor(ScmUIResources.WORKSPACE_QUERY_CAPTION, SCMImageCollection.GetImageUri("scm_query_stream_obj.gif"), null);
                }
            }
            else if (itemWrapper.ResultType == "com.ibm.team.scm.BaselineSet")
            {
                // BaselineSet results go to the snapshot query factory, caption and icon.
                RtcEditViewController controller = RtcEditorManager.DefaultInstance.GetController(parent, itemWrapper.ItemId, out editorExists,
                        SnapshotQueryEditViewControllerFactory.DefaultInstance);

                if (editorExists)
                {
                    controller.ShowEditor();
                    return;
                }
                else
                {
                    controller.SetEditorData(input);
                    controller.CreateTabbedEditor(ScmUIResources.SNAPSHOT_QUERY_CAPTION, SCMImageCollection.GetImageUri("scm_query_snapshot_obj.gif"), null);
                }
            }
            else if (itemWrapper.ResultType == "com.ibm.team.scm.Baseline")
            {
                RtcEditViewController controller = RtcEditorManager.DefaultInstance.GetController(parent, itemWrapper.ItemId, out editorExists,
                        BaselineQueryEditViewControllerFactory.DefaultInstance);

                if (editorExists)
                {
                    controller.ShowEditor();
                    return;
                }
                else
                {
                    controller.SetEditorData(input);
                    controller.CreateTabbedEditor(ScmUIResources.BASELINE_QUERY_CAPTION, SCMImageCollection.GetImageUri("scm_query_baseline_obj.gif"), null);
                }
            }
        }
    }
}
