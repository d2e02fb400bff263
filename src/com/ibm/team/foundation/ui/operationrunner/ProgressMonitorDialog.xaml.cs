/*
 * Progress window that opens only when an operation lasts longer than OPEN_DELAY milliseconds. A
 * non-blocking Show starts a one-shot timer that marshals InvokeShow to the dispatcher, while a
 * blocking Show pumps the dispatcher for the delay and then opens the dialog modally.
 * ProgressChanged overwrites the values under updateLock and keeps at most one UpdateStatusMessage
 * queued. Finish runs InvokeClose synchronously on the UI thread and sets isFinished under
 * finishLock, so show paths that check the flag afterwards do not open the window. A close attempt
 * by the user is turned into a cancel request instead of closing the window.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using Image = System.Windows.Controls.Image;

namespace com.ibm.team.foundation.ui.operationrunner
{
    public partial class ProgressMonitorDialog : Window, IProgressViewer
    {
        /// <summary>
        /// Operations that finish within this many milliseconds never show the dialog.
        /// </summary>
        private const int OPEN_DELAY = 200;

        private readonly string dialogTitle;
        private Timer timer;
        /// <summary>
        /// Set once by InvokeClose. It lets Window_Closing allow the Close call made there and
        /// stops the delayed show paths.
        /// </summary>
        private bool isFinished;
        private bool isCancelled;
        private Cursor oldCursor;
        private string taskMessage;
        private string subTaskMessage;
        private double progressPercentage;
        private readonly DependencyObject parentControl;
        /// <summary>
        /// True while an UpdateStatusMessage is queued, so a burst of progress calls adds only one
        /// dispatcher operation.
        /// </summary>
        private bool updatePending;

        private EventHandler CancelHandler { get; set; }
        public bool IsBlocking { get; set; }

        private readonly object finishLock = new object();
        private readonly object updateLock = new object();

        public ProgressMonitorDialog(DependencyObject parent, string dialogTitle)
        {
            WPFUtil.ParentToWin32Window(parent, this);

            parentControl = parent;

            this.dialogTitle = dialogTitle;

            InitializeComponent();

            Closing += Window_Closing;
            Title = UiUtilsResources.ProgressMonitorDialog_dialog_title;

            // The dialog title is shown as task text until the first progress update replaces it.
            _taskblock.Text = dialogTitle;

            // Converts the system Information icon into a BitmapSource and sizes the image to the
            // icon.
            var source = Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Information.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            _image.Width = source.Width;
            _image.Height = source.Height;
            _image.Source = source;
        }

        /// <summary>
        /// The wait cursor is set before the finished check, so it is restored here when the
        /// operation already finished.
        /// </summary>
        public void Show(bool blocking, EventHandler cancelHandler)
        {
            CancelHandler = cancelHandler;
            IsBlocking = blocking;
            // The cancel button is collapsed when no handler is given, because there would be
            // nothing to notify.
            CancelButton.Visibility = cancelHandler != null ? Visibility.Visible : Visibility.Collapsed;

            if (blocking)
            {
                oldCursor = Mouse.OverrideCursor;
                Mouse.OverrideCursor = Cursors.Wait;
            }

            lock (finishLock)
            {
                if (isFinished)
                {
                    if (blocking)
                    {
                        Mouse.OverrideCursor = oldCursor;
                    }
                    return;
                }
            }
            if (blocking)
            {
                ShowBlocking();
            }
            else
            {
                // The Timeout.Infinite period makes the timer fire once, and its callback runs on
                // a thread-pool thread.
                timer = new Timer(ShowDelayed, null, OPEN_DELAY, Timeout.Infinite);
            }
        }

        private void ShowBlocking() {
            var endTime = DateTime.Now.AddMilliseconds(OPEN_DELAY);
            // The loop leaves early if Finish arrives during the wait, because the pumped Invoke
            // also runs the InvokeClose that Finish queued.
            while (DateTime.Now < endTime && !isFinished) {
                Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback((i) => { return null; }), null);
            }
            lock (finishLock)
            {
                if (isFinished)
                {
                    return;
                }
            }
            WPFUtil.ShowProgressModalDialogOverridableByChildren(this);
        }

        private void ShowDelayed(object arg)
        {
            // The timer has fired its one tick, so it is released here. The show must be
            // marshalled because this callback is not on the UI thread.
            timer.Dispose();
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(InvokeShow));
        }

        private void InvokeShow()
        {
            lock (finishLock)
            {
                // Finish may have run between the timer tick and this dispatcher call.
                if (isFinished)
                {
                    return;
                }
            }
            try
            {
                WPFUtil.ShowWindow(this);
            }
            catch (Exception e)
            {
                // A failure to open is only traced as a warning, and the operation continues
                // without a dialog.
                RTCTrace.Msg(TraceLevel.Warning, String.Format("Failed to open progress monitor dialog: {0}", e));
            }
        }

        public void Start()
        {
        }

        public void ProgressChanged(double progress, string task, string subTask)
        {
            lock (updateLock)
            {
                progressPercentage = progress;
                taskMessage = task;
                subTaskMessage = subTask;

                // For example, 100 calls made before the UI thread gets a turn queue a single
                // update, which shows the values from the last call.
                if (!updatePending)
                {
                    updatePending = true;
                    Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(UpdateStatusMessage));
                }
            }
        }

        private void UpdateStatusMessage()
        {
            lock (updateLock)
            {
                _taskblock.Text = taskMessage;
                _subtaskblock.Text = subTaskMessage;
                _progress.Value = progressPercentage;
                // Cleared under the same lock, so the next ProgressChanged schedules a fresh
                // update.
                updatePending = false;
            }
        }

        public void Finish(bool cancelled)
        {
            // Invoke blocks the caller until the window has been closed on the UI thread.
            Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(InvokeClose));
        }

        private void InvokeClose()
        {
            lock (finishLock)
            {
                // The flag is set before Close, so Window_Closing sees it and lets this close go
                // ahead. A second Finish does not call Close again.
                if (!isFinished)
                {
                    isFinished = true;
                    Close();
                }
                Monitor.PulseAll(finishLock);
            }
            // Restores the cursor that a blocking Show saved.
            if (IsBlocking)
            {
                Mouse.OverrideCursor = oldCursor;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DoCancel();
        }

        private void DoCancel()
        {
            // The flag makes later close attempts refuse the close without requesting cancel
            // again, and the disabled button stops repeated clicks.
            isCancelled = true;
            CancelButton.IsEnabled = false;
            if (CancelHandler != null)
            {
                CancelHandler.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Before Finish, the first close attempt disables the close box and requests a cancel.
        /// Every close is refused until InvokeClose sets isFinished.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (isFinished)
            {
                return;
            }
            if (!isCancelled)
            {
                WPFUtil.DisableWindowCloseBox(this);
                DoCancel();
            }
            e.Cancel = true;
        }

        public void ShowUnhandledException(string errorMessage, Exception e)
        {
            // Errors are reported against the parent rather than this window, which may be closed
            // or may never have been shown.
            ExceptionHandler.HandleException(parentControl, dialogTitle, errorMessage, e);
        }
    }
}
