using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.process.common;
using com.ibm.team.process.ui;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.workitem.ui.utils
{
    /// <summary>
    /// Opens and lists work items: each opens as its web page (by number, or by item id), in the
    /// IDE's web view when there is one, else in the default browser.
    /// </summary>
    public static class WorkItemsUIUtil
    {
        private const string BY_NUMBER = "resource/itemName/com.ibm.team.workitem.WorkItem/";
        private const string BY_ITEM_ID = "resource/itemOid/com.ibm.team.workitem.WorkItem/";

        internal static string WorkItemNumberUrl(ITeamRepository repository, int id)
        {
            return repository.ConnectionInfo.RepositoryURI + BY_NUMBER + id;
        }

        internal static string WorkItemItemIdUrl(ITeamRepository repository, string itemId)
        {
            return repository.ConnectionInfo.RepositoryURI + BY_ITEM_ID + itemId;
        }

        internal static void OpenWebPage(string url)
        {
            if (WebUIEnvironment.CurrentWebClientUIProvider != null)
            {
                WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(url);
            }
            else
            {
                BrowserUtil.OpenInDefaultBrowser(url);
            }
        }

        /// <summary>
        /// Opens the work item with this number.
        /// </summary>
        public static void OpenWorkItem(int id, ITeamRepository repository)
        {
            OpenWebPage(WorkItemNumberUrl(repository, id));
        }

        /// <summary>
        /// Opens the work items with these item ids; empty entries are skipped.
        /// </summary>
        public static void OpenWorkItems(DependencyObject parent, string[] itemIds, ITeamRepository repository)
        {
            foreach (string itemId in itemIds)
            {
                if (!string.IsNullOrEmpty(itemId))
                {
                    OpenWebPage(WorkItemItemIdUrl(repository, itemId));
                }
            }
        }

        /// <summary>
        /// Lists the work items with these numbers (read from the project area's repository) in a
        /// window with this title; a double click opens one.
        /// </summary>
        public static void ShowWorkItems(string title, List<string> ids, ProjectAreaWorkingCopy projectArea)
        {
            if (ids == null || projectArea == null)
            {
                return;
            }
            ITeamRepository repository = projectArea.Parent;
            List<WorkItemSummary> workItems = WorkItemSelectionDialog.ReadWorkItems(repository, ids, new NullProgressMonitor());
            ListBox list = new ListBox { Margin = new Thickness(10), MinHeight = 150 };
            foreach (WorkItemSummary workItem in workItems)
            {
                list.Items.Add(new ListBoxItem { Content = string.Format(WorkItemUIResourceUtil.WorkItemDisplayFormat, workItem.Id, workItem.Summary), Tag = workItem });
            }
            list.MouseDoubleClick += delegate(object sender, MouseButtonEventArgs e)
            {
                ListBoxItem item = list.SelectedItem as ListBoxItem;
                if (item != null)
                {
                    OpenWorkItem(((WorkItemSummary)item.Tag).Id, repository);
                }
            };
            Window window = new Window { Title = title, Content = list, Width = 450, SizeToContent = SizeToContent.Height, ShowInTaskbar = false };
            window.Show();
        }
    }
}
