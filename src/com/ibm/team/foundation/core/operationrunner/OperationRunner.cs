#region using

using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner.internalimpl;
using com.ibm.team.foundation.core.resources;

#endregion

namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// Helper class for running an operation with a progress monitor asynchronously and getting a notification when
    /// the operation finishes.  This simplifies running an operation and showing progress in the UI so that the 
    /// caller only has to create an <code>OperationRunner</code> and call 
    /// <A HREF="fCBEAEDEA-6525-6394-A376-CFAA99540DDF.html#iBBDE4C61-8E75-2E25-D88D-4F65A179A06F">Run</A> providing
    /// a worker delegate and a run completed delegate.
    /// </summary>
    /// <typeparam name="P">The type of the argument which will be passed to the background worker delegate</typeparam>
    /// <typeparam name="R">The type of the result returned by the operation</typeparam>
    public class OperationRunner<P, R> where P : class
    {
        public delegate R RunWithProgress(P argument, IProgressMonitor monitor);

        public delegate void RunCompleted(P argument, R result, bool isCanceled, Exception exception);

        private readonly List<IProgressViewer> progressViewers;
        private BackgroundWorkerImpl<P, R> worker;

        /// <summary>
        /// Creates an <code>OperationRunner</code>.
        /// </summary>
        /// <param name="viewer">The viewer to use for reporting progress and handling unhandled exceptions (unless
        /// <A HREF="fD26BE57-07A4-D44A-3F90-34AB554F8998.html#i019BFF9C-C2D1-3978-B751-619CEC699284">Throw Exceptions</A>
        /// is true).  If viewer is null, no progress viewer will be shown, but exceptions will be caught and ignored.</param>
        public OperationRunner(IProgressViewer viewer)
        {
            progressViewers = new List<IProgressViewer>();
            // A null viewer is replaced by a hidden one, so progressViewers[0] is never null.
            progressViewers.Add(viewer ?? new HiddenProgressViewer());
            CanCancel = true;
            IsBlocking = false;
            // Cancellation is allowed and runs are non-blocking unless the caller changes these
            // before Run.
            DefaultExceptionMessage = CoreResources.OperationRunner_default_exception_message;
        }

        /// <summary>
        /// Allows another IProgressViewer to be registered.
        /// </summary>
        /// <param name="viewer">Another IProgressViewer</param>
        public void AddProgressViewer(IProgressViewer viewer)
        {
            progressViewers.Add(viewer);
        }

        /// <summary>
        /// Gets/sets whether the operation is canceling.  Note that this is actually implemented by the
        /// progress monitor and can be used by the delegate to check whether or not to cancel.  The delegate
        /// can also set this to false to indicate that an operation is not cancellable.
        /// </summary>
        public bool CanCancel { get; set; }

        /// <summary>
        /// Gets/sets whether or not throw exceptions should be thrown back to the caller (if true) or whether they should
        /// be captured and passed in to the run completed delegate (if false).
        /// </summary>
        public bool ThrowExceptions { get; set; }

        /// <summary>
        /// Gets/sets whether or not this operation is blocking.  When true, a blocking progress dialog is shown
        /// instead of a non-blocking progress part in the window toolbar. The default value is false.
        /// </summary>
        public bool IsBlocking { get; set; }

        /// <summary>
        /// The message to show when the runcompleted handler is null and an unhandled exception has been detected.
        /// </summary>
        public string DefaultExceptionMessage { get; set; }

        /// <summary>
        /// Runs the specified operation with progress monitor.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <param name="operationArgument">The operation argument; will be passed to the operation and to the completed handler.</param>
        /// <param name="runCompleted">The run completed delegate: null is ok if the caller does not need notification
        /// of completion.</param>
        /// <returns>returns the computed result</returns>
        public R Run(RunWithProgress operation, P operationArgument, RunCompleted runCompleted)
        {
            return Schedule(0, operation, operationArgument, runCompleted);
        }
        
        /// <summary>
        /// Schedules the specified operation to run after at least the specified number of milliseconds.
        /// If an associated completion handler is passed in, it will be called after the delegate is done.
        /// If no completion handler is passed in, unhandled exceptions are shown with DefaultExceptionMessage.
        /// </summary>
        /// <param name="delayInMillis">The delay after which this runnable will execute relative to the current time</param>
        /// <param name="operation">The operation to be scheduled.</param>
        /// <param name="operationArgument">The argument of the operation: it will be passed to the delegate and
        /// to the run completed handler.</param>
        /// <param name="runCompleted">The run completed handler, if non null will be called when the
        /// delegate has completed or has thrown an exception.</param>
        /// <returns>synchronous result or null if not available</returns>
        public R Schedule(int delayInMillis, RunWithProgress operation, P operationArgument, RunCompleted runCompleted)
        {
            // Each call makes a new worker; Cancel and IsBusy only see the most recent one.
            worker = new BackgroundWorkerImpl<P, R>(progressViewers, operation, runCompleted ?? GetDefaultRunCompleted());
            worker.WorkerSupportsCancellation = CanCancel;
            worker.ThrowExceptions = ThrowExceptions;
            worker.Run(delayInMillis, operationArgument, IsBlocking);
            // For a non-blocking run the result may not be ready yet and the default value is
            // returned.
            return worker.Result;
        }

         private RunCompleted GetDefaultRunCompleted()
        {
            // Used when the caller gives no completion handler, so an exception is still shown on
            // the first viewer.
            return delegate (P argument, R result, bool isCanceled, Exception exception)
                       {
                           if (exception != null)
                           {
                               progressViewers[0].ShowUnhandledException(DefaultExceptionMessage, exception);
                           }
                       };
        }

        /// <summary>
        /// Cancels the background worker.  This has the same effect as calling CancelAsync on the background
        /// worker. The delegate may then return normally with the result set to null and with the cancelled
        /// flag set to true.  It is the responsibility of the delegate to check for cancelation by calling
        /// IsCancellationPending on the background worker.
        /// </summary>
        public void Cancel()
        {
            if (worker != null)
            {
                worker.CancelRun();
            }
        }

        /// <summary>
        /// Returns a value indicating whether or not the background worker is busy.
        /// </summary>
        public bool IsBusy
        {
            get { return worker != null && worker.IsBusy; }
        }
    }
}
