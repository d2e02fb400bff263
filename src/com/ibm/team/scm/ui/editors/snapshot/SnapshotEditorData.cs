/*
 * Holds the snapshot editor's bindable model. The constructor stores the snapshot's metadata,
 * while owner details, the creating contributor and the original custom attributes are set later,
 * and their setters derive icons or rebuild lists. The component list is rebuilt from a cached
 * item-id-to-name dictionary. Custom attributes start as a copy of the originals, and
 * GetCustomAttributeChanges compares the edited list with those originals to produce keys to
 * remove and properties to add.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using com.ibm.team.process.common;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common.editors;
using com.ibm.team.scm.ui.itemssources;

namespace com.ibm.team.scm.ui.editors.snapshot {
    public class SnapshotEditorData : INotifyPropertyChanged {
        /// <summary>
        /// Only copies values. CreatedBy, OwnerDetail, OwningContributor and
        /// OriginalCustomAttributes are left unset for later assignment.
        /// </summary>
        public SnapshotEditorData(com.ibm.team.repository.common.ITeamRepository repository, string itemId, string snapshotName, 
                                      string workspaceItemid,
                                      string[] baselineItemIds, 
                                      string creationDate, string modifiedDate, string description,
                                      string creatorItemId, com.ibm.team.scm.common.wrappers.WorkspaceWrapper wsWrapper) {

            Repository = repository;
            ItemId = itemId;
            SnapshotName = snapshotName;
            WsWrapper = wsWrapper;
            OwnerWorkspaceItemId = workspaceItemid;

            BaselineItemIds = baselineItemIds;
            CreatedOn = creationDate;
            ModifiedOn = modifiedDate;
            Description = description;
            CreatorItemId = creatorItemId;

        }

        public com.ibm.team.repository.common.ITeamRepository Repository { get; private set; } 
        public string CreatedBy { get; set; }  
        public string CreatedOn { get; set; }
        public string ModifiedOn { get; set; }
        public string SnapshotName { get; set; }
        public string Description { get; set; }
        public com.ibm.team.scm.common.wrappers.WorkspaceWrapper WsWrapper { get; set; }

        public Uri CreatedByIcon { get; set; }
        public Uri CreatedByOverlay { get; set; }

        private Uri ownerIcon;
        public Uri OwnerIcon { get { return ownerIcon; } set { ownerIcon = value; Notify("OwnerIcon"); } }

        private com.ibm.team.scm.rich.rest.dto.ScmWorkspace ownerDetail;
        /// <summary>
        /// Setting the workspace detail also picks the stream or workspace icon and raises
        /// notifications for both properties; a null value throws when Stream is read.
        /// </summary>
        public com.ibm.team.scm.rich.rest.dto.ScmWorkspace OwnerDetail { get { return ownerDetail; } set { ownerDetail = value;
                OwnerIcon = ownerDetail.Stream ? SCMImageCollection.GetImageUri("stream_obj.gif") : SCMImageCollection.GetImageUri("workspace_obj.gif");
                    Notify("OwnerDetail"); } }
        
        private ContributorWorkingCopy owningContributor;
        public ContributorWorkingCopy OwningContributor { get { return owningContributor; }
                    // Any assignment, including null, sets the presence icon and user overlay; the
                    // icon properties raise no notification.
                    set { owningContributor = value; CreatedByIcon = SCMImageCollection.GetImageUri("presence_offline.gif"); CreatedByOverlay = SCMImageCollection.GetImageUri("user_ovr.gif"); } }

        public string OwnerWorkspaceItemId { get; set; }
        public string ItemId { get; set; }
        public string[] BaselineItemIds { get; set; }

        public string CreatorItemId { get; set; }
        
        /// <summary>
        /// The reference is fixed; its contents are cleared and refilled.
        /// </summary>
        public readonly WorkerThreadObservableCollection<ListBox_ComponentDetailItem> ComponentList = new WorkerThreadObservableCollection<ListBox_ComponentDetailItem>();

        /// <summary>
        /// Stored by reference in cacheCompList. updateCompList throws if it runs before the cache
        /// is set.
        /// </summary>
        private Dictionary<string, string> complistCache;

        /* 
         * UI event notification.
         * */
        public event PropertyChangedEventHandler PropertyChanged;

        /* 
         * UI event notification.
         * */
        protected void Notify(string propName) {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        public void ClearComponentList() {
            this.ComponentList.Clear();
        }

        public void AddComponent(string displayName, string itemId) {
            ListBox_ComponentDetailItem item = new ListBox_ComponentDetailItem(displayName, itemId);
            this.ComponentList.Add(item);
        }

        public void updateCompList() {
            this.ComponentList.Clear();
            // Keys are item ids and values are display names, in the same order that AddComponent
            // receives them as name, then id.
            foreach (var compEntry in complistCache) {
                ListBox_ComponentDetailItem item = new ListBox_ComponentDetailItem(compEntry.Value, compEntry.Key);
                this.ComponentList.Add(item);
            }
        }

        public void cacheCompList(Dictionary<string, string> complist) {
            this.complistCache = complist;
        }

        private com.ibm.team.scm.Property[] originalCustomAttributes;
        /// <summary>
        /// A null value is replaced by an empty array so that GetCustomAttributeChanges can iterate
        /// it. The editable list is then refilled with one entry per original.
        /// </summary>
        public com.ibm.team.scm.Property[] OriginalCustomAttributes { get { return originalCustomAttributes; }
            set { originalCustomAttributes = value;
                if (originalCustomAttributes == null) {
                    originalCustomAttributes = new Property[] {};
                }
                this.CustomAttributesListSource.Clear();
                if (originalCustomAttributes != null) {
                    foreach (var orig in originalCustomAttributes) {
                        var data = new CustomAttributeData(orig.Key, orig.Value);
                        this.CustomAttributesListSource.Add(data);
                    }
                }
            } }
        public WorkerThreadObservableCollection<CustomAttributeData> CustomAttributesListSource = new WorkerThreadObservableCollection<CustomAttributeData>();
        /// <summary>
        /// Works in two passes. Originals missing from the edited list are removed, and edited
        /// entries that are new or have a changed value are added. For example, originals a=1 and
        /// b=2 with an edited list of a=1, b=3 and c=4 give no removals and additions b=3 and c=4.
        /// </summary>
        public CustomAttributeChanges GetCustomAttributeChanges() {
            CustomAttributeChanges result = new CustomAttributeChanges();
            // OriginalCustomAttributes must have been set first; otherwise this field is null.
            foreach (var orig in originalCustomAttributes) {
                if (!HasCustomAttribute(orig.Key)) {
                    result.CustomAttributedToRemove.Add(orig.Key);
                }
            }
            foreach (CustomAttributeData ca in this.CustomAttributesListSource) {
                if (IsCustomAttributeChanged(ca)) {
                    var property = new Property();
                    property.Key = ca.Name;
                    property.Value = ca.Value;
                    result.CustomAttributedToAdd.Add(property);
                }
            }
            return result;
        }

        /// <summary>
        /// Linear, case-sensitive search of the edited list by name.
        /// </summary>
        private bool HasCustomAttribute(string key) {
            foreach (CustomAttributeData ca in this.CustomAttributesListSource) {
                if (ca.Name.Equals(key)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The first original with the same key decides the result by comparing values; a name with
        /// no matching original counts as changed.
        /// </summary>
        private bool IsCustomAttributeChanged(CustomAttributeData data) {
            foreach (var orig in originalCustomAttributes) {
                if (orig.Key.Equals(data.Name)) {
                    return !orig.Value.Equals(data.Value);
                }
            }
            return true;
        }

    }
}
