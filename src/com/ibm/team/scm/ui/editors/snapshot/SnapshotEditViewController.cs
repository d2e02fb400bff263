/*
 * Drives the snapshot editor on top of RtcEditViewController. It lays out one overview tab, loads
 * the snapshot from the repository, and saves the name, description, owner and custom attribute
 * changes. Loading runs LoadSnapshot (snapshot fields, then component names, then the creator) and
 * then fetches the custom attributes into the shared SnapshotEditorData, caching the component
 * map. DisplayInitialEditData then adds the name caption and binds the data to the tab. A save
 * calls UpdateBaselineSet and reloads the snapshot; DoPostSave then either reports the error and
 * keeps the editor dirty, or refreshes the tab and clears the dirty flag.
 */
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.editors;

using System.Diagnostics;
using System.Windows;

using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;

using EditOverviewTab = com.ibm.team.scm.ui.editors.snapshot.SnapshotEditOverviewTab;
using EditorData = com.ibm.team.scm.ui.editors.snapshot.SnapshotEditorData;
using com.ibm.team.scm.ui.resources;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System;
using com.ibm.team.RTC.NET.diagnostic;
using FSparams = com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.editors.snapshot
{
    public class SnapshotEditViewController : RtcEditViewController
    {
        /// <summary>
        /// Shared with the overview tab, which edits it in place; set by SetEditorData.
        /// </summary>
        private SnapshotEditorData data;

        /// <summary>
        /// Created in LayoutEditor and used by the load, save and cleanup hooks.
        /// </summary>
        private EditOverviewTab tabControl;

        private TabbedEditorDefaultCaption captionControl;

        /// <summary>
        /// Backing store for EditedArtifactId, filled from data.ItemId.
        /// </summary>
        private string snapshotId;

        public SnapshotEditViewController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId, bool newArtifact)
            : base(parent, uniqueFileName, uniqueDocumentId, newArtifact)
        {
        }

        /// <summary>
        /// For an existing snapshot the tab stays locked until UpdateEditor runs after the load; a
        /// new artifact skips this step.
        /// </summary>
        protected override void InitializeBeforeLoad()
        {
            if (!NewFlag)
            {
                // disable the editor tab. It will be enabled after the baseline set is loaded
                tabControl.DisableEditorTab();
            }
        }

        public override bool CheckMandatoryFields()
        {
            // No field is mandatory, so this check never blocks a save.
            return true;
        }

        /// <summary>
        /// Each handler is null-checked, because the caption and the tab are only created by
        /// DisplayInitialEditData and LayoutEditor.
        /// </summary>
        protected override void Cleanup()
        {
            if (captionControl != null)
            {
                captionControl.CaptionChangedEvent -= new System.EventHandler<System.EventArgs>(SnapshotNameChanged);
            }

            if (tabControl != null)
            {
                tabControl.CleanUp();
            }
            base.Cleanup();
        }

        /// <summary>
        /// Returns null for a new artifact without fetching anything. Otherwise the component map
        /// from LoadSnapshot is cached in data and returned, and custom attributes are fetched on a
        /// 10-tick sub-monitor. The finally ends the monitor and logs the exit even if a fetch
        /// throws.
        /// </summary>
        protected override object FetchEditDataOperation(object arg, IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "SnapshotEditViewController: Entering FetchEditDataOperation");
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.LOAD_SNAPSHOT_MESSAGE, 100);
            if (NewFlag)
            {
                return null;
            }
            try
            {
                Dictionary<string, string> ComponentsInSnapshot = LoadSnapshot(monitor);               
                data.cacheCompList(ComponentsInSnapshot);

                GetSnapshotCustomAttributes(new SubProgressMonitor(monitor, 10));
                return ComponentsInSnapshot;
            }
            finally
            {
                monitor.Done();
                RTCTrace.Msg(TraceLevel.Verbose, "SnapshotEditViewController: Exiting FetchEditDataOperation");
            }
        }

        /// <summary>
        /// Stores the server's custom attributes as data.OriginalCustomAttributes; a null reply
        /// stores null.
        /// </summary>
        private void GetSnapshotCustomAttributes(IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "SnapshotEditViewController: Entering GetSnapshotCustomAttributes");
            string task = ScmUILibrary_VSResources.LOAD_SNAPSHOT_MESSAGE;
            monitor = ProgressMonitorUtil.BeginWork(monitor, task, 100);
            try
            {
                com.ibm.team.filesystem.rest.client.workspace.BaselineCustomAttributesDTO object_baseline_set_custom_attributes = FilesystemClient.DefaultInstance.GetBaselineSetCustomAttributes(data.Repository, data.ItemId, new SubProgressMonitor(monitor, 100));
                if (object_baseline_set_custom_attributes == null)
                {
                    data.OriginalCustomAttributes = null;
                }
                else
                {
                    data.OriginalCustomAttributes = object_baseline_set_custom_attributes.CustomAttributes;
                }
                RTCTrace.Msg(TraceLevel.Verbose, "SnapshotEditViewController: Exiting GetSnapshotCustomAttributes");
            }
            finally
            {
                monitor.Done();
            }
        }

        public override void SetEditorData(object editorData)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "SnapshotEditViewController: Entering SetEditorData");
            // A value that is not SnapshotEditorData leaves data null and EditedArtifactId
            // unchanged.
            data = editorData as SnapshotEditorData;
            if (data != null)
            {
                EditedArtifactId = data.ItemId;
            }
            RTCTrace.Msg(TraceLevel.Verbose, "SnapshotEditViewController: Exiting SetEditorData");
        }

        protected override void LayoutEditor()
        {
            RTCTrace.Msg(TraceLevel.Info, "Laying out the snapshot editor");
            // Builds the single overview tab, keeps Show Files off until a component is picked,
            // and shows the custom attributes group.
            tabControl = new EditOverviewTab(this);
            AddTab(ScmUILibrary_VSResources.OVERVIEW_TAB_CAPTION, tabControl);
            tabControl.DisableControlsAtStartup();
            tabControl.ShowCustomAttributesControl();
            
            RTCTrace.Msg(TraceLevel.Info, "Done laying out the stream editor");
        }

        protected override void DisplayInitialEditData()
        {
            RTCTrace.Msg(TraceLevel.Verbose, "SnapshotEditViewController: Entering DisplayInitialEditData");
            // default info panel, top section of editor (icon, caption, currentUserControl)
            if (data.SnapshotName == null)
            {
                // A null name becomes empty so the caption control gets a string; GetCaption then
                // shows it instead of the loading text.
                data.SnapshotName = string.Empty;
            }
            captionControl = AddDefaultInfoPanel(ScmUILibrary_VSResources.NAME, data.SnapshotName);
            // Edits to the caption reach data.SnapshotName through SnapshotNameChanged, so a save
            // sends the edited name.
            captionControl.CaptionChangedEvent += new System.EventHandler<System.EventArgs>(SnapshotNameChanged);
            // Rebuilds the shown component list from the map cached during the fetch; UpdateEditor
            // then enables the tab, binds the data and clears the dirty flag.
            data.updateCompList();
            UpdateEditor();
            RTCTrace.Msg(TraceLevel.Verbose, "SnapshotEditViewController: Entering DisplayInitialEditData");
        }

        public override string GetCaption()
        {
            // SnapshotName is null until loading or DisplayInitialEditData fills it, so the
            // loading text is shown until then.
            return data.SnapshotName != null ? data.SnapshotName : CommonMessages.LOADING_MESSAGE;
        }

        /// <summary>
        /// The tab stays disabled while saving. It is re-enabled by UpdateEditor on success, or by
        /// DoPostSave on an error. The reloaded component map is returned so the editor
        /// shows the server's state after saving.
        /// </summary>
        protected override object RunSaveOperation(object arg, IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "SnapshotEditViewController: Entering RunSaveOperation");
            // Work units: 10 at the start, 20 for the update, LoadSnapshot's 30, 30 and 20
            // sub-monitors on this same monitor, and 10 more in finally.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(CommonMessages.Saving_Message, data.SnapshotName), 100);
            try
            {
                monitor.Worked(10);
                tabControl.DisableEditorTab();
                FSparams.ParmsWorkspace parms = new FSparams.ParmsWorkspace();
                parms.repositoryUrl = data.Repository.ConnectionInfo.ConnectURI;
                // The owner is sent as the workspace; the tab's owner picker changes this id.
                parms.workspaceItemId = data.OwnerDetail.ItemId;
                CustomAttributeChanges custom_attributes_changes = data.GetCustomAttributeChanges();
                FilesystemClient.DefaultInstance.UpdateBaselineSet(data.SnapshotName, data.Description, data.ItemId, data.Repository.ConnectionInfo.RepositoryURI, parms, custom_attributes_changes, new SubProgressMonitor(monitor, 20));
                // The reloaded map becomes DoPostSave's result; it is null if the repository is no
                // longer logged in.
                return LoadSnapshot(monitor);
            }
            finally
            {
                RTCTrace.Msg(TraceLevel.Verbose, "SnapshotEditViewController: Exiting RunSaveOperation");
                monitor.Worked(10);
                monitor.Done();
            }
        }

        protected override void DoPostSave(object arg, object result, bool isCancelled, System.Exception error)
        {
            try
            {
                RTCTrace.Msg(TraceLevel.Verbose, "SnapshotEditViewController: Entering DoPostSave");
                // A cancelled save changes nothing here, so the tab stays as it was and the dirty
                // flag is not touched.
                if (isCancelled)
                {
                    return;
                }

                if (error != null)
                {
                    // The error is reported. The editor is kept dirty so the same changes can be
                    // saved again.
                    editor.Dirty = true;
                    tabControl.EnableEditorTab();
                    string title = ScmUILibrary_VSResources.Save_Snapshot_Failed_Title;
                    string message = string.Format(ScmUILibrary_VSResources.Save_Snapshot_Failed_Message, data.SnapshotName);
                    ExceptionHandler.Handle(Parent, title, message, error);
                    return;
                }

                // The as-cast yields null for any result that is not the map returned by
                // RunSaveOperation.
                Dictionary<string, string> result_component_list = result as Dictionary<string, string>;
                data.cacheCompList(result_component_list);
                data.updateCompList();
                UpdateEditor();
            }
            catch (Exception e)
            {
                // Exceptions thrown while refreshing are only traced and are not shown to the
                // user.
                RTCTrace.Msg(TraceLevel.Info, "SnapshotEditViewController: Exception running DoPostSave " + e);
            }
            finally
            {
                RTCTrace.Msg(TraceLevel.Verbose, "SnapshotEditViewController: Exiting DoPostSave");
            }
        }

        protected override string EditedArtifactId
        {
            set { snapshotId = value; }
            get { return snapshotId; }
        }

        private void SnapshotNameChanged(object sender, System.EventArgs e)
        {
            // Runs on every caption change, so data always holds the name as typed.
            data.SnapshotName = captionControl.ItemName;
        }

        private void GetSnapshot(IProgressMonitor monitor)
        {
            // Copies the snapshot's fields into data. The owner is stored both as an id and as
            // OwnerDetail for the tab, and the dates are stored as formatted labels.
            ScmSnapshot snapshot = ScmClient.DefaultInstance.GetSnapshot(data.Repository, data.ItemId, new SubProgressMonitor(monitor, 100));
            data.SnapshotName = snapshot.Name;
            data.Description = snapshot.Comment;
            data.CreatorItemId = snapshot.Creator.ItemId;
            data.CreatedOn = DateLabelProvider.GetDateLabel(snapshot.CreationDate);
            data.ModifiedOn = DateLabelProvider.GetDateLabel(snapshot.ModificationDate);
            data.OwnerWorkspaceItemId = snapshot.Owner.ItemId;
            data.BaselineItemIds = snapshot.BaselineItemIds;
            data.OwnerDetail = snapshot.Owner;
        }

        /// <summary>
        /// Makes two round trips: the baselines fetched by id give each baseline's component id,
        /// and those ids are then resolved to names. Returns a map from component item id to name;
        /// a repeated component id in the reply would make Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, string> GetComponents(IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "SnapshotEditViewController: Entering GetComponents");
            FilesystemClient client = FilesystemClient.DefaultInstance;
            List<string> baseline_item_ids = new List<string>(data.BaselineItemIds);
            com.ibm.team.filesystem.rest.client.sync.GetBaselinesDTO baselines_object = client.GetBaselines(data.Repository, baseline_item_ids, new SubProgressMonitor(monitor, 50));
            // If the baseline list is missing, no component ids are collected and the lookup gets
            // an empty array.
            com.ibm.team.filesystem.rest.client.core.BaselineDTO[] baseline_array = (baselines_object.BaselinesInRepository != null ? baselines_object.BaselinesInRepository : null);
            List<string> component_item_ids = new List<string>();
            if (baseline_array != null)
            {
                foreach (com.ibm.team.filesystem.rest.client.core.BaselineDTO baseline_element in baseline_array)
                {
                    component_item_ids.Add(baseline_element.ComponentItemId);
                }
            }
            ScmComponent2List components_object = ScmClient.DefaultInstance.GetComponentsByIds(data.Repository, component_item_ids.ToArray(), new SubProgressMonitor(monitor, 100));
            Dictionary<string, string> result_list = new Dictionary<string, string>();
            if (components_object != null && components_object.Components != null)
            {
                foreach (ScmComponent2 component_element in components_object.Components)
                {
                    result_list.Add(component_element.ItemId, component_element.Name);
                }
            }
            return result_list;
        }

        private void GetSnapshotOwner(IProgressMonitor monitor)
        {
            // Looks up the creator, not the owner workspace; a null contributor leaves
            // OwningContributor and CreatedBy unchanged.
            ContributorWorkingCopy contributor = AdminClient.DefaultInstance.GetContributorByUUID(data.Repository, data.CreatorItemId, new SubProgressMonitor(monitor, 10));
            if (contributor != null)
            {
                data.OwningContributor = contributor;
                data.CreatedBy = contributor.Name;
            }
        }

        private void SetOverviewTabData()
        {
            RTCTrace.Msg(TraceLevel.Verbose, "SnapshotEditViewController: Entering SetOverviewTabData");
            // Refreshes the caption before binding, so the title matches the loaded or saved name.
            SetCaption(GetCaption());
            tabControl.InitializeData(data);
            RTCTrace.Msg(TraceLevel.Verbose, "SnapshotEditViewController: Exiting SetOverviewTabData");
        }

        /// <summary>
        /// Returns null without fetching if there is no repository or it is not logged in.
        /// GetSnapshot must run first, because GetComponents reads BaselineItemIds and
        /// GetSnapshotOwner reads CreatorItemId, and both are set there.
        /// </summary>
        private Dictionary<string, string> LoadSnapshot(IProgressMonitor monitor)
        {
            if ((data.Repository == null) || (data.Repository.State != TeamRepositoryState.STATE_LOGGED_IN))
            {
                return null;
            }

            GetSnapshot(new SubProgressMonitor(monitor, 30));

            Dictionary<string, string> ComponentsInSnapshot = GetComponents(new SubProgressMonitor(monitor, 30));

            GetSnapshotOwner(new SubProgressMonitor(monitor, 20));
            return ComponentsInSnapshot;
        }

        private void UpdateEditor()
        {
            tabControl.EnableEditorTab();
            SetOverviewTabData();
            // The dirty flag is cleared last, so the editor is clean once the tab shows the loaded
            // or saved data.
            editor.Dirty = false;
        }
    }
}
