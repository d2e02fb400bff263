/*
 * Shows a build result's downloads in a list view bound to the observable DownloadItems
 * collection. Initialize sorts the caller's list with the supplied comparer, or with a
 * DownloadItemSorter using its default label-then-name order, and then refills that collection.
 * Clicking a link either starts a repository content download or opens the item's URL. The Go
 * button filters by a case-insensitive regex over Name, Label and Description. The context menu
 * receives contributions for the currently selected items.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using com.ibm.team.build.util;
using com.ibm.team.build.resources;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.registry;
using System.Windows.Controls;
using System.Collections.Generic;
using com.ibm.team.build.data;

namespace com.ibm.team.build.ui.editors.buildresult {
    using System.Text.RegularExpressions;

    /// <summary>
    /// Lists the downloads of a build result and lets the user filter and open them.
    /// </summary>
    internal partial class DownloadItemListControl : System.Windows.Controls.UserControl {

        public ObservableCollection<DownloadItem> DownloadItems;
        private IComparer<DownloadItem> comparer;

        public DownloadItemListControl() {
            InitializeComponent();
            DownloadItems = new ObservableCollection<DownloadItem>();
            // The list view is bound to this one collection instance, so Initialize clears and
            // refills it instead of replacing it.
            this.DownloadsListView.ItemsSource = DownloadItems;
        }

        public DownloadItemListControl(IComparer<DownloadItem> comparer)
            : this() {
            this.comparer = comparer;
        }

        /// <summary>
        /// Sorts the caller's list in place, so the argument itself is reordered; a default sorter
        /// created here is kept for later calls.
        /// </summary>
        public void Initialize(List<DownloadItem> downloads) {
            if (this.comparer == null)
                this.comparer = new DownloadItemSorter();
            downloads.Sort(this.comparer);
            this.DownloadItems.Clear();
            foreach (DownloadItem download in downloads)
                this.DownloadItems.Add(download);
        }

        private void OnContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e) {
            FrameworkElement myControl = sender as FrameworkElement;
            if (myControl == null)
                return;

            ContextMenu menu = myControl.ContextMenu;
            if (menu == null) {
                menu = new ContextMenu();
                myControl.ContextMenu = menu;
            }

            List<DownloadItem> downloadItems = new List<DownloadItem>();
            foreach (Object o in DownloadsListView.SelectedItems) {
                DownloadItem ti = (o as DownloadItem);
                if (ti != null)
                    downloadItems.Add(ti);
            }

            // The selection can be empty when no row is selected; contributors are still called
            // with it.
            ContextMenuHelper.ContributeItemsToContextMenu(
                    Selection.Create<DownloadItem>(this, downloadItems),
                    menu);
        }

        private void OnUrlClicked(object sender, RoutedEventArgs e) {
            if (e.Source == null)
                return;
            try {
                // A non-empty ContentId takes precedence over URL, and nothing happens when both
                // are empty; any exception from this handling is traced and the click is otherwise
                // ignored.
                DownloadItem source = (e.Source as Hyperlink).Tag as DownloadItem;
                if (!string.IsNullOrEmpty(source.ContentId)) {
                    RepositoryContentDownloader downloader = new RepositoryContentDownloader(this, source);
                    downloader.StartDownload();
                } else if (!string.IsNullOrEmpty(source.URL)) {
                    BuildUtil.OpenURI(source.URL);
                }
            } catch (Exception ex) {
                RTCTrace.Exception(ex);
            }
        }

        private void Go_Button_Click(object sender, System.Windows.RoutedEventArgs e) {
            FilterDownloadList();
        }

        private void FilterDownloadList() {
            string pattern = SearchText.Text.Trim();

            // A pattern that is empty after trimming shows the full collection again.
            if (pattern.Equals(string.Empty)) {
                this.DownloadsListView.ItemsSource = DownloadItems;
            } else {

                ObservableCollection<DownloadItem> filteredItems = new ObservableCollection<DownloadItem>();
                Regex reg;
                try {
                    // An invalid pattern is traced and the list keeps whatever it was showing.
                    reg = new Regex(pattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                } catch (Exception ex) {
                    RTCTrace.Exception(ex);
                    return;
                }

                foreach (DownloadItem item in DownloadItems) {
                    try {
                        // Regex.IsMatch throws ArgumentNullException on null input, so a null Name
                        // skips the item even if Label would match. For example, pattern "log"
                        // keeps an item named "build.log".
                        if (reg.IsMatch(item.Name) || reg.IsMatch(item.Label) || reg.IsMatch(item.Description)) {
                            filteredItems.Add(item);
                        }
                    } catch (ArgumentNullException ex) {
                        RTCTrace.Exception(ex);
                    }
                }
                // The filtered collection is a snapshot, so later Initialize calls refill
                // DownloadItems, which is not shown until the filter is cleared or reapplied.
                this.DownloadsListView.ItemsSource = filteredItems;
            }
        }

    }

}
