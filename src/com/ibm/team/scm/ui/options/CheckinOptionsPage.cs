/*
 * Hosts a WPF control in a Visual Studio options page for check-in settings: automatic check-in,
 * non-atomic commit and its threshold. The page passes itself to the control. Each activation
 * reloads the control, and Apply asks the control to push its values back before the base
 * DialogPage applies and saves them. After a successful apply, the auto check-in choice is also
 * sent to the filesystem client through an operation runner that reports progress on the Visual
 * Studio status bar.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms.Integration;
using Microsoft.VisualStudio.Shell;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.scm.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using System.Windows.Threading;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.options
{
	/// <summary>
	/// CheckinOptionsPage.cs
	/// To implement custom options page.
	/// 1. Need to define the property with the attribute DesignerSerializationVisibility.Visible
	///    so that it can be serialize out to the vssettings file
	/// </summary>
	[Guid("B402B409-7104-4191-A0D6-A756A43F3643")]
    internal class CheckinOptionsPage : DialogPage, ICheckinOptions
	{
		private ElementHost host;
        private bool autoCheckin;
        private bool nonAtomicCommit;

        /// <summary>
        /// Defaults to 200 until settings storage or the control supplies another value; the setter
        /// makes no range check.
        /// </summary>
        private int nonAtomicCommitThreashold = 200;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool AutoCheckin { 
            get { return autoCheckin;  }
            set { autoCheckin = value; } 
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool NonAtomicCommit { 
            get { return nonAtomicCommit;  }
            set { nonAtomicCommit = value; } 
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int NonAtomicCommitThreshold
        {
            get { return nonAtomicCommitThreashold;  }
            set { nonAtomicCommitThreashold = value; } 
        }
        
		
        [Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		[SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId="host")]
		protected override System.Windows.Forms.IWin32Window Window
		{
			get
			{
				host = new ElementHost();
				CheckinOptionsControl cc = new CheckinOptionsControl();
				// The control is handed this page directly. OnActivate and OnApply later find the
				// control again through host.
				cc.CheckinOptionsPage = this;
				host.Child = cc;
				return host;
			}
		}

		protected override void OnActivate(System.ComponentModel.CancelEventArgs e)
		{
			RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, string.Format("In OnActivate"));
			base.OnActivate(e);
			if (host != null)
			{
				CheckinOptionsControl cc = host.Child as CheckinOptionsControl;
				// Reloads the control's fields whenever the page is shown; nothing happens before
				// Window has created the host.
				if (cc != null)
					cc.InitializeOptions();
			}
		}

		protected override void OnClosed(EventArgs e)
		{
			RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, string.Format("In OnClosed"));
			base.OnClosed(e);
		}

        protected override void OnDeactivate(CancelEventArgs e)
        {
			RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, string.Format("In OnDeactivate"));
            base.OnDeactivate(e);
        }

		protected override void OnApply(PageApplyEventArgs e)
		{
			RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, string.Format("In OnApply"));
			if (host != null)
			{
				CheckinOptionsControl cc = host.Child as CheckinOptionsControl;
				if (cc != null)
				{
					// A false result cancels the apply and keeps the dialog on this page. It also
					// skips both saving and the policy update below.
					if (!cc.UpdateSource())
					{
						e.ApplyBehavior = ApplyKind.CancelNoNavigate;
						return;
					}
				}
			}
			base.OnApply(e);
			try
			{
                FilesystemClient fsClient = FilesystemClient.DefaultInstance;
                // Progress is tied to the dispatcher of the thread running OnApply.
                VsStatusbarProgressViewer viewer = new VsStatusbarProgressViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, ScmUIResources.SET_CHECKIN_OPTIONS);
                OperationRunner<object, object> setCheckinOperationRunner = new OperationRunner<object, object>(viewer);
                setCheckinOperationRunner.Run((nullObj, monitor) =>
                {
                    // The work is split into 10 units: 1 is reported at once and 8 go to the
                    // policy call. Done in finally closes the monitor even if that call throws.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.SETTING_CHECKIN_OPTIONS, 10);
                    try
                    {
                        monitor.Worked(1);
                        // Only autoCheckin is sent here; the non-atomic settings are saved by
                        // base.OnApply but not passed on.
                        fsClient.SetCheckinPolicyOnAllCfas(this.autoCheckin, new SubProgressMonitor(monitor, 8));
                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                }, null, null);
			}
			catch (Exception ex)
			{
				// Exceptions that reach this block are only traced as warnings. The settings have
				// already been saved by then, so Apply still goes through.
				RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, ex.ToString());
			}
		}
	}
}
