/*
 * Runs the Load As command for an item in the repository browser. It connects to the item's
 * repository, fetches the item's versionable from its workspace under a progress dialog, then
 * opens a wizard for it. Subclasses describe the item through the abstract properties and choose
 * the wizard in GetWizardData, while this class owns the sequence. CmdExecuted starts the work,
 * DoVersionableWork fetches the versionable, and VersionableWorkerCompleted receives the result
 * and shows the wizard.
 */
using com.ibm.team.filesystem.common.wrappers;
using System;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.repository.common;

using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui;

using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.client;



using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.process.ui.authentication;

using com.ibm.team.repository.client;




namespace com.ibm.team.scm.ui.repositorybrowsermenu.handlers
{
    abstract class LoadAsHandler
    {
        protected readonly JazzSccProvider sccProviderPkg;
        /// <summary>
        /// The owner element for the connection check, the progress dialog and the wizard.
        /// </summary>
        protected readonly DependencyObject parent;

        abstract protected string Title { get; }
        abstract protected string RepositoryURL { get; }

        abstract protected string WorkspaceId { get; }
        abstract protected string ComponentId { get; }
        abstract protected string ItemId { get; }

        abstract protected LoadAsWizardData GetWizardData(ITeamRepository repository, 
                                                          ScmVersionable versionable);

        public LoadAsHandler(JazzSccProvider sccProviderPkg, 
                             DependencyObject parent)
        {
            this.sccProviderPkg = sccProviderPkg;
            this.parent         = parent;
        }

        public void CmdExecuted(Object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                TeamPlatform.GetTeamRepositoryClient();
                
                // A null repository means no usable connection, and the command stops without
                // further work.
                ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection(parent, RepositoryURL);
                
                if (repository == null) return;                

                OperationRunner<ITeamRepository, ScmVersionable> getVersionableOperationRunner = new OperationRunner<ITeamRepository, ScmVersionable>(new ProgressMonitorDialog(parent, ScmUILibraryCommonMessages.LoadFileAs));

                // The repository is passed to DoVersionableWork and, together with its result, to
                // VersionableWorkerCompleted.
                getVersionableOperationRunner.Run(DoVersionableWork, repository, VersionableWorkerCompleted);
            }
            catch (Exception e)
            {
                // Failures while connecting or starting the runner are reported under the
                // subclass's Title.
                ExceptionHandler.Handle(Title, ScmUILibraryCommonMessages.GenericErrorLoadAs, e);
            }

            args.Handled = true;
        }

        public void CmdCanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            // This is always enabled; LoadAsMenuContribution decides whether the command is
            // offered at all.
            e.CanExecute = true;
        }

        private ScmVersionable DoVersionableWork(ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibraryCommonMessages.GettingResourcePath, 10);

            try
            {
                // Looks the item up in a workspace by workspace, component and item ids. The whole
                // 10-unit budget goes to this call, and Done in finally closes the monitor even
                // when the call throws.
                return ScmClient.DefaultInstance.GetFileVersionableForId(repository,
                                                                         "Workspace",
                                                                         WorkspaceId,
                                                                         ComponentId,
                                                                         ItemId,
                                                                         false,
                                                                         new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
        }

        private void VersionableWorkerCompleted(ITeamRepository repository, ScmVersionable result, bool cancelled, Exception error)
        {
            // A cancelled run shows nothing and reports no error.
            if ( cancelled ) return;

            if ( error != null )
            {
                ExceptionHandler.Handle(ScmUILibraryCommonMessages.LoadFileAs, ScmUILibraryCommonMessages.GenericErrorLoadAs, error);
                return;
            }

            // The subclass builds the wizard data for the fetched versionable, and Show opens the
            // wizard.
            LoadAsWizardData wizardData = GetWizardData(repository, result);

            wizardData.Show();
        }
    }
}
