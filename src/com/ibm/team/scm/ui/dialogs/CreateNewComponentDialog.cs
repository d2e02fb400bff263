/*
 * Asks the user for a new component name. Depending on a context flag fixed at construction, it
 * either just returns that name (editor context) or creates the component in a workspace. Creation
 * runs on an OperationRunner behind a progress dialog: the delegate calls the filesystem client
 * with or without the scope given to the constructor, and WorkerComplete then reports an error or
 * announces the new components. The delegate and WorkerComplete share the isCancellable field.
 * Each public method returns at once when it is called in the other context.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.resources;
using TraceLevel = System.Diagnostics.TraceLevel;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// The Create New Component operation.
    /// </summary>
    public class CreateNewComponentDialog
    {
		/// <summary>
		/// Owns the input and progress dialogs. It is also cast to Window for error reporting and
		/// passed as the sender of the creation event.
		/// </summary>
		private DependencyObject parent;
        /// <summary>
        /// Decides which public method does any work: true enables only
        /// CreateNewComponentInEditMode, and false enables only CreateNewComponent.
        /// </summary>
        private bool editorContext;
        /// <summary>
        /// Keeps its default value when the two-argument constructor is used.
        /// </summary>
        private SourceArtifactVisibility componentScope;
        /// <summary>
        /// Starts true. The worker delegate clears it before the create call, and after that
        /// WorkerComplete no longer returns early on cancellation.
        /// </summary>
        private bool isCancellable = true;

        /// <summary>
        /// Constructor for creating a new component.
        /// </summary>
        /// <param name="parent">The parent of the dialog.</param>
        /// <param name="editorContext"> boolean if the context is editor or not </param>
        public CreateNewComponentDialog(DependencyObject parent, bool editorContext)
        {
			this.parent = parent;
            this.editorContext = editorContext;
        }

        /// <summary>
        /// Constructor for creating a new component.
        /// </summary>
        /// <param name="componentScope"> The kind of component being created (SHARED, EXTERNAL, PERSONAL, BUILD, SYSTEM)</param>
        /// <param name="parent">THe parent of dialog.</param>
        /// <param name="editorContext"> Boolean if the context is editor or not</param>
        public CreateNewComponentDialog(DependencyObject parent, SourceArtifactVisibility componentScope, bool editorContext)
        {
            this.parent = parent;
            this.editorContext = editorContext;
            this.componentScope = componentScope;
        }
        
        /// <summary>
        /// Brings up the name input dialog when creating a new component in the editor
        /// </summary>
        /// <returns>The name from the name input dialog</returns>
        public string CreateNewComponentInEditMode() 
        {
            // Outside the editor no dialog is shown and the caller gets null.
            if (!editorContext) 
            { 
                return null;
            }

            InputDialog dialog = new InputDialog(parent, SCMUILibraryResources.NEWCOMPONENTNAME_DIALOG_TITLE,
                SCMUILibraryResources.NEWCOMPONENTNAME_DIALOG_MESSAGE, String.Empty);
            WPFUtil.ShowModalDialog(dialog);
            String componentName = dialog.Result;

            // Null, empty or whitespace-only input such as "  " counts as no name. Any other input
            // is returned untrimmed.
            if (componentName != null && componentName.Trim().Length != 0)
			{
				return componentName;
			}
			return null;
        }

        /// <summary>
        /// Creates a new component in the repository with the user settings
        /// </summary>
        public void CreateNewComponent(ITeamRepository repository, Workspace workspace) 
        {
            // In the editor CreateNewComponentInEditMode is used instead, so this call does
            // nothing.
            if (editorContext)
            {
                return;
            }

            InputDialog dialog = new InputDialog(parent, SCMUILibraryResources.NEWCOMPONENTNAME_DIALOG_TITLE,
                SCMUILibraryResources.NEWCOMPONENTNAME_DIALOG_MESSAGE, String.Empty);
            WPFUtil.ShowModalDialog(dialog);
            String componentName = dialog.Result;

            // Cancelled or blank input stops here and starts no work.
            if (componentName != null && componentName.Trim().Length != 0)
            {
                ProgressMonitorDialog progressDialog = new ProgressMonitorDialog((parent as FrameworkElement),
                    SCMUILibraryResources.CREATE_NEW_COMPONENT_TITLE);


                OperationRunner<OperationInput, List<IHierarchicalComponentWorkingCopy>> worker =
                    new OperationRunner
                    <OperationInput, List<IHierarchicalComponentWorkingCopy>>
                        (progressDialog);

                OperationRunner<OperationInput, List<IHierarchicalComponentWorkingCopy>>.RunWithProgress
                    del = delegate(OperationInput input, IProgressMonitor monitor)
                {
                    // The work budget is 100: 10 before the call, 80 for the create call's
                    // sub-monitor and 10 in the finally block.
                    monitor = ProgressMonitorUtil.BeginWork(monitor,
                        String.Format(SCMUILibraryResources.CREATE_NEW_COMPONENT_MESSAGE, componentName), 100);
                    try
                    {
                        monitor.Worked(10);
                        // Cleared before the repository call. A cancellation reported after this
                        // point then falls through to the error and event handling in
                        // WorkerComplete.
                        isCancellable = false;
                        // Uses the overload that takes a scope when one is set.
                        if (componentScope != null)
                        {
                            return FilesystemClient.DefaultInstance.CreateNewComponentForWorkspace(repository,
                            workspace, componentName, componentScope, new SubProgressMonitor(monitor, 80));
                        }
                        else
                        {
                            return FilesystemClient.DefaultInstance.CreateNewComponentForWorkspace(repository,
                            workspace, componentName, new SubProgressMonitor(monitor, 80));
                        }               
                    }
                    finally
                    {
                        // Runs whether creation succeeds or throws, so the monitor reaches 100 and
                        // is marked done.
                        monitor.Worked(10);
                        monitor.Done();
                    }
                };

                // The repository and workspace travel in OperationInput so that WorkerComplete can
                // pass them on with the result.
                worker.Run(del, new OperationInput(repository, workspace), WorkerComplete);
            }
        }

        private void WorkerComplete(OperationInput input, List<IHierarchicalComponentWorkingCopy> hComponents, bool isCancelled, Exception error)
        {
            // Only a cancellation that comes before creation began is dropped without notice.
            if (isCancelled && isCancellable)
            {
                return;
            }
            if (error != null)
            {
                ExceptionHandler.Handle(parent as Window, SCMUILibraryResources.CREATE_NEW_COMPONENT_TITLE, SCMUILibraryResources.CREATE_NEW_COMPONENT_ERROR, error);
                return;
            }
			// Notifies listeners of the new components and refreshes the pending-changes cache. A
			// failure here is only traced as a warning.
			try
			{
                ScmEventMediator.DefaultInstance.OnComponentCreated(this.parent, input.Repository, input.Workspace, hComponents);
                PendingChangesSynchronizer.RaiseSyncCacheEvent();
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "CreateNewComponentDialog::WorkerComplete: error: " + e);
			}
        }

        /// <summary>
        /// An immutable pair carried through the runner from Run to WorkerComplete.
        /// </summary>
        private class OperationInput
        {
            public ITeamRepository Repository
            {
                get;
                private set;
            }
            public Workspace Workspace
            {
                get;
                private set;
            }
            internal OperationInput(ITeamRepository repository, Workspace workspace )
            {
                Repository = repository;
                Workspace = workspace;
            }
        }
    }
}
