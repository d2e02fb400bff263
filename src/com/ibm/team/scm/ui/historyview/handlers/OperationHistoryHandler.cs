/*
 * Command handler that opens the history view on an operation-history input for either a component
 * or a workspace; each constructor sets one of the two and leaves the other null. Executing builds
 * the input from the component when present and otherwise from the workspace. It also finds the
 * native window handle of the parent control, if there is one, and passes the input and handle to
 * the history view package. The command is enabled for any workspace, and for a component only
 * when the component belongs to a workspace and is not marked as locally removed.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.inputs;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    /// <summary>
    /// Handler to show the history inside the operation
    /// </summary>
    public class OperationHistoryHandler : CommandHandler
    {
        /// <summary>
        /// When null, executing builds the input but shows nothing.
        /// </summary>
        private readonly IHistoryViewPackage historyViewPackage;

        private readonly ComponentWrapper componentWrapper;

        private readonly WorkspaceWrapper workspaceWrapper;

        /// <summary>
        /// Construcstor for OperationHistoryHandler
        /// </summary>
        /// <param name="parent">parent object</param>
        /// <param name="historyViewPackage">History view package handle against which to register this operation</param>
        /// <param name="componentWrapper">component wrapper</param>
        public OperationHistoryHandler(DependencyObject parent, IHistoryViewPackage historyViewPackage, ComponentWrapper componentWrapper)
            : base(parent, HistoryCommands.ShowHistoryView)
        {
            this.historyViewPackage = historyViewPackage;
            this.componentWrapper = componentWrapper;
            // Cleared so that execution and enablement take the component path.
            this.workspaceWrapper = null;
        }

        /// <summary>
        /// Construcstor for OperationHistoryHandler
        /// </summary>
        /// <param name="parent">parent object</param>
        /// <param name="historyViewPackage">History view handle against which to register this operation</param>
        /// <param name="workspaceWrapper">work space wrapper</param>
        public OperationHistoryHandler(DependencyObject parent, IHistoryViewPackage historyViewPackage, WorkspaceWrapper workspaceWrapper)
            : base(parent, HistoryCommands.ShowHistoryView)
        {
            this.historyViewPackage = historyViewPackage;
            this.componentWrapper = null;
            // The component is left null so the workspace path is taken.
            this.workspaceWrapper = workspaceWrapper;
        }

        /// <summary>
        /// Action title for operation
        /// </summary>
        public override string ActionTitle
        {
            get
            {
                return ScmUIHistoryViewResources.ComponentHistoryBinding_error_title;
            }
        }

        /// <summary>
        /// error message which appears in case of exception while performing the operation
        /// </summary>
        protected override string ErrorMessage
        {
            get
            {
                return ScmUIHistoryViewResources.ComponentHistoryBinding_error_message;
            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            OperationHistoryInput operationHistoryInput = null;
            // The component is checked first; otherwise the workspace builds the input, and it is
            // null only if null was passed to the constructor.
            if (componentWrapper != null)
            {
                operationHistoryInput = new OperationHistoryInput(componentWrapper);
            }
            else
            {
                operationHistoryInput = new OperationHistoryInput(workspaceWrapper);
            }
            if (historyViewPackage != null)
            {
                // Zero is passed when there is no parent control or when the control is not hosted
                // in a Win32 window source.
                IntPtr windowHandle = IntPtr.Zero;
                if (ParentControl != null)
                {
                    HwndSource window = PresentationSource.FromDependencyObject(ParentControl) as HwndSource;
                    if (window != null)
                    {
                        windowHandle = window.Handle;
                    }
                }

                historyViewPackage.ShowHistory(operationHistoryInput, windowHandle);
            }
        }

        /// <summary>
        /// For a component, the command is enabled only when it has a workspace and its describing
        /// DTO is either not a ComponentSyncDTO or not marked locally removed. Any workspace
        /// enables it, and the command is disabled when neither is set.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (componentWrapper != null)
            {
                if (componentWrapper.WorkspaceWrapper == null)
                {
                    return false;
                }
                ComponentSyncDTO componentSyncDTO = componentWrapper.DescribingDTO as ComponentSyncDTO;
                return (componentSyncDTO == null || !componentSyncDTO.LocalRemovedType);
            } else if (workspaceWrapper != null)
            {
                return true;
            }
            return false;
        }
    }
}
