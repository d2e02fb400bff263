/*
 * Shows operation progress as text in a given TextBlock, and can disable a UIElement while the
 * operation runs. Progress calls from any thread write the formatted message under updateLock and
 * post UpdateStatusMessage to the label's dispatcher. Finish clears the message and posts
 * PerformFinish, which shows the empty text, re-enables the element and sets finished. A blocking
 * Show pumps the dispatcher until finished is set, so it does not return before Finish has been
 * called and processed. The cancel handler passed to Show is not used.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui.operationrunner
{
    public class EmbeddedProgressViewer : IProgressViewer
    {
        private readonly TextBlock label;
        /// <summary>
        /// Written by progress callers and read on the UI thread; updateLock guards both sides.
        /// </summary>
        private string progressMessage;
        /// <summary>
        /// Set by PerformFinish on the UI thread and polled by the blocking loop in Show.
        /// </summary>
        private bool finished;

        private readonly object updateLock = new object();

        /// <summary>Disables nothing while the operation runs.</summary>
        public EmbeddedProgressViewer(TextBlock label, bool showSubTasks)
            : this(label, showSubTasks, null)
        {
        }

        public EmbeddedProgressViewer(TextBlock label, bool showSubTasks, UIElement elementToDisable)
        {
            this.label = label;
            ElementToDisable = elementToDisable;
            finished = false;
            ShowSubTasks = showSubTasks;
        }

        private bool ShowSubTasks { get; set; }

        public UIElement ElementToDisable { get; set; }

        public void Show(bool blocking, EventHandler cancelHandler)
        {
            if (ElementToDisable != null)
                ElementToDisable.IsEnabled = false;
            if (blocking)
            {
                while (!finished)
                {
                    // Each synchronous Invoke of an empty delegate at Background priority first
                    // processes the operations queued before it, including posted updates and
                    // PerformFinish, so the loop exits once PerformFinish has run.
                    label.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(delegate { }));
                }
            }
        }

        public void Start()
        {
        }

        public void ProgressChanged(double progress, string task, string subTask)
        {
            lock (updateLock)
            {
                if (ShowSubTasks)
                {
                    // Resource arguments: {0} is the task, {1} is the subtask and {2} is the
                    // progress value.
                    progressMessage = String.Format(UiUtilsResources.EmbeddedProgressViewer_label_with_subtask, task, subTask, progress);
                }
                else
                {
                    progressMessage = String.Format(UiUtilsResources.EmbeddedProgressViewer_label_no_subtask, task, progress);
                }
                // The update is posted asynchronously. If several changes arrive before the UI
                // thread runs, each posted update shows the latest message, because
                // progressMessage is overwritten.
                label.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(UpdateStatusMessage));
            }
        }

        private void UpdateStatusMessage()
        {
            lock (updateLock)
            { 
                label.Text = progressMessage;
            }
        }

        /// <summary>
        /// Runs on the UI thread. Finish cleared progressMessage, so the label is blanked.
        /// </summary>
        private void PerformFinish()
        {
            UpdateStatusMessage();
            if (ElementToDisable != null)
                ElementToDisable.IsEnabled = true;
            finished = true;
        }

        public void Finish(bool cancelled)
        {
            lock(updateLock)
            {
                progressMessage = "";
                label.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(PerformFinish));
            }
        }

        public void ShowUnhandledException(string exceptionMessage, Exception e)
        {
            ExceptionHandler.HandleException(label, UiUtilsResources.EmbeddedProgressViewer_error_title, exceptionMessage, e);
        }
    }
}
