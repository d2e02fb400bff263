/*
 * Hosts a WPF control in a Visual Studio options page for auto-lock settings and keeps those
 * settings as properties of the page itself. The page hands the control to the options dialog
 * through Window and sets itself as the control's DataContext, so bindings read and write the
 * properties below. Each activation asks the control to reload its fields. Apply first asks the
 * control to push its edited values back, and only if that succeeds does the base DialogPage apply
 * and persist the settings. Save lets callers persist the current property values outside the
 * dialog.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms.Integration;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.usercontrols;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using System.Windows.Forms;

namespace com.ibm.team.scm.ui.options
{
    /// <summary>
    /// AutoLockOptionsPage.cs
    /// To implement custom options page.
    /// 1. Need to define the property with the attribute DesignerSerializationVisibility.Visible
    ///    so that it can be serialize out to the vssettings file
    /// 2. Need to implement the Save method which does nothing but call the SaveSettingsToStorage method
    /// </summary>
    [Guid("BF416871-310F-49E8-967A-86BEBC9398B9")]
    public class AutoLockOptionsPage : DialogPage, IAutoLockOptions
    {
        /// <summary>
        /// The most recently created host. OnActivate and OnApply reach the control through it and
        /// do nothing while it is still null, that is, before Window has been read.
        /// </summary>
        private ElementHost host;

        /// <summary>
        /// Marked Visible so the value is written to and read back from settings storage with the
        /// page; it starts as true from its backing field.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool PromptNotifyBeforeLock
        {
            get { return promptNotifyBeforeLock; }
            set { promptNotifyBeforeLock = value; }
        }

        public bool EnableAutoLock { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string DeliverLockedAction { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string SuspendLockedAction { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string DiscardLockedAction { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string UndoLockedAction { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ResumeLockedAction { get; set; }

        /// <summary>
        /// The default of true holds until stored settings are loaded or the control writes another
        /// value.
        /// </summary>
        private bool promptNotifyBeforeLock = true;
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "host")]
        protected override System.Windows.Forms.IWin32Window Window
        {
            get
            {
                // Each read builds a new host and control and replaces the field, so later
                // callbacks talk only to the latest control.
                host = new ElementHost();

                AutoLockOptionsControl uc = new AutoLockOptionsControl();
                // Using the page as DataContext lets the control's bindings edit these properties
                // directly.
                uc.DataContext = this;
                host.Child = uc;

                return host;
            }
        }

        protected override void OnActivate(System.ComponentModel.CancelEventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, string.Format("In OnActivate of AutoLockOptionsPage"));
            base.OnActivate(e);
            if (host != null)
            {
                AutoLockOptionsControl cc = host.Child as AutoLockOptionsControl;
                if (cc != null)
                {
                    // Asks the control to reload its fields each time the page is shown.
                    cc.InitializeOptions();
                }
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, string.Format("In OnClosed of AutoLockOptionsPage"));
            base.OnClosed(e);
        }

        protected override void OnDeactivate(System.ComponentModel.CancelEventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, string.Format("In OnDeactivate of AutoLockOptionsPage"));
            base.OnDeactivate(e);
        }

        protected override void OnApply(PageApplyEventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, string.Format("In OnApply of AutoLockOptionsPage"));
            if (host != null)
            {
                AutoLockOptionsControl cc = host.Child as AutoLockOptionsControl;
                if (cc != null)
                {
                    // When the control reports that its values could not be pushed back, the apply
                    // is cancelled and the dialog stays on this page. base.OnApply is skipped, so
                    // nothing is saved.
                    if (!cc.UpdateSource())
                    {
                        e.ApplyBehavior = ApplyKind.CancelNoNavigate;
                        return;
                    }
                }
            }
            base.OnApply(e);
        }

        /// <summary>
        /// Persists the current property values through DialogPage storage without going through
        /// the dialog's Apply.
        /// </summary>
        public void Save()
        {
            base.SaveSettingsToStorage();
        }
    }
}
