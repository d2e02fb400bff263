/*
 * Backs the source-control options page holding the project sharing flag and the thread limit. The
 * Window getter hosts a WPF control that is given this page; OnActivate has it reload, and OnApply
 * first lets it write back, cancelling on failure. After a successful apply, the thread limit is
 * pushed to every sandbox through the filesystem client, with progress shown in the status bar.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Drawing.Design;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using System.Runtime.InteropServices;
using System.Diagnostics;
using com.ibm.team.foundation.ui.operationrunner;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using System.ComponentModel;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.options
{
    [Guid("A208336B-54E0-4d10-9287-79A0C469C44A")]
    public class SccProviderOptions : DialogPage, ISccProviderOptions
    {
        private ElementHost host = null;
        /// <summary>
        /// Default limit until stored settings are loaded; neither this nor the setter checks the
        /// range.
        /// </summary>
        private int maximumThreads = 10;
        private bool shareProjects;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShareProjects
        {
            get { return shareProjects; }
            set { shareProjects = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int MaximumThreads
        {
            get
            { return maximumThreads; }
            set
            { maximumThreads = value; }
        }

        #region page overrides

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                // A new host and control are created on each read, replacing the stored host. The
                // control gets this page to read and write the properties.
                host = new ElementHost();
                SccProviderOptionsControl page = new SccProviderOptionsControl();
                page.SccProviderOptionsPage = this;
                host.Child = page;
                return host;
            }
        }

        protected override void OnActivate(CancelEventArgs e)
        {
            // Write some stuff to the Trace Log  
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnActivate", new object[0]));
            base.OnActivate(e);
            if (host != null)
            {
                SccProviderOptionsControl control = host.Child as SccProviderOptionsControl;
                if (control != null)
                {
                    control.InitializeOptions();
                }
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnClosed", new object[0]));
            base.OnClosed(e);
        }

        protected override void OnDeactivate(CancelEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnDeactivate", new object[0]));
            base.OnDeactivate(e);
        }

        protected override void OnApply(PageApplyEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnApply", new object[0]));
            // On a failed write-back the apply is cancelled and returns before the sandboxes are
            // touched.
            if (host != null)
            {
                SccProviderOptionsControl control = host.Child as SccProviderOptionsControl;
                if (control != null)
                {
                    if (!control.UpdateSource())
                    {
                        e.ApplyBehavior = ApplyKind.CancelNoNavigate;
                        return;
                    }
                }
            }
            // Settings are stored before the sandboxes are updated, so a failure below leaves the
            // stored value in place.
            base.OnApply(e);
            try
            {
                FilesystemClient fsClient = FilesystemClient.DefaultInstance;
                OperationRunner<object, object> runner = new OperationRunner<object, object>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, ScmUIResources.SET_OPTIONS));
                runner.Run(delegate(object nullObj, IProgressMonitor monitor)
                {
                    // Ten units of work, all handed to the sub-monitor for the sandbox update.
                    monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.SETTING_OPTIONS, 10);
                    try
                    {

                        // Uses the field as it stands after the control's write-back, so the
                        // sandboxes get the value just applied. ShareProjects is not passed on
                        // here.
                        fsClient.SetMaximumThreadsOnAllSandboxes(maximumThreads, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 10));
                    }
                    finally
                    {
                        // Done runs even if the update throws, closing out the progress.
                        monitor.Done();
                    }
                    return null;
                }, null, null);

            }
            catch (Exception ex)
            {
                // Exceptions that reach here are only logged as warnings, and the apply still
                // counts as done.
                RTCTrace.Msg(TraceLevel.Warning, ex.ToString());
            }
        }
        #endregion

    }
}
