/*
 * Backs the search options page, which stores how many entries to show. The Window getter hosts a
 * WPF control handed this page. OnActivate has the control reload its values, and OnApply lets it
 * write them back, cancelling the apply when that fails.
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
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.options
{
    [Guid("60e4fea5-a101-4d04-81a3-214092a2c22a")]
    public class SearchOptionsPage : DialogPage, ISearchOptions
    {
        private ElementHost host;
        /// <summary>
        /// Defaults to 100 until stored settings are loaded; the setter takes any int without
        /// checks.
        /// </summary>
        private int entriesToShow = 100;

        #region properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int EntriesToShow
        {
            get { return entriesToShow; }
            set { entriesToShow = value; }
        }
        #endregion

        #region page overrides

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                // Replaced on each read, so later calls reach the newest control.
                host = new ElementHost();
                SearchOptionsControl page = new SearchOptionsControl();
                page.SearchOptionsPage = this;
                host.Child = page;
                return host;
            }
        }

        protected override void OnActivate(CancelEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnActivate", new object[0]));
            base.OnActivate(e);
            if (host != null)
            {
                // The control rereads the entry count each time the page is activated.
                SearchOptionsControl control = host.Child as SearchOptionsControl;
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

        /// <summary>
        /// On a failed write-back the page stays open with CancelNoNavigate and base.OnApply is
        /// skipped, so the old stored value is kept. With no host yet, base applies directly.
        /// </summary>
        protected override void OnApply(PageApplyEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnApply", new object[0]));
            if (host != null)
            {
                SearchOptionsControl control = host.Child as SearchOptionsControl;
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
        #endregion

    }
}
