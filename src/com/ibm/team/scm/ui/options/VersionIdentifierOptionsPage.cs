/*
 * Backs the options page that controls where version identifiers are shown and whether the full
 * identifier is used. DialogPage stores the four flags, and the Window getter hosts a WPF control
 * given this page. OnActivate makes the control reload, and OnApply takes its values back before
 * storing them, or cancels. Save lets other code store the flags without going through the dialog.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using com.ibm.team.RTC.NET.diagnostic;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.options
{
    [Guid("C31FA5A8-BE21-432A-9245-82F9DD54FFC2")]
    public class VersionIdentifierOptionsPage : DialogPage, IVersionIdentifierOptions
    {
        private ElementHost host;

        /// <summary>
        /// Every display location starts on and the full identifier starts off, until stored
        /// settings are loaded.
        /// </summary>
        private bool showVersionInHistory = true;
        private bool showVersionInIntermediateHistory = true;
        private bool showVersionInRepositoryBrowser = true;
        private bool showFullversionid = false;


        #region properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowVersionInHistory
        { get { return showVersionInHistory; } set { showVersionInHistory = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowVersionInIntermediateHistory
        { get { return showVersionInIntermediateHistory; } set { showVersionInIntermediateHistory = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowVersionInRepositoryBrowser
        { get { return showVersionInRepositoryBrowser; } set { showVersionInRepositoryBrowser = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowFullVersionId
        { get { return showFullversionid; } set { showFullversionid = value; } }
        #endregion

        #region page overrides

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                // A fresh host and control are built on each read; the stored host always points
                // at the latest one, which the other overrides look up.
                host = new ElementHost();
                VersionIdOptionsControl page = new VersionIdOptionsControl();
                page.VersionIdentifierOptions = this;
                host.Child = page;
                return host;
            }
        }

        /// <summary>
        /// Base runs before the control rereads, so the control picks up the page's current flags
        /// each time the page is activated.
        /// </summary>
        protected override void OnActivate(CancelEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnActivate of VersionIdentifierOptionsPage", new object[0]));
            base.OnActivate(e);
            if (host != null)
            {
                VersionIdOptionsControl control = host.Child as VersionIdOptionsControl;
                if (control != null)
                {
                    control.InitializeOptions();
                }
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnClosed of VersionIdentifierOptionsPage", new object[0]));
            base.OnClosed(e);
        }

        protected override void OnDeactivate(CancelEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnDeactivate of VersionIdentifierOptionsPage", new object[0]));
            base.OnDeactivate(e);
        }

        /// <summary>
        /// A false result from UpdateSource means the control couldn't write back. The apply is
        /// cancelled without leaving the page, and base.OnApply is skipped, so nothing is stored.
        /// </summary>
        protected override void OnApply(PageApplyEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnApply of VersionIdentifierOptionsPage", new object[0]));
            if (host != null)
            {
                VersionIdOptionsControl control = host.Child as VersionIdOptionsControl;
                if (control != null)
                {
                    if (!control.UpdateSource())
                    {
                        e.ApplyBehavior = ApplyKind.CancelNoNavigate;
                        return;  
                    }
                }
            }
            base.OnApply(e);
        }

        /// <summary>
        /// Stores the four flags straight away, outside the dialog's apply path.
        /// </summary>
        public void Save()
        {
            SaveSettingsToStorage();
        }
        #endregion

    }
}
