/*
 * Shows a modal list of work items that can either just be browsed and opened or, in remove mode,
 * also have a selection picked for removal. A caller passes WorkItemInfo entries to ShowWorkItems
 * or GetRemovedWorkItems. These convert the entries to WorkItemUIInfo rows, bind them to the list
 * box and block on the modal show until a button closes the window. The Remove handler fills
 * _removedWorkItems from the selection, and GetRemovedWorkItems converts that list back to
 * WorkItemInfo once the window has closed. The Open handler resolves the selected ids to location
 * URIs on the repository, opens each one in the web UI, then closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;

namespace com.ibm.team.scm.workitem
{
    /// <summary>
    /// Interaction logic for AddRemoveWorkItemDialog.xaml
    /// </summary>
    public partial class AddRemoveWorkItemDialog : RTCWindow
    {
        private readonly string _repositoryUrl;
        private ObservableCollection<WorkItemUIInfo> _initialWorkItems = new ObservableCollection<WorkItemUIInfo>();
        /// <summary>
        /// Filled only by the Remove button and emptied only by Cancel; Initialize does not reset
        /// it, so it keeps its contents across repeated shows of the same instance.
        /// </summary>
        private readonly List<WorkItemUIInfo> _removedWorkItems = new List<WorkItemUIInfo>();

        /// <summary>
        /// When remove is true, the Remove button and selection prompt stay visible; otherwise they
        /// are collapsed and the dialog title is set.
        /// </summary>
        public AddRemoveWorkItemDialog(DependencyObject parent, string repositoryUri, string commandDescription,
            bool remove)
        {
            // Must run first so the named XAML controls used below exist.
            InitializeComponent();
            // Stays disabled until OnWorkItemsSelected sees at least one selected row.
            OpenButton.IsEnabled = false;
            if (remove)
                EnableRemove();
            else
                DisableRemove();

            //Set Title and Description
            TopPanel_Panel.PanelName = ScmWorkItemLibraryResources.AssociatedWorkItems;
            TopPanel_Panel.PanelSummary = commandDescription;
            _repositoryUrl = repositoryUri;
            // Parents this window to the caller's window so the modal show stacks over it.
            WPFUtil.ParentToWin32Window(parent, this);
        }

        /// <summary>
        /// Builds a new collection on each call and rebinds it, so rows from an earlier call are
        /// dropped. An empty array yields an empty list.
        /// </summary>
        public void Initialize(WorkItemUIInfo[] workItems)
        {
            _initialWorkItems = new ObservableCollection<WorkItemUIInfo>();
            foreach (var item in workItems)
            {
                _initialWorkItems.Add(item);
            }
            WorkItemsListBox.ItemsSource = _initialWorkItems;
        }

        /// <summary>
        /// Copies every selected row into _removedWorkItems and closes, which lets
        /// GetRemovedWorkItems return. For example, selecting 2 of 3 rows returns 2 entries.
        /// </summary>
        private void RemoveWorkItemsButtonClick(object sender, RoutedEventArgs e)
        {
            foreach (var item in WorkItemsListBox.SelectedItems)
            {
                try
                {
                    var workItem = item as WorkItemUIInfo;
                    _removedWorkItems.Add(workItem);
                }
                catch (Exception)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error,
                        "AddRemoveWorkItemDialog : Error occured in converting selection to WorkItemInfo");
                }
            }
            Close();
        }

        /// <summary>
        /// Clearing here makes GetRemovedWorkItems return an empty array when the user cancels.
        /// </summary>
        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            _removedWorkItems.Clear();
            Close();
        }

        /// <summary>
        /// Runs the lookup of each selected item's URI as an operation with a progress dialog,
        /// opens the resulting URLs from the completion callback, and closes the dialog.
        /// </summary>
        private void OpenWorkItemButtonClick(object sender, RoutedEventArgs e)
        {
            // Ids are captured on the UI thread before the runner starts, so the operation never
            // touches the list box.
            List<String> workItemItemIdsToOpen = new List<String>();
            System.Collections.IList selection = WorkItemsListBox.SelectedItems;
            foreach (var item in selection)
            {
                if (item is WorkItemUIInfo)
                {
                    var workItem = item as WorkItemUIInfo;
                    workItemItemIdsToOpen.Add(workItem.WorkItemItemId);
                }
            }

            ProgressMonitorDialog monitorDialog =
                new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.OpenWorkItems);
            OperationRunner<ITeamRepository, List<String>> runner = new OperationRunner<ITeamRepository, List<string>>(monitorDialog);
            runner.IsBlocking = true;

            // The stored repository URL picks the repository client that Run passes to the
            // operation as its repository argument.
            ITeamRepository teamRepository =
                TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(_repositoryUrl);

            runner.Run(delegate(ITeamRepository repository, IProgressMonitor monitor)
            {
                // The main monitor is given 100 units. The finally block below reports 10 of them
                // and then marks it done.
                monitor = ProgressMonitorUtil.BeginWork(monitor,
                    ScmWorkItemLibraryResources.OpeningWorkItems,
                    100);
                try
                {
                    List<String> workItemUrlsToOpen = new List<String>();
                    if (workItemItemIdsToOpen.Count > 0)
                    {
                        IProgressMonitor subMonitor = new SubProgressMonitor(monitor, 50);
                        subMonitor = ProgressMonitorUtil.BeginWork(monitor,
                            ScmWorkItemLibraryResources.OpenWorkItems,
                            selection.Count);
                        // Each id costs one unit of the sub-monitor and is fetched separately. Its
                        // LocationUri becomes one URL, so the URL list keeps the order of the
                        // selection.
                        foreach (var workItemItemId in workItemItemIdsToOpen)
                        {
                            var workItem = WorkItemClient.DefaultInstance.GetWorkItem(workItemItemId,
                                repository, false, false, false, false, new SubProgressMonitor(subMonitor, 1));
                            workItemUrlsToOpen.Add(workItem.LocationUri);
                        }
                    }

                    return workItemUrlsToOpen;
                }
                finally
                {
                    // Runs whether the fetch loop succeeds or throws, so the progress monitor is
                    // always ended.
                    monitor.Worked(10);
                    monitor.Done();
                }
            }, teamRepository,
            delegate(ITeamRepository repository, List<String> workItemUrlsToOpen, bool isCanceled, System.Exception exp)
            {
                try
                {
                    // open the work items
                    if (workItemUrlsToOpen.Count != 0)
                    {
                        foreach (var workItemUrlToOpen in workItemUrlsToOpen)
                        {
                            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(workItemUrlToOpen);
                        }
                    }
                }
                catch (Exception)
                {
                    // The logged text includes the exception that the runner passed to the
                    // callback, not the one caught here.
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Failed to open work items " + exp);
                }
            });

            this.Close();
        }

        /// <summary>
        /// Browse-only entry point. It ignores whatever was selected when the dialog closes.
        /// </summary>
        public void ShowWorkItems(WorkItemInfo[] workItems)
        {
            WorkItemUIInfo[] workItemInfo = GetWorkItemUIInfo(workItems);
            Initialize(workItemInfo);
            WPFUtil.ShowModalDialogOverridableByChildren(this);
        }

        /// <summary>
        /// Blocks until the dialog closes, then returns the rows gathered by the Remove button,
        /// each tagged with this dialog's repository URL.
        /// </summary>
        public WorkItemInfo[] GetRemovedWorkItems(WorkItemInfo[] workItems)
        {
            WorkItemUIInfo[] workItemInfo = GetWorkItemUIInfo(workItems);
            Initialize(workItemInfo);
            WPFUtil.ShowModalDialogOverridableByChildren(this);
            return GetWorkItemInfo(_removedWorkItems.ToArray());
        }

        private void EnableRemove()
        {
            SelectOrRemoveTextBox.Visibility = Visibility.Visible;
            SelectOrRemoveTextBox.Text = ScmWorkItemLibraryResources.SelectWorkitems;
            OkButton.Content = CommonMessages.OK_BUTTON_NAME;
        }

        private void DisableRemove()
        {
            Title = ScmWorkItemLibraryResources.AssociatedWorkItems_Dialog_Title;
            RemoveButton.Visibility = Visibility.Collapsed;
            SelectOrRemoveTextBox.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Null input gives an empty array. Only the id and label are carried over.
        /// </summary>
        private WorkItemUIInfo[] GetWorkItemUIInfo(WorkItemInfo[] workItemInfos)
        {
            List<WorkItemUIInfo> uiInfo = new List<WorkItemUIInfo>();
            if (workItemInfos == null)
                return uiInfo.ToArray();

            foreach (var workItem in workItemInfos)
            {
                WorkItemUIInfo uiWorkItem = new WorkItemUIInfo();
                uiWorkItem.WorkItemItemId = workItem.WorkItemId;
                uiWorkItem.Label = workItem.Label;
                uiInfo.Add(uiWorkItem);
            }
            return uiInfo.ToArray();
        }

        private WorkItemInfo[] GetWorkItemInfo(WorkItemUIInfo[] workItemUIInfos)
        {
            List<WorkItemInfo> workItemInfo = new List<WorkItemInfo>();
            if (workItemUIInfos == null)
                return workItemInfo.ToArray();

            foreach (var workItemUIInfo in workItemUIInfos)
            {
                // Every converted entry gets the dialog's repository URL, whatever repository the
                // original entry came from.
                WorkItemInfo witInfo = new WorkItemInfo(workItemUIInfo.WorkItemItemId, workItemUIInfo.Label, _repositoryUrl);
                workItemInfo.Add(witInfo);
            }
            return workItemInfo.ToArray();
        }

        /// <summary>
        /// Open is enabled exactly when one or more rows are selected.
        /// </summary>
        private void OnWorkItemsSelected(object sender, SelectionChangedEventArgs e)
        {
            if (WorkItemsListBox.SelectedItems.Count > 0)
            {
                OpenButton.IsEnabled = true;
            }
            else
                OpenButton.IsEnabled = false;
        }
    }

    /// <summary>
    /// Row type bound to the list box. It holds the label that is shown and the id used to fetch or
    /// convert the item.
    /// </summary>
    public class WorkItemUIInfo
    {
        public WorkItemUIInfo()
        {
        }

        public String Label { get; set; }
        public String WorkItemItemId { get; set; }
    }
}
