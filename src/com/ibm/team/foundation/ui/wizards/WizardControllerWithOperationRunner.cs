/*
 * Runs the wizard's work as an operation after the wizard finishes. When the base OnReturn sees a
 * Finished result it calls OnSuccessReturn, which starts an OperationRunner with a progress
 * dialog; the runner executes RunOperation, which subclasses must override, and then hands the
 * outcome to RunCompleted. IsBlockingOperation is copied to the runner each time it starts, so a
 * change made before the wizard finishes takes effect.
 */
using System;
using System.Windows;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui.wizards
{
    public abstract class WizardControllerWithOperationRunner : WizardController
    {
        /// <summary>
        /// Defaults to a blocking run by chaining to the three-argument constructor with true.
        /// </summary>
        public WizardControllerWithOperationRunner(DependencyObject parent, string dialogTitle):this(parent, dialogTitle, true)
        {
            Parent = parent;
            DialogTitle = dialogTitle;
            IsBlockingOperation = true;
        }

        public WizardControllerWithOperationRunner(DependencyObject parent, string dialogTitle, bool isBlocking)
            : base(parent, dialogTitle)
        {
            Parent = parent;
            DialogTitle = dialogTitle;
            IsBlockingOperation = isBlocking;
        }

        public bool IsBlockingOperation
        {
            get;
            set;
        }

        protected override void OnSuccessReturn()
        {
            StartOperationRunner();
        }

        protected virtual void StartOperationRunner()
        {
            // The progress dialog uses the wizard's Parent and DialogTitle; RunOperation receives
            // null as its argument, and RunCompleted is passed as the completion callback.
            OperationRunner<object, Object> runner = new OperationRunner<object, object>(new ProgressMonitorDialog(Parent, DialogTitle));
            runner.IsBlocking = IsBlockingOperation;
            runner.Run(this.RunOperation, null, this.RunCompleted);                
        }

        protected virtual object RunOperation(object arg,
                                  com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            // Subclasses must override this with the wizard's work; the default throws
            // ArgumentException.
            throw new ArgumentException(UiUtilsResources.CLIENT_TO_IMPLEMENT);
        }

        protected virtual void RunCompleted(object arg, object result,
                       bool isCancelled, Exception error)
        {
            // A cancelled run reports nothing, even when error is also set.
            if (isCancelled)
            {
                return;
            }

            // Errors are shown through ExceptionHandler with the wizard's parent and title.
            if (error != null)
            {
                ExceptionHandler.Handle(Parent, DialogTitle, UiUtilsResources.UNEXPECTED_PROBLEM_WIZARD, error);
            }
        }
    }
}
