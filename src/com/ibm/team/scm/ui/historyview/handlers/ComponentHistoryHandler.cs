using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.ui.historyview.view.inputs;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    /// <summary>
    /// Handler to show the history of a component
    /// </summary>
    public class ComponentHistoryHandler : CommandHandler
    {
        private readonly IHistoryViewPackage historyViewPackage;
        private readonly ComponentWrapper componentWrapper;

        /// <summary>
        /// Construcstor for ComponentHistoryHandler
        /// </summary>
        /// <param name="parent">parent object</param>
        /// <param name="historyViewPackage">History view handle against which to register this operation</param>
        /// <param name="componentWrapper">component wrapper</param>
        public ComponentHistoryHandler(DependencyObject parent, IHistoryViewPackage historyViewPackage, ComponentWrapper componentWrapper)
            : base(parent, HistoryCommands.ShowHistoryView)
        {
            this.historyViewPackage = historyViewPackage;
            this.componentWrapper = componentWrapper;
        }

        /// <summary>
        /// Construcstor for ComponentHistoryHandler
        /// </summary>
        /// <param name="historyViewPackage">History view handle against which to register this operation</param>
        /// <param name="componentWrapper">component wrapper</param>
        public ComponentHistoryHandler(IHistoryViewPackage historyViewPackage, ComponentWrapper componentWrapper)
            : this(null, historyViewPackage, componentWrapper)
        {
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

        /// <summary>
        /// Nothing is shown when no history view package is given, although the input is still
        /// built.
        /// </summary>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            ChangeSetsFromComponent componentInput = new ChangeSetsFromComponent(componentWrapper);
            if (historyViewPackage != null)
            {
                IntPtr windowHandle = IntPtr.Zero;
                if (ParentControl != null)
                {
                    HwndSource window = PresentationSource.FromDependencyObject(ParentControl) as HwndSource;
                    if (window != null)
                    {
                        windowHandle = window.Handle;
                    }
                }

                historyViewPackage.ShowHistory(componentInput, windowHandle);
            }
        }

        /// <summary>
        /// The component must belong to a workspace and must not be marked locally removed. A
        /// component without a sync DTO is allowed.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (componentWrapper.WorkspaceWrapper == null)
            {
                return false;
            }
            ComponentSyncDTO componentSyncDTO = componentWrapper.DescribingDTO as ComponentSyncDTO;
            return (componentSyncDTO == null || !componentSyncDTO.LocalRemovedType);
        }
    }

}
