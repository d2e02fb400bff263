/*
 * Command handler for opening the selected project area in the web UI. CreateOperation reads the
 * tree view from the command parameter and wraps the selected project area's working copy in an
 * operation. That operation's Run only marks the monitor done. The actual opening happens
 * afterward in RunCompleted, through WebUtil. The command is enabled only when a logged-in project
 * area is selected.
 */
using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.process.ui.resources;
using com.ibm.team.process.ui.utils;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.common;

namespace com.ibm.team.process.ui.handlers
{
    public class OpenWebUICommandHandler : OperationCommandHandler
    {
        public OpenWebUICommandHandler(DependencyObject parentControl, ICommand command): base(parentControl, command)
        {
        }

        class OpenWebUIOperation : AbstractOperation
        {
            public ProjectAreaWorkingCopy ProjectArea { get; private set; }
    
            public OpenWebUIOperation(ProjectAreaWorkingCopy paCopy)
            {
                ProjectArea = paCopy;
            }

            /// <summary>
            /// Always returns true; the finally block makes monitor.Done() run on every exit path.
            /// </summary>
            public override bool Run(IProgressMonitor monitor)
            {
                try
                {
                    return true;
                }
                finally
                {
                    monitor.Done();
                }
            }
        }

        public override String ActionTitle
        {
            get { return ProcessUIResources.OpenWebUIForProject; }
        }

        protected override String ErrorMessage
        {
            get { return ProcessUIResources.OpenWebUIForProject_Error; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            object treeView = ea.Parameter;
            ProjectAreaWorkingCopy paCopy = GetPAWC(treeView);
            // paCopy is null when the selection is not a project area. The operation carries it
            // unchanged to RunCompleted.
            return new OpenWebUIOperation(paCopy);
        }

        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // Only a cancelled run or one with an error is passed to the base implementation; a
            // run without either goes straight to the opening step below.
            if (cancelled || error != null)
            {
                base.RunCompleted(operation, result, cancelled, error);
            }

            try
            {
                if (operation is OpenWebUIOperation)
                {
                    // Any exception from opening the web UI is reported through ExceptionHandler,
                    // using this command's ActionTitle and ErrorMessage.
                    WebUtil.OpenProjectInWebUI(((OpenWebUIOperation)operation).ProjectArea);
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(ParentControl, ActionTitle, ErrorMessage, e);
            }
        }

        /// <summary>
        /// Enabled only when the selected tree node is a project area whose working copy is
        /// STATE_LOGGED_IN.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            ProjectAreaWorkingCopy paCopy = GetPAWC(args.Parameter);            
            return paCopy != null && paCopy.State == ProjectAreaState.STATE_LOGGED_IN;
        }

        /// <summary>
        /// Returns null unless the parameter is a CustomTreeView whose selected item is a
        /// TATreeItem of type PROJECT_AREA and whose Handle is a ProjectAreaWorkingCopy. Both
        /// CreateOperation and EvaluateCanExecute rely on this lookup.
        /// </summary>
        private static ProjectAreaWorkingCopy GetPAWC(object treeView)
        {
            ProjectAreaWorkingCopy paCopy = null;
            CustomTreeView tv = treeView as CustomTreeView;
            if (tv != null)
            {
                TATreeItem item = tv.SelectedItem as TATreeItem;
                if (item != null && item.Type == TATreeItemType.PROJECT_AREA)
                {
                    paCopy = item.Handle as ProjectAreaWorkingCopy;
                }
            }
            return paCopy;
        }
    }
}
