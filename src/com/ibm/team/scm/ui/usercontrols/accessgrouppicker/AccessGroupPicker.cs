/*
 * Runs an access group search off the UI thread once typing pauses, with progress shown in a
 * status bar docked at the bottom. Each keystroke restarts a delay timer. When the timer fires,
 * any running search is cancelled and a new one starts with the current text and the repository
 * from the context given to InitPicker. A search that ends without cancel or error replaces the
 * list contents. Every change of the list, whether new results or a new selection, raises either
 * the selected or the unselected event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.usercontrols.accessgrouppicker
{
    /// <summary>
    /// Finds access groups of a repository by name: the text typed is searched (as a prefix unless
    /// it has wildcards) once the user pauses, and the matches are listed. Selecting, clearing the
    /// selection and double-clicking a match are reported by events.
    /// </summary>
    public class AccessGroupPicker : UserControl
    {
        private readonly TextBox searchText;
        private readonly ListBox results;
        private readonly com.ibm.team.foundation.ui.operationrunner.StatusBarProgressViewer statusBar;
        private readonly DispatcherTimer delayTimer;
        private readonly AccessGroupSearchHandler handler = new AccessGroupSearchHandler();
        /// <summary>
        /// A fresh runner is made for each search; the last one is kept only so CancelSearch can
        /// stop it while it is busy.
        /// </summary>
        private OperationRunner<AccessGroupSearchCriteria, List<AccessGroupItem>> runner;
        /// <summary>
        /// Null until InitPicker is called; while it is null or has no repository, timer ticks
        /// start no search.
        /// </summary>
        private AccessGroupPickerDataContext context;

        public event EventHandler AccessGroupSelected;
        public event EventHandler AccessGroupUnselected;
        public event EventHandler AccessGroupDoubleClicked;

        public AccessGroupPicker()
        {
            searchText = new TextBox();
            searchText.TextChanged += OnTextChanged;
            results = new ListBox();
            // Items are AccessGroupItem, so each row shows its Name property.
            results.DisplayMemberPath = "Name";
            results.SelectionChanged += OnSelectionChanged;
            results.MouseDoubleClick += OnDoubleClick;
            statusBar = new com.ibm.team.foundation.ui.operationrunner.StatusBarProgressViewer();

            DockPanel panel = new DockPanel();
            DockPanel.SetDock(searchText, Dock.Top);
            DockPanel.SetDock(statusBar, Dock.Bottom);
            panel.Children.Add(searchText);
            panel.Children.Add(statusBar);
            // Added last so the DockPanel fills the space left between the search box and the
            // status bar with the list.
            panel.Children.Add(results);
            Content = panel;

            // The search starts 700 ms after the last keystroke, not on each one.
            delayTimer = new DispatcherTimer();
            delayTimer.Interval = TimeSpan.FromMilliseconds(700);
            delayTimer.Tick += OnDelayElapsed;
        }

        public void InitPicker(AccessGroupPickerDataContext context)
        {
            this.context = context;
            DataContext = context;
            searchText.Focus();
        }

        /// <summary>The selected access group, or null.</summary>
        public BasicAccessGroupDetails GetSelectedAccessGroup()
        {
            AccessGroupItem item = results.SelectedItem as AccessGroupItem;
            // The constant DUMMY_ACCESS_GROUP item counts as no selection, so it never reaches
            // callers and never raises the selected or double-click events.
            if (item == null || item == AccessGroupPickerConstants.DUMMY_ACCESS_GROUP)
                return null;
            return item.AccessGroup;
        }

        public void CancelSearch()
        {
            // Stopping the timer also drops a search that is still waiting for the delay to end.
            delayTimer.Stop();
            if (runner != null && runner.IsBusy)
            {
                try
                {
                    runner.Cancel();
                }
                catch (Exception e)
                {
                    // A failed cancel is only traced; a caller such as OnDelayElapsed still starts
                    // its new search.
                    RTCTrace.Msg(TraceLevel.Warning, "AccessGroupPicker: the search could not be cancelled " + e);
                }
            }
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Stop then Start restarts the full 700 ms interval: typing "abc" quickly starts one
            // search, 700 ms after the "c", not three.
            delayTimer.Stop();
            delayTimer.Start();
        }

        private void OnDelayElapsed(object sender, EventArgs e)
        {
            // Also stops the timer, so each pause starts exactly one search, and a search still
            // running for older text is cancelled first.
            CancelSearch();
            if (context == null || context.Repository == null)
                return;
            runner = new OperationRunner<AccessGroupSearchCriteria, List<AccessGroupItem>>(statusBar);
            runner.CanCancel = true;
            runner.Run(Search, new AccessGroupSearchCriteria(searchText.Text, context.Repository, null), SearchCompleted);
        }

        private List<AccessGroupItem> Search(AccessGroupSearchCriteria criteria, IProgressMonitor monitor)
        {
            return handler.PerformSearch(criteria.SearchString, criteria.Repository, monitor);
        }

        private void SearchCompleted(AccessGroupSearchCriteria criteria, List<AccessGroupItem> found, bool isCanceled, Exception error)
        {
            // A cancelled or failed search leaves the previous list as it was.
            if (isCanceled || error != null)
                return;
            // A null result shows as an empty list rather than leaving the old items in place.
            results.ItemsSource = found ?? new List<AccessGroupItem>();
            RaiseSelectionEvent();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RaiseSelectionEvent();
        }

        private void RaiseSelectionEvent()
        {
            // Exactly one of the two events fires on each call, so listeners also get unselected
            // when nothing was selected before.
            EventHandler handlers = GetSelectedAccessGroup() != null ? AccessGroupSelected : AccessGroupUnselected;
            if (handlers != null)
                handlers(this, EventArgs.Empty);
        }

        private void OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click with no selection, or on the dummy item, is ignored.
            if (GetSelectedAccessGroup() != null && AccessGroupDoubleClicked != null)
                AccessGroupDoubleClicked(this, EventArgs.Empty);
        }
    }
}
