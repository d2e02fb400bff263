using com.ibm.team.foundation.ui.wizards;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.ui.wizards
{
    /// <summary>
    ///     This class is a holder of generic data for wizards and their return handlers. Data based specific to wizards are
    ///     derived from it.
    /// </summary>
    public abstract class WizardData
    {
        // Required parent to be set on this _ screen.
        public DependencyObject Parent { get; set; }

        public string DialogTitle { get; set; }

        // Abstract. Required to be implemented by child class
        public abstract Page CreateFirstPage();

        public event WizardReturnEventHandler WizardReturnHandler;

        public WizardData(DependencyObject parent, string dialogTitle)
        {
            Parent = parent;
            DialogTitle = dialogTitle;
        }

        /// <summary>
        /// Raises the return event first, so the dialog closes before the operation starts. With no
        /// subscriber, nothing runs, even on finish.
        /// </summary>
        public virtual void OnReturn(object sender, WizardReturnEventArgs e)
        {
            // Trigger on return event
            if (WizardReturnHandler != null)
            {
                WizardReturnHandler(sender, e);

                // On finish, start operation runner to run operation.
                if (e.Result == WizardResult.Finished)
                    StartOperationRunner();
            }
        }

        /// <summary>
        /// Runs RunOperation under a progress dialog owned by Parent and reports the outcome to
        /// RunCompleted.
        /// </summary>
        protected virtual void StartOperationRunner()
        {
            IProgressViewer viewer = new ProgressMonitorDialog(Parent, DialogTitle);
            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(viewer);

            operationRunner.Run(
                // Operation to run
                RunOperation,
                // Optional argument to pass to the operation
                null,
                // Operation complete handler for further processing of result / exception
                RunCompleted);
        }

        /// <summary>
        /// Subclasses that finish with an operation must override this; the base always throws.
        /// </summary>
        protected virtual object RunOperation(object arg, IProgressMonitor monitor)
        {
            throw new System.ArgumentException(CommonMessages.TO_BE_IMPLEMENTED);
        }

        /// <summary>
        /// Cancellation suppresses error reporting; a successful result is ignored here.
        /// </summary>
        protected virtual void RunCompleted(object arg, object result, bool isCancelled, System.Exception error)
        {
            if (isCancelled) return;

            if (error != null)
                ExceptionHandler.HandleException(Parent, DialogTitle, error.Message, error);
        }

        /// <summary>
        /// Blocks until the dialog closes; the dialog subscribes to the return event and shows the
        /// first page.
        /// </summary>
        public void Show()
        {
            WPFUtil.ShowModalDialogOverridableByChildren(new WizardMainDialogBox(Parent, this));
        }
    }
}
