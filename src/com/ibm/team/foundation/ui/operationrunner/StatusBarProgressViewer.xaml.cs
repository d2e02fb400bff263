/*
 * Embedded status-bar progress display. Start resets the bar and makes it visible, ProgressChanged
 * writes the task text and percentage, and Finish hides the bar. Each call runs synchronously on
 * the control's dispatcher, so a worker thread waits until the UI has been updated. Show and
 * ShowUnhandledException do nothing, and subtasks and cancellation are ignored.
 */
using System;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.ui.operationrunner
{
    /// <summary>
    /// Interaction logic for StatusBarProgressViewer.xaml
    /// </summary>
    public partial class StatusBarProgressViewer : UserControl, IProgressViewer
    {
        public StatusBarProgressViewer()
        {
            InitializeComponent();
        }

        public void Show(bool blocking, EventHandler cancelHandler)
        {
        }

        public void Start()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                statusText.Text = string.Empty;
                // Resets the text and bar so that values from an earlier run are not shown before
                // the first progress call.
                progressBar.Value = 0;
                statusBar.Visibility = System.Windows.Visibility.Visible;
            });
        }

        public void ProgressChanged(double progressPercentage, string task, string subTask)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                statusText.Text = task;
                progressBar.Value = progressPercentage;
            });
        }

        public void Finish(bool cancelled)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                // Hidden keeps the bar's layout space, whereas Collapsed would release it.
                statusBar.Visibility = System.Windows.Visibility.Hidden;
            });
        }

        public void ShowUnhandledException(string exceptionMessage, Exception e)
        {
        }
    }
}
