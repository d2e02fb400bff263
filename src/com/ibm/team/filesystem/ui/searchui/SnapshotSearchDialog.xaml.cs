/*
 * A modal window that wraps an embedded search control and passes its choices through to the
 * caller. Each property reads straight from the control, and the window sets DialogResult to true,
 * closing itself, when the control raises OnSearchCompleted.
 */
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using System.Windows;

namespace com.ibm.team.filesystem.ui.searchui
{
    public partial class SnapshotSearchDialog : Window
    {
        public string PrefixToSearch { get { return SearchControl.PrefixToSearch; } }

        public string OwningRepoObject { get { return SearchControl.OwningRepoObject; } }

        public bool IsOwningRepoObjectStream { get { return SearchControl.IsOwningRepoObjectStream; } }

        public ITeamRepository SearchRepository { get { return SearchControl.SearchRepository; } }

        public string OwningRepoObjectName { get { return SearchControl.OwningRepoObjectName; } }

        /// <summary>
        /// Built again from the control's criteria pane on every read, not stored by this window.
        /// </summary>
        public scm.ui.searchdata.AbstractSearchCriteria SearchCriteria { get { return SearchControl.CriteriaPaneData.GetSearchCriteria(); } }

        public SnapshotSearchDialog(DependencyObject parent)
        {
            this.InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            SearchControl.OnSearchCompleted += SearchControl_OnSearchCompleted;
        }

        private void SearchControl_OnSearchCompleted(object sender, System.EventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
