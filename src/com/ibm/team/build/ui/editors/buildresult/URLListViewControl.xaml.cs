/*
 * Lists URLItem links in a list view. Initialize copies the given items into an
 * ObservableCollection bound as ItemsSource. Context menus get contributions for the selected
 * URLItems. A link click runs the item's handler when it has one, or else opens the link's URI.
 */
using com.ibm.team.build.data;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.utils;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace com.ibm.team.build.ui.editors.buildresult
{
    /// <summary>
    /// Interaction logic for URLListViewControl.xaml
    /// </summary>
    public partial class URLListViewControl : UserControl
    {
        /// <summary>
        /// Cleared and refilled by Initialize and Clear; the list view is bound to this instance.
        /// </summary>
        public ObservableCollection<URLItem> UrlItems = new ObservableCollection<URLItem>();

        public URLListViewControl()
        {
            InitializeComponent();
        }

        public void Initialize(List<URLItem> items)
        {
            UrlItems.Clear();
            foreach (URLItem url in items)
            {
                // Each item is rebuilt as a new URLItem from its name, URL, handler and type, so
                // the list holds its own objects rather than the caller's.
                UrlItems.Add(new URLItem(url.Name, url.URL, url.Handler, url.Type));
            }
            // ItemsSource is set again after the refill; Clear does the same.
            URLListView.ItemsSource = UrlItems;
        }

        public void Clear()
        {
            UrlItems.Clear();
            URLListView.ItemsSource = UrlItems;
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            if (fe == null)
            {
                return;
            }

            ContextMenu menu = fe.ContextMenu;

            // A menu is created when the element has none, so contributors always have a target.
            if (menu == null)
            {
                menu = new ContextMenu();
                fe.ContextMenu = menu;
            }

            List<URLItem> items = new List<URLItem>();

            // Only selected entries that are URLItem are passed to the contributors; anything else
            // is dropped.
            foreach (object o in URLListView.SelectedItems)
            {
                URLItem wrapper = o as URLItem;
                if (wrapper != null)
                {
                    items.Add(wrapper);
                }
            }
            foundation.ui.registry.ContextMenuHelper.ContributeItemsToContextMenu(
            foundation.ui.registry.Selection.Create<URLItem>(this, items), menu);
        }

        private void OnURLClicked(object sender, RoutedEventArgs e)
        {
            if (e.Source == null)
            {
                return;
            }
            try
            {
                Hyperlink link = e.Source as Hyperlink;
                // A handler on the tagged URLItem takes precedence and is called with null; the
                // URI is opened only when there is no tag or no handler.
                if (link.Tag != null)
                {
                    URLItem url = link.Tag as URLItem;
                    if (url.Handler != null)
                    {
                        url.Handler(null);
                        return;
                    }
                }
                // Falls back to opening the absolute URI when it is present and not empty.
                if (link.NavigateUri != null && !string.IsNullOrEmpty(link.NavigateUri.AbsoluteUri))
                {
                    OpenArtifactUtil.OpenArtifact(null, link.NavigateUri.AbsoluteUri);
                }
            }
            catch (Exception ex)
            {
                // Any exception from a handler or from opening the link is traced and not
                // rethrown.
                RTCTrace.Exception(ex);
            }
        }
    }
}
