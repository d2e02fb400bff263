/*
 * Shows operation progress on the Visual Studio status bar. ProgressChanged and Finish store
 * state, then post the status-bar calls to the dispatcher at Background priority;
 * UpdateStatusMessage and ClearProgressMonitor read the stored fields when they run. Start turns
 * on the status-bar animation only when the shell is out of its zombie state and animations are
 * enabled, and the clear step turns it off under the same conditions. A blocking Show pumps the
 * dispatcher until Finish sets the finished flag.
 */
namespace com.ibm.team.foundation.ui.operationrunner
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using com.ibm.team.foundation.core.operationrunner;
	using Microsoft.VisualStudio;
	using Microsoft.VisualStudio.Shell;
	using Microsoft.VisualStudio.Shell.Interop;
	using System.Windows.Threading;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.foundation.ui.resources;
	    
	public class VsStatusbarProgressViewer : IProgressViewer
	{
		private const int AnimationsOnPropertyId = -9015;

		private readonly string title;
		private readonly IVsStatusbar statusBar;
		private readonly Dispatcher dispatcher;
		private string taskMessage, subtaskMessage;
		private uint progress;
		private uint userId;
		bool finished;
		IVsShell vsShell;
		bool animationsOn;
		/// <summary>
		/// Starts true so that, if Start never reads the shell state, finishing does not try to
		/// stop an animation.
		/// </summary>
		bool zombie = true;

		public VsStatusbarProgressViewer(DispatcherObject parent, string title) : this(parent.Dispatcher, title)
		{
		}

		public VsStatusbarProgressViewer(Dispatcher dispatcher, string title)
		{
			this.title = title;
			statusBar = Package.GetGlobalService(typeof(SVsStatusbar)) as IVsStatusbar;
			vsShell = Package.GetGlobalService(typeof(SVsShell)) as IVsShell;
			this.dispatcher = dispatcher;
			finished = false;
			taskMessage = string.Empty;
			subtaskMessage = string.Empty;
		}

		public void ShowUnhandledException(string exceptionMessage, System.Exception e)
		{
			ExceptionHandler.HandleException(null, title, exceptionMessage, e);
		}

		public void Show(bool blocking, EventHandler cancelHandler)
		{
			if (!blocking)
				return;
            while (!finished)
            {
                // Each Invoke of an empty delegate at Background priority returns only after
                // earlier queued work at that priority has run, including the posted status-bar
                // updates. This keeps those updates flowing while the loop waits for Finish.
                dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
            }
		}

		public void Start()
		{
			if (statusBar == null) return;
			if (vsShell != null)
			{
				object zombieO;
				vsShell.GetProperty((int) __VSSPROPID.VSSPROPID_Zombie, out zombieO);
				// A missing reply counts as zombie, and a missing animations reply below counts as
				// off; either way no animation is started.
				zombie = zombieO == null ? true : (bool) zombieO;

				object animationsOnOn;
				vsShell.GetProperty(AnimationsOnPropertyId, out animationsOnOn);
				animationsOn = animationsOnOn == null ? false : (bool) animationsOnOn;
			}
			if (zombie || !animationsOn) return;
			dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(StartAnimation));
		}

		private void StartAnimation()
        {
            try
            {
                object icon = (short)Constants.SBAI_General;
                int hresult = statusBar.Animation(1, ref icon);
                if (hresult != VSConstants.S_OK)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "VsStatusbarProgressViewer::Start: Failed to start animation");
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "VsStatusbarProgressViewer::Start: Error starting animation " + e);
            }
        }

		public void ProgressChanged(double progressPercentage, string task, string subTask)
		{
			// The cast drops the fraction, so 42.9 becomes 42, out of the total of 100 passed to
			// the status bar.
			progress = (uint) progressPercentage;
			taskMessage = task;
			subtaskMessage = subTask;
			// The fields are read when the posted call runs, so several quick updates may show
			// only the latest values.
			dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(UpdateStatusMessage));
		}

		private void UpdateStatusMessage()
        {
            try
            {
                if (statusBar != null)
                {
                    // Reset to 0 before each call so Progress issues a fresh cookie.
                    // ClearProgressMonitor later passes the last cookie back.
                    userId = 0;
                    string message;
                    // An empty subtask shows the task text alone; otherwise both go through the
                    // resource format string.
                    if (subtaskMessage.Length > 0)
                    {
                        message = string.Format(UiUtils_VSResources.StatusBarProgressViewer_description_format, taskMessage, subtaskMessage);
                    }
                    else
                    {
                        message = taskMessage;
                    }
                    statusBar.Progress(ref userId,1,message,progress,100);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "VsStatusbarProgressViewer::ProgressChanged: Error updating status bar " + e);
            }
        }

		public void Finish(bool cancelled)
		{
			// Set before posting the clear so a blocking Show loop can end.
			finished = true;
			dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(ClearProgressMonitor));
		}

		private void ClearProgressMonitor()
        {
            try
            {
                if (statusBar != null)
                {
                    if (!zombie && animationsOn)
                    {
                        object icon = (short)Constants.SBAI_General;
                        statusBar.Animation(0, ref icon);
                    }
                    statusBar.Progress(ref userId, 0, string.Empty, 0, 0);
                    statusBar.Clear();
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "VsStatusbarProgressViewer::Finish: Error updating status bar " + e);
            }
        }
	}
}
