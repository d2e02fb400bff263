/*
 * Code-behind for the snapshot editor's overview tab. It shows a snapshot's owner, description,
 * components and custom attributes, and writes user edits back into the shared SnapshotEditorData.
 * The controller calls InitializeData after each load or save, and calls CleanUp when the editor
 * closes. The description handler, the custom attribute handler and the owner picker only act once
 * controller.Loaded is true; they update editorData and raise the controller's page-dirty signal.
 * Selecting exactly one component enables Show Files, which opens that component in the repository
 * file browser tool window, using the snapshot's item id as the input.
 */
using com.ibm.team.filesystem.ui;
using com.ibm.team.process.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.filebrowser;
using com.ibm.team.scm.ui.filebrowser.view;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.resources;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.wizards;
using System.Xaml;
using System.CodeDom.Compiler;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System;
using com.ibm.team.scm.ui.usercontrols;
using Microsoft.VisualStudio.Shell.Interop;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.editors.snapshot
{
    /// <summary>
    /// Interaction logic for SnapshotEditOverviewTab.xaml
    /// </summary>
    public partial class SnapshotEditOverviewTab
    {
        /// <summary>
        /// Replaced on every InitializeData and read by every handler, so the handlers assume
        /// InitializeData has already run.
        /// </summary>
        private SnapshotEditorData editorData;
        private readonly SnapshotEditViewController controller;
        /// <summary>
        /// Set after the first InitializeData, so that later calls remove the collection handler
        /// before adding it again.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// Rebuilt from the list box on every selection change; a selected item that is not a
        /// ListBox_ComponentDetailItem is stored as null, because the as-cast yields null.
        /// </summary>
        private readonly IList<ListBox_ComponentDetailItem> selectedComponents = new List<ListBox_ComponentDetailItem>();

        /// <summary>
        /// Does not call InitializeComponent, so with this constructor the named controls are never
        /// built and controller stays null.
        /// </summary>
        public SnapshotEditOverviewTab()
        {
        }

        /// <summary>
        /// Stores the controller first, since every edit handler checks its Loaded flag, and then
        /// builds the named XAML controls.
        /// </summary>
        public SnapshotEditOverviewTab(SnapshotEditViewController controller) :this()
        {
            this.controller = controller;
            InitializeComponent();
        }

        /// <summary>
        /// Initializes this control
        /// </summary>
        /// <param name="data">the active snapshot data</param>
        internal void InitializeData(SnapshotEditorData data)
        {
            // The description handler is detached while the data is swapped, so any text change
            // caused by rebinding is not written back or flagged dirty; it is attached again
            // below.
            _TextBox_SnapshotDescription.TextChanged -= new System.Windows.Controls.TextChangedEventHandler(this.SnapshotDescriptionChanged);
            // Clearing DataContext first makes the bindings refresh even when the same data object
            // is passed again, as happens after a save.
            DataContext = null;

            editorData = data;
            DataContext = editorData;
           
            _TextBlock_Owner.Text = editorData.OwnerDetail.Name;
            _ListBox_Components.ItemsSource = editorData.ComponentList;
            _Custom_Attribute_Table.SetData(editorData.CustomAttributesListSource);
            // Whether custom attributes can be added depends on the owner's Stream value, so this
            // call is repeated whenever the owner changes.
            _Custom_Attribute_Table.EnableAddButton(editorData.OwnerDetail.Stream);

            _TextBox_SnapshotDescription.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.SnapshotDescriptionChanged);
            // Removing the handler before adding it keeps it attached once, however many times
            // InitializeData runs.
            if (initialized)
            {
                RemoveSubscriptions();
            }
            initialized = true;
            SetupSubscriptions();
        }

        /// <summary>
        /// Called from the controller's Cleanup so the tab stops listening to the custom attribute
        /// list.
        /// </summary>
        internal void CleanUp()
        {
            RemoveSubscriptions();
        }

        private void SetupSubscriptions()
        {
            editorData.CustomAttributesListSource.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(CustomAttributesListSource_CollectionChanged);
        }

        private void RemoveSubscriptions()
        {
            // editorData is null if CleanUp runs before any data was set.
            if (editorData != null)
            {
                editorData.CustomAttributesListSource.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(CustomAttributesListSource_CollectionChanged);
            }
        }

        /// <summary>
        /// disable Editor tab ... while loading
        /// </summary>
        internal void DisableEditorTab()
        {
            if (Dispatcher != null)
            {
                // Dispatcher.Invoke runs the change synchronously on the UI thread, so the
                // controller can call this from its load or save operation and blocks until the
                // panel is disabled.
                Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() => this._Overview_DockPanel.IsEnabled = false));
            }
        }

        internal void EnableEditorTab()
        {
            if (Dispatcher != null)
            {
                // Same UI-thread handoff as DisableEditorTab; UpdateEditor and the save error path
                // call this.
                Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() => this._Overview_DockPanel.IsEnabled = true));
            }
        }

        internal void DisableControlsAtStartup()
        {
            // Show Files stays off until OnSelectComponent sees exactly one component item
            // selected.
            _Button_ShowFiles.IsEnabled = false;
        }

        internal SnapshotEditorData getEditorData()
        {
            return editorData;
        }

        private bool DisplayMessageIfNotLoggedIn()
        {
            // The caller treats true as a reason to stop.
            return EditorUtil.DisplayMessageIfNotLoggedIn(this, editorData.Repository);
        }

        /// <summary>
        ///  This is for page dirty control
        /// </summary>
        private void SnapshotDescriptionChanged(object sender, TextChangedEventArgs e)
        {
            // Text changes made before the controller has finished loading are ignored, so filling
            // the box does not mark the page dirty. A null Text is stored as an empty string.
            if (controller.Loaded)
            {
                editorData.Description = _TextBox_SnapshotDescription.Text ?? string.Empty;
                controller.RaisePageDirty(sender, e);
            }
        }

        private void CustomAttributesListSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Like the description handler, list changes made during loading do not mark the page
            // dirty.
            if (controller.Loaded)
            {
                controller.RaisePageDirty(sender, e);
            }
        }

        private void OnSelectComponent(object sender, SelectionChangedEventArgs e)
        {
            selectedComponents.Clear();
            foreach (object item in _ListBox_Components.SelectedItems)
            {
                ListBox_ComponentDetailItem item_component = item as ListBox_ComponentDetailItem;
                selectedComponents.Add(item_component);
            }
            // Zero selections or several selections disable Show Files. One selection enables it
            // only if the item is a component item; otherwise the break leaves the button as it
            // was.
            switch (_ListBox_Components.SelectedItems.Count)
            {
                case 0:
                    _Button_ShowFiles.IsEnabled = false;
                    return;
                case 1:
                    if (_ListBox_Components.SelectedItem is ListBox_ComponentDetailItem)
                    {
                        _Button_ShowFiles.IsEnabled = true;
                        return;
                    }
                    break;
                default:
                    _Button_ShowFiles.IsEnabled = false;
                    return;
            }
        }

        internal void ShowCustomAttributesControl()
        {
            _Custom_Attributes_Group_Box.Visibility = Visibility.Visible;
        }

        private void OnClickShowRepositoryFilesButton(object sender, RoutedEventArgs e)
        {
            // Each lookup step returns without a message if the service, the tool window or the
            // browser view is missing.
            IRepositoryFileBrowserToolWindowProvider service = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SRepositoryFileBrowserToolWindowProvider)) as IRepositoryFileBrowserToolWindowProvider;
            if (service == null)
            {
                return;
            }
            RepositoryFileBrowserToolWindow window = service.GetToolWindow_FileBrowser();
            if (window == null)
            {
                return;
            }
            RepositoryBrowserView viewFileBrowser = window.GetFileBrowserView();
            if (viewFileBrowser != null)
            {
                // The login check runs only after the browser view has been found.
                if (DisplayMessageIfNotLoggedIn())
                {
                    return;
                }

                ListBox_ComponentDetailItem listboxComponent = _ListBox_Components.SelectedItem as ListBox_ComponentDetailItem;
                if (listboxComponent!= null)
                {
                  // Only snapshotWrapper.ItemId is used below, as the input id for the browser.
                  SnapshotWrapper snapshotWrapper = new SnapshotWrapper(editorData.Repository.RepositoryId,
                    editorData.WsWrapper,
                    editorData.ItemId,
                    editorData.SnapshotName,
                    editorData.Description,
                    editorData.BaselineItemIds,
                    editorData.CreatorItemId,
                    editorData.CreatedOn, 
                    editorData.ModifiedOn,
                    editorData.OwnerWorkspaceItemId);
                ComponentWrapper component_wrapper = new ComponentWrapper(editorData.WsWrapper, listboxComponent.ComponentId, listboxComponent.Name, null);
                // The component is opened with the snapshot's item id and the "BaselineSet" kind,
                // so the browser is fed from the snapshot rather than a workspace.
                ParmsRepositoryFileBrowser parms = FileBrowserHandlerUtil.ShowFileInputFromComponent(component_wrapper, snapshotWrapper.ItemId, "BaselineSet", false);
                // The label is set before the contents are loaded.
                viewFileBrowser.LabelContent = component_wrapper.ComponentName;
                viewFileBrowser.LoadContents(parms);
                }
            }
        }
        /// <summary>
        /// Lets the user pick a new owner through the search wizard, which starts from the current
        /// owner's workspace id, and then applies the pick to editorData.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            SnapshotWrapper snapshotWrapper = new SnapshotWrapper(editorData.Repository.ConnectionInfo.ConnectURI,
                    editorData.WsWrapper,
                    editorData.ItemId,
                    editorData.SnapshotName,
                    editorData.Description,
                    editorData.BaselineItemIds,
                    editorData.CreatorItemId,
                    editorData.CreatedOn, 
                    editorData.ModifiedOn,
                    editorData.OwnerWorkspaceItemId);

            FlowTargetInputObject flow_input_object = new FlowTargetInputObject();
            // Source and target are the same repository, because the owner must come from the
            // snapshot's own repository.
            flow_input_object.SourceRepository = editorData.Repository;
            flow_input_object.TargetRepository = editorData.Repository;
            flow_input_object.ActiveWorkspaceItemId = snapshotWrapper.WorkspaceWrapper.ItemId;
            SearchWorkspaceStreamWizardData data = new SearchWorkspaceStreamWizardData(flow_input_object);

            bool? Result = WPFUtil.ShowModalDialog(new WizardMainDialogBox(this.Parent, data));
            // Only an OK result with a selection is applied; if the dialog is cancelled or nothing
            // is picked, nothing changes.
            if (Result == true && data.GetSelectedData() != null)
            {
                Workspace workspace = data.GetSelectedData().Workspace;
                if (controller.Loaded)
                {
                    _TextBlock_Owner.Text = workspace.Name;
                    // The picked workspace becomes OwnerDetail and keeps the snapshot's modified
                    // date; RunSaveOperation sends OwnerDetail.ItemId as the workspace when
                    // saving.
                    ScmWorkspace ws = new ScmWorkspace() { Name = workspace.Name, ItemId = workspace.ItemId, Stream = workspace.Stream, DateModified = editorData.ModifiedOn };
                    editorData.OwnerDetail = ws;
                    // The new owner's Stream flag decides again whether custom attributes can be
                    // added.
                    _Custom_Attribute_Table.EnableAddButton(workspace.Stream);
                    controller.RaisePageDirty(sender, e);
                }
            }
        }
    }
}
