/*
 * Runs an operation on a thread pool thread and delivers its outcome once. Run queues DoWork and
 * shows the viewers. For a blocking run it waits on the finished event and then calls Complete on
 * the caller's thread. For a non-blocking run the worker posts Complete to the captured
 * SynchronizationContext, or calls it directly when there is none. DoWork leaves Result or the
 * caught exception in fields that Complete reads later. ViewerProgressMonitor, shared by the
 * operation and CancelRun, turns reported work into percentages for every viewer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace com.ibm.team.foundation.core.operationrunner.internalimpl
{
    /// <summary>
    /// Runs one operation of an OperationRunner on a worker thread, reports its progress to the
    /// viewers and hands the result to the completion handler: on the caller's synchronization
    /// context for a non-blocking run, on the caller's thread after the viewers close for a
    /// blocking one.
    /// </summary>
    public class BackgroundWorkerImpl<P, R> where P : class
    {
        private readonly List<IProgressViewer> viewers;
        private readonly OperationRunner<P, R>.RunWithProgress operation;
        private readonly OperationRunner<P, R>.RunCompleted runCompleted;
        /// <summary>
        /// Set by DoWork once the operation has ended; no code in this class resets it.
        /// </summary>
        private readonly ManualResetEvent finished = new ManualResetEvent(false);
        private ViewerProgressMonitor monitor;
        /// <summary>
        /// Written on the worker thread, and read by Complete only after the work has ended.
        /// </summary>
        private Exception error;

        public BackgroundWorkerImpl(List<IProgressViewer> viewers, OperationRunner<P, R>.RunWithProgress operation,
                                    OperationRunner<P, R>.RunCompleted runCompleted)
        {
            this.viewers = viewers;
            this.operation = operation;
            this.runCompleted = runCompleted;
        }

        public bool WorkerSupportsCancellation { get; set; }

        public bool ThrowExceptions { get; set; }

        public R Result { get; private set; }

        public bool IsBusy { get; private set; }

        /// <summary>
        /// Only sets the monitor's flag, so the operation stops only if it checks Canceled; before
        /// a run it does nothing.
        /// </summary>
        public void CancelRun()
        {
            if (WorkerSupportsCancellation && monitor != null)
            {
                monitor.Cancel();
            }
        }

        public void Run(int delay, P argument, bool blocking)
        {
            IsBusy = true;
            monitor = new ViewerProgressMonitor(viewers);
            // Read here on the calling thread, because a pool thread does not carry the caller's
            // context.
            SynchronizationContext context = SynchronizationContext.Current;
            // With cancellation off, the viewers get a null handler and so have no cancel
            // callback.
            EventHandler cancelHandler = WorkerSupportsCancellation ? (s, e) => CancelRun() : null;

            ThreadPool.QueueUserWorkItem(delegate
            {
                // Thread.Sleep takes milliseconds, so a delay of 500 postpones the start by half a
                // second.
                if (delay > 0)
                {
                    Thread.Sleep(delay);
                }
                DoWork(argument);
                // In a blocking run the worker never calls Complete; the waiting caller does.
                if (!blocking)
                {
                    if (context != null)
                    {
                        context.Post(delegate { Complete(argument); }, null);
                    }
                    else
                    {
                        Complete(argument);
                    }
                }
            });

            // The viewers are shown after the work is queued, and the blocking flag tells them
            // which kind of run this is.
            foreach (IProgressViewer viewer in viewers)
            {
                viewer.Show(blocking, cancelHandler);
            }

            if (blocking)
            {
                // Returns only after DoWork's finally block, that is after every viewer's Finish.
                finished.WaitOne();
                Complete(argument);
            }
        }

        private void DoWork(P argument)
        {
            try
            {
                foreach (IProgressViewer viewer in viewers)
                {
                    viewer.Start();
                }
                Result = operation(argument, monitor);
            }
            catch (Exception e)
            {
                // Kept instead of thrown on the pool thread; Complete reports it later.
                error = e;
            }
            finally
            {
                // Runs on success and on failure, passing whether a cancel was requested.
                foreach (IProgressViewer viewer in viewers)
                {
                    viewer.Finish(monitor.Canceled);
                }
                finished.Set();
            }
        }

        private void Complete(P argument)
        {
            IsBusy = false;
            // Cancellation counts when the flag was set or when the operation threw
            // OperationCanceledException.
            bool canceled = monitor.Canceled || error is OperationCanceledException;
            if (error != null && ThrowExceptions)
            {
                // Rethrows with the original stack trace, and runCompleted is then not called.
                ExceptionDispatchInfo.Capture(error).Throw();
            }
            if (runCompleted != null)
            {
                // Example: an operation that throws OperationCanceledException yields (argument,
                // default(R), true, null), so the handler sees the cancel and not the exception.
                runCompleted(argument, canceled ? default(R) : Result, canceled, canceled ? null : error);
            }
        }

        /// <summary>
        /// Turns the work reported by the operation into a percentage for the viewers.
        /// </summary>
        private class ViewerProgressMonitor : IProgressMonitor
        {
            private readonly List<IProgressViewer> viewers;
            private string task;
            private string subtask;
            private double total;
            private double worked;
            /// <summary>
            /// Volatile because Cancel is called from another thread while the worker reads the
            /// flag.
            /// </summary>
            private volatile bool canceled;

            public ViewerProgressMonitor(List<IProgressViewer> viewers)
            {
                this.viewers = viewers;
            }

            public void Cancel()
            {
                canceled = true;
            }

            public void BeginWork(string taskName, int work)
            {
                task = taskName;
                total = work;
                worked = 0;
                Report();
            }

            public string Subtask
            {
                set
                {
                    subtask = value;
                    Report();
                }
            }

            public void Worked(int work)
            {
                InternalWorked(work);
            }

            public void InternalWorked(double work)
            {
                // Clamped to the total: with total 40 and worked 35, Worked(10) leaves 40, not 45.
                worked = Math.Min(total, worked + work);
                Report();
            }

            public void Done()
            {
                // Jumps straight to 100% whenever BeginWork set a positive total.
                worked = total;
                Report();
            }

            public bool Canceled
            {
                get { return canceled; }
            }

            private void Report()
            {
                // A total of 0, for example before BeginWork, reports 0% instead of dividing by
                // zero; 10 of 40 gives 25.
                double percentage = total > 0 ? 100 * worked / total : 0;
                foreach (IProgressViewer viewer in viewers)
                {
                    viewer.ProgressChanged(percentage, task, subtask);
                }
            }
        }
    }
}
