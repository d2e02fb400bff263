/*
 * Adds the selected streams, workspaces, queries, snapshots or change sets to a folder the user
 * picks in a dialog. The command is enabled only for a non-empty selection whose first item is one
 * of those five kinds and whose other items share that item's type. Executing it shows the dialog,
 * then runs the add in the background through an operation runner with a hidden progress viewer.
 * The completion callback traces a cancel, shows an error dialog on failure, and otherwise inserts
 * the returned tree items into the destination folder in sort order.
 */
using System;
using com.ibm.team.foundation.core;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.teamartifact.container;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.handlers
{
    class AddToContainerCommandHandler : CommandHandler
    {
        private readonly DependencyObject parent;    
        /// <summary>
        /// The same list reference is used for enablement, handed to the dialog and sent to the add
        /// call, so later changes the caller makes to it show up here.
        /// </summary>
        private List<Object> handles;
        public AddToContainerCommandHandler(DependencyObject parentControl, List<Object> handles)
            : base(parentControl, SCMUILibraryCommands.AddToContainer)
        {
            this.parent = parentControl;
            this.handles = handles;
        }

 
        public override string ActionTitle
        {
            get
            {
                return ScmUILibrary_VSResources.ADD_TO_FOLDER;
            }
        }
        protected override string ErrorMessage
        {
            get
            {
                return ScmUILibrary_VSResources.ADD_TO_FOLDER_Failed_Message;
            }
        }

        /// <summary>
        /// Determine if a list of objects are all of the same type
        /// </summary>
        private bool AreAllOfSameType(Object[] items)
        {
            // Reads items[0] before any check, so the array must be non-empty with a non-null
            // first element. EvaluateCanExecute ensures the array is non-empty by testing
            // handles.Count first.
            Type type = items[0].GetType();
            foreach (Object item in items)
            {
                // IsAssignableFrom lets subclasses of the first item's type pass. If the first
                // item is a base type and a later item derives from it, the result is true, but in
                // the reverse order it is false.
                if (item == null || !type.IsAssignableFrom(item.GetType()))
                {
                    return false;
                }
            }
            return items.Length != 0;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (handles.Count <= 0)
            {
                return false;
            }
            // The first handle decides the kind, and AreAllOfSameType then rejects mixed
            // selections, for example a snapshot followed by a change set.
            return (handles[0] is StreamWorkingCopy || handles[0] is WorkspaceWorkingCopy || handles[0] is ScmQueryItemWrapper
                || handles[0] is SnapshotWrapper || handles[0] is ChangeSetWrapper) && AreAllOfSameType(handles.ToArray());
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            AddToContainerDialog dialog = new AddToContainerDialog(handles, false);
            dialog.ShowDialog();
            // Nothing is added unless the user confirmed the dialog.
            if ((bool)dialog.DialogResult)
            {
                ScmTreeItem targetFolder = dialog.getDestinationFolder() as ScmTreeItem;
     
                OperationRunner<ScmTreeItem, List<ScmTreeItem>> runner = new OperationRunner<ScmTreeItem, List<ScmTreeItem>>(new HiddenProgressViewer());
                // The delegate reads the captured targetFolder, which is the same value passed as
                // the runner's input. The list of new tree items it returns reaches
                // AddToContainerCompleted as addedNodes.
                runner.Run(
                    new OperationRunner<ScmTreeItem, List<ScmTreeItem>>.RunWithProgress(delegate(ScmTreeItem targetFolder1, IProgressMonitor monitor)
                    {
                        return ContainerDataProvider.DefaultInstance.addToContainer(targetFolder, handles, monitor);
                    }),
                     targetFolder, AddToContainerCompleted);
            }
        }

        private static void AddToContainerCompleted(ScmTreeItem destinationFolder, List<ScmTreeItem> addedNodes, bool isCanceled, Exception exception)
        {
            if (isCanceled)
            {
                RTCTrace.Msg(TraceLevel.Info, "SCMUILibraryCommandHandlers.AddToFolderCompleted operation cancelled.");
                return;
            }

            if (exception != null)
            {
                RTCTrace.Msg(TraceLevel.Error, exception);
                // The error dialog's owner is the destination folder's handle, if that handle is a
                // DependencyObject.
                WPFUtil.ShowModalDialog(new ErrorDialog((destinationFolder.Handle) as DependencyObject,
                ScmUILibrary_VSResources.Error_Title,
                new Status(Severity.ERROR, exception.Message)));
                return;
            }
            // New nodes are inserted only into a folder whose children are already resolved. A
            // folder with unresolved children gets nothing inserted here.
            if (!PendingChildrenComputer.HasUnresolvedChildren(destinationFolder))
            {
                foreach (ScmTreeItem newItem in addedNodes)
                {
                    destinationFolder.InsertBySortAttribute(newItem);
                }
            }
        }
    }
}
