using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.workitem.ui.dialogs.workitemselection
{
    /// <summary>
    /// The work item picker of the wizards: the numbers typed are looked up in the repository the
    /// page restricts it to, the work items found are listed, and the page reads the ones selected
    /// (all of them, or one unless multipleSelection is set). The page hears of each search, each
    /// change of the selection and each double click through the events.
    /// </summary>
    public class WorkItemSelectionUserControl : UserControl
    {
        public DependencyObject parentObject;

        public bool multipleSelection;

        private readonly TextBox numbers;
        private readonly ListBox found;
        private readonly Button search;
        private ITeamRepository repository;

        public event EventHandler<EventArgs> OnSearchCompleted;
        public event EventHandler<EventArgs> OnWorkItemsSelected;
        public event EventHandler<EventArgs> OnWorkItemsDeselected;
        public event EventHandler<EventArgs> OnWorkItemDoubleClicked;
        public event EventHandler<EventArgs> OnChangeProjectArea;

        public WorkItemSelectionUserControl()
        {
            DockPanel top = new DockPanel();
            search = new Button { Content = WorkItemUIResourceUtil.SelectWorkItems, Margin = new Thickness(5, 0, 0, 0) };
            DockPanel.SetDock(search, Dock.Right);
            numbers = new TextBox();
            top.Children.Add(search);
            top.Children.Add(numbers);
            found = new ListBox { MinHeight = 80, Margin = new Thickness(0, 5, 0, 0), DisplayMemberPath = "Summary" };
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(top, Dock.Top);
            panel.Children.Add(top);
            panel.Children.Add(found);
            Content = panel;

            search.Click += delegate { Search(); };
            found.SelectionChanged += delegate
            {
                Raise(found.SelectedItems.Count > 0 ? OnWorkItemsSelected : OnWorkItemsDeselected);
            };
            found.MouseDoubleClick += delegate
            {
                if (found.SelectedItem != null)
                {
                    Raise(OnWorkItemDoubleClicked);
                }
            };
        }

        public ProjectAreaWorkingCopy ProjectArea { get; private set; }

        public void SetProjectArea(ProjectAreaWorkingCopy projectArea)
        {
            ProjectArea = projectArea;
            if (projectArea != null)
            {
                repository = projectArea.Parent;
            }
            Raise(OnChangeProjectArea);
        }

        public void RestrictToRepository(ITeamRepository teamRepository)
        {
            repository = teamRepository;
            if (ProjectArea != null && ProjectArea.Parent != teamRepository)
            {
                SetProjectArea(null);
            }
        }

        public void EnableWorkItemPicker(bool enable)
        {
            numbers.IsEnabled = enable;
            search.IsEnabled = enable;
            found.IsEnabled = enable;
        }

        /// <summary>
        /// The work items selected in the list, in list order; with single selection at most the
        /// first of them.
        /// </summary>
        public List<WorkItemSummary> GetWorkItems()
        {
            List<WorkItemSummary> selected = found.Items.Cast<WorkItemSummary>().Where(found.SelectedItems.Contains).ToList();
            return multipleSelection ? selected : selected.Take(1).ToList();
        }

        public string GetSearchResultDescription()
        {
            return found.Items.Count == 0 ? WorkItemUIResourceUtil.NoWorkItemsToDisplay : string.Empty;
        }

        private void Search()
        {
            string[] ids = numbers.Text.Split(new[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
            found.Items.Clear();
            if (repository != null && ids.Length > 0)
            {
                try
                {
                    foreach (WorkItemSummary summary in WorkItemSelectionDialog.ReadWorkItems(repository, ids, new NullProgressMonitor()))
                    {
                        found.Items.Add(summary);
                    }
                }
                catch (Exception e)
                {
                    ExceptionHandler.Handle(parentObject ?? this, WorkItemUIResourceUtil.SelectWorkItems, WorkItemUIResourceUtil.ErrorFetchingWorkItems, e);
                }
            }
            found.SelectionMode = multipleSelection ? SelectionMode.Extended : SelectionMode.Single;
            Raise(OnSearchCompleted);
        }

        private void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
