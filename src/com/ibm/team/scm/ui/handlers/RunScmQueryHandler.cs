/*
 * Runs a saved SCM query. The constructor keeps the ScmQueryItemWrapper and the search view
 * provider. On execute, the wrapper's RepositoryURL is resolved to a repository and its stored
 * criteria are converted into matching search criteria. A ScmQueryRunner then sends them to the
 * search view. CanExecute depends only on a wrapper being present.
 */
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.editors.query;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.util;

using System;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.repository.client;
namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Command handler for the command to run a SCM query.
    /// </summary>
    internal class RunScmQueryHandler : CommandHandler
    {
        /// <summary>
        /// The field is typed as the base Wrapper, so each use re-casts to ScmQueryItemWrapper; the
        /// constructor only accepts that subtype.
        /// </summary>
        private readonly Wrapper wrapper;

        //SearchViewProvider
        private readonly ISearchViewProvider searchViewProvider;

        /// <summary>
        /// The first base argument is passed as null, and only the command identifies this handler.
        /// </summary>
        public RunScmQueryHandler(ScmQueryItemWrapper wrapper, ISearchViewProvider searchViewProvider)
            : base(null, SCMUILibraryCommands.RunScmQuery)
        {
            this.wrapper = wrapper;
            this.searchViewProvider = searchViewProvider;
        }

        #region AbstractActionHandler

        public override string ActionTitle
        {
            get
            {
                return ScmUIResources.Running_SCM_Query;
            }
        }

        protected override String ErrorMessage
        {
            get
            {
                return ScmUIResources.ERROR_RUNNING_SCM_QUERY;
            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // `is` is false for null, so a missing wrapper makes execution a no-op with no error
            // shown.
            if (wrapper is ScmQueryItemWrapper)
            {
                try
                {
                    //Get the repository corresponding to the selection
                    ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository((wrapper as ScmQueryItemWrapper).RepositoryURL);
                    // The criteria type picks both the runner and the search criteria class, for
                    // example ScmWorkspaceQueryCriteria to WorkspaceSearchCriteria.
                    AbstractSearchCriteria searchCriteria = null;

                    IScmQueryRunner runner = null;
                    if ((wrapper as ScmQueryItemWrapper).Criteria is ScmWorkspaceQueryCriteria)
                    {
                        // Workspace queries get a runner without the wrapper, while the snapshot
                        // and baseline branches below pass it along.
                        runner = new ScmQueryRunner(searchViewProvider);
                        searchCriteria = new WorkspaceSearchCriteria((wrapper as ScmQueryItemWrapper).Criteria as ScmWorkspaceQueryCriteria);
                    }
                    else if ((wrapper as ScmQueryItemWrapper).Criteria is ScmSnapshotQueryCriteria)
                    {
                        runner = new ScmQueryRunner(searchViewProvider, wrapper as ScmQueryItemWrapper);
                        searchCriteria = new SnapshotSearchCriteria((wrapper as ScmQueryItemWrapper).Criteria as ScmSnapshotQueryCriteria);
                    }
                    else if ((wrapper as ScmQueryItemWrapper).Criteria is ScmBaselineQueryCriteria)
                    {
                        runner = new ScmQueryRunner(searchViewProvider, wrapper as ScmQueryItemWrapper);
                        searchCriteria = new BaselineSearchCriteria((wrapper as ScmQueryItemWrapper).Criteria as ScmBaselineQueryCriteria);
                    }
                    runner.RunQuery(repository, searchCriteria);
                }
                catch (Exception e)
                {
                    // Failures from the repository lookup or the run are reported through
                    // ExceptionHandler with the exception's message, not rethrown.
                    ExceptionHandler.Handle(ParentControl, ScmUIResources.RUN_SCM_QUERY, e.Message, e);
                }
            }
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Only non-null is checked here, and the ScmQueryItemWrapper type test waits until
            // execution.
            return wrapper != null;
        }

        #endregion
    }
}
