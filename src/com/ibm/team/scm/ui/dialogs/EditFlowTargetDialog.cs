/*
 * Lets the user choose which components a flow target flows: all of them, or a chosen subset. The
 * constructor reads the target's ScopedComponentItemIds to pick the starting mode. OnDialogLoaded
 * then fetches the target's components in a background operation into ComponentListSource, and
 * WorkerComplete selects either every item or only those whose ids are in scope. The radio
 * handlers switch FlowAllComponents and enable or disable the list and buttons to match. When the
 * action runs, PerformAction copies the selected component ids into SelectedComponents, leaving it
 * empty for flow-all.
 */
using System.Collections.Generic;

using com.ibm.team.foundation.ui.usercontrols;
using foundation = com.ibm.team.foundation.ui;
using operationrunner = com.ibm.team.foundation.core.operationrunner;
using repository = com.ibm.team.repository.common;
using teamrepo = com.ibm.team.repository.client;
using com.ibm.team.scm.ui.resources;

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.dialogs
{
    public partial class EditFlowTargetDialog : foundation.ui.dialogs.RTCDialog
    {
        private repository.common.ITeamRepository repository;
        private FlowTargetWorkingCopy flowTarget;

        /// <summary>
        /// Bound as the list's ItemsSource and filled by the loader in OnDialogLoaded, one item per
        /// component of the flow target.
        /// </summary>
        private foundation.ui.WorkerThreadObservableCollection<ListBox_ComponentDetailItem> ComponentListSource = new foundation.ui.WorkerThreadObservableCollection<ListBox_ComponentDetailItem>();

        /// <summary>
        /// Component ItemIds that PerformAction writes for the caller to read once the dialog
        /// closes; an empty list stands for all components.
        /// </summary>
        internal List<string> SelectedComponents = new List<string>();

        private bool initialized;

        public EditFlowTargetDialog(DependencyObject parent, repository.common.ITeamRepository repository, FlowTargetWorkingCopy flowTarget)
        {
            InitializeComponent();

            // Each change to the source refreshes the list's view, so the Name sort added below is
            // reapplied as items arrive from the loader.
            ComponentListSource.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(ComponentListSource_CollectionChanged);

            foundation.ui.wpf.WPFUtil.ParentToWin32Window(parent, this);
            ButtonPanel.SetActionHandler(this);

            // Picks the word for the target's kind, which fills the second placeholder of the
            // selection message after the target's name.
            String streamOrWorkspace = ScmUILibrary_VSResources.STREAM;
            if (!flowTarget.IsStream)
            {
                streamOrWorkspace = ScmUILibrary_VSResources.WORKSPACE;
            }

            TextBlockChooseComponents.Text = String.Format(ScmUILibrary_VSResources.COMPONENT_FLOW_SELECTION_MESSAGE, flowTarget.Name, streamOrWorkspace);

            this.DataContext = this;
            
            ListBox_Components.ItemsSource = ComponentListSource;

            // sort the list by component name. This makes it easier
            // to locate a particular item in the list
            ListBox_Components.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name",
                System.ComponentModel.ListSortDirection.Ascending));

            this.repository = repository;
            this.flowTarget = flowTarget;
            // An empty scope means every component flows, so the dialog opens in flow-all mode.
            // For example, a target scoped to two component ids opens with "flow selected" checked
            // instead.
            if(flowTarget.ScopedComponentItemIds.Count == 0)
            {
                FlowAllComponents = true;
                RadioButton_FlowAll.IsChecked = true;
            }
            else
            {
                FlowAllComponents = false;
                RadioButton_FlowSelected.IsChecked = true;
            }
        }

        private void ComponentListSource_CollectionChanged(object sender, 
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.ListBox_Components.Items.Refresh();
        }

        /// <summary>
        /// Every selected item is collected, whether or not its ListBoxItem container has been generated.
        /// In flow-all mode the list stays empty, the same as the empty ScopedComponentItemIds that
        /// means all components.
        /// </summary>
        public override void PerformAction()
        {
            // The selection is rebuilt from scratch on every call, so a repeated action does not
            // add the same ids twice.
            base.PerformAction();
            this.SelectedComponents.Clear();
            if(!FlowAllComponents)
            {
                foreach (Object o in ListBox_Components.SelectedItems)
                {
                    ListBox_ComponentDetailItem c = o as ListBox_ComponentDetailItem;
                    if(c != null)
                    {
                        SelectedComponents.Add(c.ComponentId);
                    }
                }
            }
        }

        /// <summary>
        /// Tracks which radio button is in effect; it is set by the constructor and the two radio
        /// handlers, and read by WorkerComplete and PerformAction.
        /// </summary>
        private bool FlowAllComponents
        {
            get; set;
        }

        private void OnComponentSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {            
            UpdateSelectionInformation();    
        }

        /// <summary>
        /// Deselect All and the action button stay enabled only while at least one item is
        /// selected, so the dialog cannot be confirmed in selected mode with nothing chosen.
        /// </summary>
        private void UpdateSelectionInformation()
        {
            if (ListBox_Components.SelectedItems.Count > 0)
            {
                Button_DeSelectAll.IsEnabled = true;
                ButtonPanel.EnableActionButton = true;
            }
            else
            {
                Button_DeSelectAll.IsEnabled = false;
                ButtonPanel.EnableActionButton = false;
            }
        }

        private void OnDialogLoaded(object sender, RoutedEventArgs e)
        {
            // The progress shows in the dialog's own Block_Progress area, and the operation does
            // not block the dialog while it runs.
            operationrunner.OperationRunner<FlowTargetWorkingCopy, object> runner = new operationrunner.OperationRunner<FlowTargetWorkingCopy, object>(new foundation.ui.operationrunner.EmbeddedProgressViewer(Block_Progress, true))
            {
                IsBlocking = false
            };
            runner.Run(new operationrunner.OperationRunner<FlowTargetWorkingCopy, object>.RunWithProgress(delegate(FlowTargetWorkingCopy workspace, operationrunner.IProgressMonitor monitor)
            {
                // The work is reported against a total of 100 units: 5 go to the component fetch
                // and 10 are marked in the finally block.
                monitor = operationrunner.ProgressMonitorUtil.BeginWork(monitor, String.Format(ScmUILibrary_VSResources.FETCHING_FLOW_COMPONENTS, workspace.Name), 100);
                try
                {
                    var components = filesystem.client.FilesystemClient.DefaultInstance.GetComponentsForWorkspace(this.repository, 
                        workspace.ItemId, 
                        new operationrunner.SubProgressMonitor(monitor, 5));

                    foreach (var component in components)
                    {
                        bool isTeamArea = false;
                        bool isCurrentUser = false;
                        // An owner whose handle is an IContributorHandle sets isTeamArea; the flag
                        // is passed on to the list item along with isCurrentUser.
                        if (component.Owner is repository.IContributorHandle)
                        {
                            isTeamArea = true;
                        }

                        // isCurrentUser is set when the owner's ItemId equals the ItemId of the
                        // contributor logged in to this repository.
                        if(teamrepo.internalimpl.TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(this.repository).
                                ItemId.Equals(component.Owner.ItemId))
                        {
                            isCurrentUser = true;
                        }

                        ListBox_ComponentDetailItem li = new ListBox_ComponentDetailItem(component.Name, component.ItemId, isTeamArea, isCurrentUser);
                        ComponentListSource.Add(li);
                    }
                    return null;
                }
                finally
                {
                    // Done runs even if the fetch throws, so the progress display ends before
                    // WorkerComplete sees the error.
                    monitor.Worked(10);
                    monitor.Done();
                }
            }), flowTarget, WorkerComplete);
        }

        /// <summary>
        /// Runs after the loader finishes and applies the starting mode to the freshly filled list.
        /// </summary>
        private void WorkerComplete(FlowTargetWorkingCopy workspace, object returnValue, bool isCancelled, Exception error)
        {
            // On cancel the list keeps whatever items were added so far, and no selection or
            // button state is set.
            if (isCancelled == true)
            {
                return;
            }

            // On error the failure is reported with the target's name, and the selection step is
            // skipped.
            if (error != null)
            {
                foundation.ui.ExceptionHandler.Handle(ScmUILibrary_VSResources.ERROR_FETCHING_FLOW_TARGET_COMPONENTS_TITLE,
                        string.Format(ScmUILibrary_VSResources.ERROR_FETCHING_FLOW_TARGET_COMPONENTS_MESSAGE, workspace.Name), error);
                return;
            }

            // In flow-all mode every item is selected but the list is disabled, so the user sees
            // the full set and cannot change it while the action stays enabled.
            if(FlowAllComponents)
            {
                ListBox_Components.SelectAll();
                ListBox_Components.IsEnabled = false;
                Button_DeSelectAll.IsEnabled = false;
                Button_SelectAll.IsEnabled = false;
                ButtonPanel.EnableActionButton = true;
                RadioButton_FlowAll.IsChecked = true;
            }
            else
            {
                // uncheck "Flow all components"                
                Button_DeSelectAll.IsEnabled = true;
                Button_SelectAll.IsEnabled = true;
                ListBox_Components.IsEnabled = true;
                RadioButton_FlowSelected.IsChecked = true;

                // Counts how many listed components matched the target's scope; the count decides
                // below whether the action can be taken.
                int count = 0;
                foreach (Object o in ListBox_Components.Items)
                {
                    bool found = false;
                    
                    // Each item is checked against every scoped id. For example, with scope {A, C}
                    // and items A, B, C, the items A and C are selected and count ends at 2.
                    foreach(String s in flowTarget.ScopedComponentItemIds)
                    {
                        ListBox_ComponentDetailItem c = o as ListBox_ComponentDetailItem;
                        if (c != null && c.ComponentId.Equals(s))
                        {
                            found = true;
                            break;
                        }
                    }

                    if(found)
                    {
                        ListBox_Components.SelectedItems.Add(o);
                        ++count;
                    }
                }
            
                // When no scoped id matches a listed component, nothing is selected, so the action
                // button stays off until the user picks at least one item.
                if(count > 0)
                {
                    ButtonPanel.EnableActionButton = true;
                    Button_DeSelectAll.IsEnabled = true;
                }
                else
                {
                    ButtonPanel.EnableActionButton = false;
                    Button_DeSelectAll.IsEnabled = false;
                }
            }
        }

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            ListBox_Components.SelectAll();
        }

        private void UnselectAll_Click(object sender, RoutedEventArgs e)
        {
            ListBox_Components.UnselectAll();
        }

        /// <summary>
        /// Switching to flow-all leaves the current selection as it is and only locks the list, so
        /// switching back restores it.
        /// </summary>
        private void OnFlowAllClicked(object sender, RoutedEventArgs e)
        {
            this.ListBox_Components.IsEnabled = false;
            FlowAllComponents = true;
            this.Button_DeSelectAll.IsEnabled = false;
            this.Button_SelectAll.IsEnabled = false;
            this.ButtonPanel.EnableActionButton = true;
        }

        private void OnFlowCheckedComponentsClicked(object sender, RoutedEventArgs e)
        {
            this.ListBox_Components.IsEnabled = true;
            FlowAllComponents = false;
            this.Button_SelectAll.IsEnabled = true;
            // Deselect All and the action button follow whatever is selected at the moment the
            // mode switches back.
            UpdateSelectionInformation();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if(e.HeightChanged)
            {
                // A previous height of 0 is skipped, so the first layout pass does not add the
                // whole window height to the list.
                if(e.PreviousSize.Height > 0)
                {
                    // The list absorbs the full change in window height. For example, resizing
                    // from 400 to 500 adds 100 to the list's height.
                    this.ListBox_Components.Height += e.NewSize.Height - e.PreviousSize.Height;
                }
            }
        }
    }
}
