/*
 * Shows operation progress in a status bar for the IProgressViewer contract. The Obsolete
 * attribute with its error flag set makes any use of this type a compile error. Start clears the
 * text, zeroes the bar and shows the status bar, ProgressChanged updates them, and Finish hides it
 * again. Each of these runs its UI work through the control's Dispatcher, so callers may be on
 * other threads. Show and ShowUnhandledException do nothing.
 */
using System;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;

using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// Interaction logic for StatusBarProgressViewer.xaml
	/// </summary>
	[Obsolete("This class is obsolete; use com.ibm.team.foundation.ui.operationrunner.StatusBarProgressViewer instead", true)]
	public partial class StatusBarProgressViewer : UserControl, IProgressViewer
	{		
		public StatusBarProgressViewer ()
		{
			this.InitializeComponent();
		}
		
		public void Show( bool blocking, EventHandler cancelHandler )
		{
			// Nothing to do...
		}
		
		public void Start()
		{
			// Dispatcher.Invoke is synchronous, so the caller waits until the UI thread has run
			// the delegate.
			this.Dispatcher.Invoke( DispatcherPriority.Normal, (ThreadStart) delegate()
			{
				this.statusText.Text = string.Empty;
				this.progressBar.Value = 0;
				this.statusBar.Visibility = System.Windows.Visibility.Visible;
			});
		}
		
		public void ProgressChanged( double progressPercentage, string task, string subTask )
		{
			this.Dispatcher.Invoke( DispatcherPriority.Normal, (ThreadStart) delegate()
            {
				// Only the task text is shown; subTask is not displayed.
				this.statusText.Text = task;
				this.progressBar.Value = progressPercentage;
			});
		}

		public void Finish( bool cancelled )
		{
			this.Dispatcher.Invoke( DispatcherPriority.Normal, (ThreadStart) delegate()
            {
				this.statusBar.Visibility = System.Windows.Visibility.Hidden;
			});
		}

		public void ShowUnhandledException( string exceptionMessage, Exception e )
		{
			// nothing to do...
		}
	}
}
