/*
 * Shows, in the source control search view, the change sets linked to a set of work items. The
 * work items come from the command parameter when it is a WorkItemWrapper array, otherwise from
 * the array given to the constructor. The repository must validate and be connected before a
 * ChangeSetResultListView page is activated and filled with WorkItemChangeSetsData.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.filesystem.ui.searchui;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.workitem.searchdata;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.scm.workitem.handlers {
    class WorkItemChangeSetHandler : BaseHandler
    {
        /// <summary>
        /// Fallback work items when the command parameter has none, and the source of the
        /// repository URL.
        /// </summary>
        private readonly WorkItemWrapper[] workItemWrappers;
        
        public WorkItemChangeSetHandler(WorkItemWrapper[] workItemWrappers)
        {
            this.workItemWrappers = workItemWrappers;
        }

        /// <summary>
        /// Requires a non-empty array. The URL always comes from this array, even when CmdExecuted
        /// takes its work items from the command parameter.
        /// </summary>
        protected override string GetRepositoryURL()
        {
            return workItemWrappers[0].RepositoryURL;
        }

        protected override string GetWorkspaceID()
        {
            return null;
        }
        
        /// <summary>
        /// Every exception is caught and traced at warning level, so a failure shows no message. A
        /// repository that fails validation or is not connected also ends the command silently.
        /// </summary>
        public override void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                WorkItemWrapper[] workItems = null;
                if (args != null && args.Parameter is WorkItemWrapper[])
                {
                    workItems = args.Parameter as WorkItemWrapper[];
                }
                else if (workItemWrappers != null && workItemWrappers.Length > 0)
                {
                    workItems = workItemWrappers;
                }

                if (workItems == null)
                {
                    return;
                }
                
                ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection(null, GetRepositoryURL());
                if (repository != null)
                {
                    if (repository.State.Equals(TeamRepositoryState.CONNECTED))
                    {
                        DisplayResults(repository, workItems);
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "WorkItemChangeSetHandler:CmdExecuted - Error: " + e.ToString());
            }
        }

        public override void CmdCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // The command is always enabled, and marking it handled stops further routing of the
            // query.
            args.CanExecute = true;
            args.Handled = true;
        }

        /// <summary>
        /// Nothing is shown when the search view cannot be found. The new page is activated before
        /// the results are handed to the view.
        /// </summary>
        private void DisplayResults(ITeamRepository repository, WorkItemWrapper[] wrappers)
        {
            SearchView searchPane = this.Searchview;
            if (searchPane != null)
            {
                ChangeSetResultListView view = new ChangeSetResultListView(searchPane);
                searchPane.SetActivePage(view);
                searchPane.ShowResults(new WorkItemChangeSetsData(ChangeSetResultListView.ID, wrappers, repository));
            }
        }

        
        private SearchView Searchview
        {
            get
            {
                // Looked up through the global service provider on each read. It is null when the
                // source control provider service is not registered.
                SccProviderService sccService = Package.GetGlobalService(typeof(SccProviderService)) as SccProviderService;
                if (sccService != null)
                {
                    return sccService.GetSearchView();
                }
                else
                {
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Entry point for the web listener. It passes null arguments, so CmdExecuted falls back to
        /// the work items given to the constructor. A TargetInvocationException is only traced,
        /// while any other exception goes to ExceptionHandler.
        /// </summary>
        public virtual void ExecuteCommandExplicitly(object sender)
        {
            try
            {
                RTCTrace.Msg(TraceLevel.Info, "### Executing... " + this.ToString());
                CmdExecuted(sender, null);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Target invocation exception " + e);
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(null, "WorkItemChangeSetHandler", e);
            }
        }
    }
}
