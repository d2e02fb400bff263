/*
 * The source the history view displays: its description, merge history, which columns to show, and
 * computed entries.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.common;
using System.Collections.ObjectModel;
using System.ComponentModel;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.historyview.view
{
    public interface IHistoryInput
    {
        string Description { get; }

        ScmItemHistory MergeHistory {get;}


        bool ShowDescriptionColumn { get; }

        bool ShowAddedByColumn { get; }

        bool ShowDateAddedColum { get; }

        /// <summary>
        /// Bindable collection that holds the results of ComputeHistoryEntries.
        /// </summary>
        ObservableCollection<HistoryViewItem> HistoryEntries { get; }

        /// <summary>
        /// Takes a progress monitor because the computation may be long-running.
        /// </summary>
        void ComputeHistoryEntries(IProgressMonitor monitor);

        ContributedMenuItem[] GetContextMenuItems(HistoryView historyView, Selection selection);

        /// <summary>
        /// Compares this input with another for equality.
        /// </summary>
        bool IsEqual(IHistoryInput input);
    }
}
