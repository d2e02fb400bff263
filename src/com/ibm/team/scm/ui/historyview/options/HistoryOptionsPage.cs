using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.historyview.usercontrols;

namespace com.ibm.team.scm.ui.historyview.options
{
    /// <summary>
    /// The History page of the source control options (ProvideOptionPageInCategory ... "History",
    /// 115): the history view's options, edited through HistoryOptionsControl in an ElementHost,
    /// like the package's other option pages.
    /// </summary>
    public class HistoryOptionsPage : DialogPage, IHistoryOptions
    {
        private ElementHost host;
        /// <summary>The count HistoryOptionsControl falls back to.</summary>
        private int entriesToShow = 100;
        private bool showUndoneChanges;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int EntriesToShow
        {
            get { return entriesToShow; }
            set { entriesToShow = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowUndoneChanges
        {
            get { return showUndoneChanges; }
            set { showUndoneChanges = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                host = new ElementHost();
                HistoryOptionsControl control = new HistoryOptionsControl();
                control.HistoryOptionsPage = this;
                host.Child = control;
                return host;
            }
        }

        protected override void OnActivate(CancelEventArgs e)
        {
            base.OnActivate(e);
            HistoryOptionsControl control = host == null ? null : host.Child as HistoryOptionsControl;
            if (control != null)
            {
                control.InitializeOptions();
            }
        }

        /// <summary>
        /// Invalid input keeps the user on the page and is not stored.
        /// </summary>
        protected override void OnApply(PageApplyEventArgs e)
        {
            HistoryOptionsControl control = host == null ? null : host.Child as HistoryOptionsControl;
            if (control != null && !control.UpdateSource())
            {
                e.ApplyBehavior = ApplyKind.CancelNoNavigate;
                return;
            }
            base.OnApply(e);
        }
    }
}
