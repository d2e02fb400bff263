/*
 * Opens the locate-change-set editor for a selection of work items, change sets, baselines,
 * workspaces or snapshots. Each constructor keeps the repository URL of the first element in its
 * array. CmdExecuted branches on the runtime type of the command parameter, validates a connection
 * to that stored URL, and opens the editor only if the repository is logged in. The parameter list
 * goes into the argument slot that matches its kind. The command is always enabled, and any
 * exception during execution is only traced as a warning.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.locatechangeset;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.workitem.common.wrapper;

namespace com.ibm.team.scm.workitem.handlers
{
    /// <summary>
    /// Opens an editor and allows user to search for change sets by bugs/baseline sets
    /// </summary>
    public class LocateChangeSetHandler : BaseHandler
    {
        /// <summary>
        /// Taken from the first element of the constructor's array; it stays null when the array is
        /// null or empty, and GetRepositoryURL then returns null.
        /// </summary>
        private readonly string repositoryURL;

        //Constructors
        public LocateChangeSetHandler(WorkItemWrapper[] workItemWrappers)
        {
            // Only the first element is read; the URLs of later elements are not compared.
            if (workItemWrappers != null && workItemWrappers.Length > 0)
            {
                repositoryURL = workItemWrappers[0].RepositoryURL;
            }
        }
        public LocateChangeSetHandler(BaselineWrapper[] baselineWrappers)
        {
            if (baselineWrappers != null && baselineWrappers.Length > 0)
            {
                repositoryURL = baselineWrappers[0].RepositoryURL;
            }
        }
        public LocateChangeSetHandler(WorkspaceWrapper[] workspaceWrappers)
        {
            if (workspaceWrappers != null && workspaceWrappers.Length > 0)
            {
                repositoryURL = workspaceWrappers[0].RepositoryURL;
            }
        }
        public LocateChangeSetHandler(ChangeSetData[] csWrappers) {
            if (csWrappers != null && csWrappers.Length > 0)
            {
                repositoryURL = csWrappers[0].RepositoryURL;
            }
        }
        public LocateChangeSetHandler(SnapshotWrapper[] snapshotWrappers) {
            if (snapshotWrappers != null && snapshotWrappers.Length > 0)
            {
                repositoryURL = snapshotWrappers[0].RepositoryURL;
            }
        }

        //Command Handlers
        public override void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            // The branch is chosen from args.Parameter, while the URL comes from the constructor,
            // so the connection is always resolved against the stored URL whatever the parameter
            // holds.
            try{
                // A parameter of any other type, including null, matches no branch and the command
                // does nothing.
                if (args.Parameter is WorkItemWrapper[]){
                    var wrappers = (args.Parameter as WorkItemWrapper[]).ToList();

                    // A null result means no connection could be obtained, and the editor is not
                    // opened.
                    ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(null, GetRepositoryURL());

                    if (repo != null){
                        // Any state other than LOGGED_IN ends the command silently.
                        if (repo.State.Equals(TeamRepositoryState.LOGGED_IN)){
                            //open editor
                            LocateChangeSetViewUtil.ShowLocateChangeSetEditor(repo, wrappers, null);
                        }
                    }
                }
                else if (args.Parameter is ChangeSetData[])
                {
                    var changeSetWrappers = (args.Parameter as ChangeSetData[]).ToList();

                    ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(null, GetRepositoryURL());

                    if (repo != null)
                    {
                        if (repo.State.Equals(TeamRepositoryState.LOGGED_IN))
                        {
                            //open editor
                            LocateChangeSetViewUtil.ShowLocateChangeSetEditor(repo, null, changeSetWrappers);
                        }
                    }
                }
                else if (args.Parameter is BaselineWrapper[]){
                    var baselineWrappers = (args.Parameter as BaselineWrapper[]).ToList();

                    ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(null, GetRepositoryURL());

                    if (repo != null){
                        if (repo.State.Equals(TeamRepositoryState.LOGGED_IN)){
                            //open editor
                            LocateChangeSetViewUtil.ShowLocateChangeSetEditor(repo, null, baselineWrappers, null);
                        }
                    }
                }
                else if (args.Parameter is WorkspaceWrapper[]){
                    var workspaceWrappers = (args.Parameter as WorkspaceWrapper[]).ToList();
                    ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(null, GetRepositoryURL());

                    if (repo != null){
                        if (repo.State.Equals(TeamRepositoryState.LOGGED_IN)){
                            //open editor
                            LocateChangeSetViewUtil.ShowLocateChangeSetEditor(repo, workspaceWrappers, null, null);
                        }
                    }
                }
                else if (args.Parameter is SnapshotWrapper[]){
                    var snapshotWrappers = (args.Parameter as SnapshotWrapper[]).ToList();
                    ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(null, GetRepositoryURL());

                    if (repo != null)
                    {
                        if (repo.State.Equals(TeamRepositoryState.LOGGED_IN))
                        {
                            //open editor
                            LocateChangeSetViewUtil.ShowLocateChangeSetEditor(repo, null, null, snapshotWrappers);
                        }
                    }
                }
            }
            catch (Exception e){
                // Failures in connection validation or in opening the editor are written to the
                // trace only; the user sees no dialog.
                RTCTrace.Msg(TraceLevel.Warning, "LocateChangeSetHandler:CmdExecuted - Error: " + e.ToString());
            }
        }

        /// <summary>
        /// The command is enabled regardless of parameter or connection state, and Handled stops
        /// the routed event from reaching other handlers.
        /// </summary>
        public override void CmdCanExecute(object sender, CanExecuteRoutedEventArgs args){
            args.CanExecute = true;
            args.Handled = true;
        }
        
        protected override string GetRepositoryURL(){
            return repositoryURL;
        }

        /// <summary>
        /// This handler carries no workspace context, so it reports none.
        /// </summary>
        protected override string GetWorkspaceID(){
            return null;
        }
    }
}
