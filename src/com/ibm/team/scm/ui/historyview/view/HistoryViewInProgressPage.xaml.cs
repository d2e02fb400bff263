/*
 * Shows a status message on the history view's in-progress page and lets a background operation
 * report into it. The page starts with a simple description. The nested ProgressViewerAdapter
 * takes progress calls from any thread, stores the newest formatted message under a lock, and
 * queues at most one background-priority dispatcher callback to copy that message into the text
 * block. Finish restores the simple description the same way, and the other viewer calls do
 * nothing.
 */
using System;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.client;

namespace com.ibm.team.scm.ui.historyview.view
{
    /// <summary>
    ///     Interaction logic for HistoryViewInProgressPage.xaml
    /// </summary>
    public partial class HistoryViewInProgressPage : UserControl
    {
        private readonly HistoryView historyView;

        public HistoryViewInProgressPage(HistoryView historyView)
        {
            this.historyView = historyView;
            InitializeComponent();
            ThemeResourceDictionary.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());
            SetHistoryViewMessage();
        }

        public void SetHistoryViewMessage()
        {
            // Clearing first makes repeated calls replace the message instead of appending to it.
            historyViewMessage.Inlines.Clear();
            System.Windows.Documents.Run run = new System.Windows.Documents.Run(ScmUIHistoryViewResources.HistoryViewInProgressPage_update_simple_description);
            historyViewMessage.Inlines.Add(run);
        }

        /// <summary>
        ///    Progress viewer for the history in progress page.
        /// </summary>
        public class ProgressViewerAdapter : IProgressViewer
        {
            private readonly HistoryViewInProgressPage page;
            private string progressMessage;
            /// <summary>
            /// True while a dispatcher callback is queued but has not yet run; this keeps a burst
            /// of progress calls from flooding the UI thread.
            /// </summary>
            private bool updatePending = false;
            private readonly Object updateLock = new Object();

            public ProgressViewerAdapter(HistoryViewInProgressPage page)
            {
                this.page = page;
            }

            /// <summary>
            /// Show, Start and ShowUnhandledException are empty because this viewer only reflects
            /// progress and completion as page text.
            /// </summary>
            public void Show(bool blocking, EventHandler cancelHandler)
            {
            }

            public void Start()
            {
            }

            public void ProgressChanged(double progress, string task, string subTask)
            {
                lock (updateLock)
                {
                    // The message is overwritten on every call, so a queued callback shows the
                    // latest progress, not the progress that queued it.
                    progressMessage = String.Format(ScmUIHistoryViewResources.HistoryViewInProgressPage_update_description, progress);
                    if (!updatePending)
                    {
                        updatePending = true;
                        page.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(UpdateStatusMessage));
                    }
                }
            }

            private void UpdateStatusMessage()
            {
                lock (updateLock)
                {
                    page.historyViewMessage.Text = progressMessage;
                    // Reset under the same lock so that any progress call arriving after this
                    // point queues a fresh callback.
                    updatePending = false;
                }
            }

            public void Finish(bool cancelled)
            {
                lock (updateLock)
                {
                    progressMessage = ScmUIHistoryViewResources.HistoryViewInProgressPage_update_simple_description;
                    if (!updatePending)
                    {
                        updatePending = true;
                        page.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(UpdateStatusMessage));
                    }
                }
            }

            public void ShowUnhandledException(string exceptionMessage, Exception e)
            {
            }
        }
    }
}
