/*
 * Holds the owner model and the bindable editor model for query editors. OwnerEditorInput reduces
 * an owner from any of several sources (contributors, project areas, team areas, workspaces and
 * plain names) to ItemId, Name, UserId and Type. From those fields it builds visibility process
 * areas, save parameters and an owner filter. QueryEditorData wraps a QueryItemWorkingCopy for
 * data binding. It re-raises every change on the working copy and recomputes the visibility label
 * and the owner icon, overlay and text when Visibility or Owner changes. CleanUp detaches it from
 * the working copy.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.scm.ui.resources;
using System.Windows;
using com.ibm.team.scm.common;
using System.ComponentModel;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.repository.common;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.common;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.editors.query {
    public class OwnerEditorInput {
        //This is only needed for new teamarea editor inputs, so we can make the form a UUIP URI
        private com.ibm.team.process.common.ProjectAreaWorkingCopy parentProjectArea;

        /// <summary>
        /// The only constructor that takes the owner type directly from the caller.
        /// </summary>
        public OwnerEditorInput(string itemId, string name, string userId, OwnerType type) {
            ItemId = itemId;
            Name = name;
            UserId = userId;
            Type = type;
        }

        /// <summary>
        /// Only the project area type looks up a name, by scanning the connected project areas for
        /// a matching item id; if none matches, Name stays null. Any other type string gets the
        /// unknown placeholder name and the UNKNOWN type.
        /// </summary>
        public OwnerEditorInput(string projectAreaItemId, ITeamRepository repo, string type) {
            ItemId = projectAreaItemId;
            UserId = null;
            if (type.Equals(FilesystemClient.PROJECT_AREA)) {
                //Get the name of the projAreaWorkingCopy
                foreach (com.ibm.team.process.common.ProjectAreaWorkingCopy proj in com.ibm.team.process.client.internalimpl.ProcessClient.DefaultInstance.GetConnectedProjectAreas()) {
                    // The scan stops at the first matching project area.
                    if (proj.DTO.ItemId.Equals(projectAreaItemId)) {
                        Name = proj.DTO.Name;
                        break;
                    }
                }
                Type = OwnerType.PROJECT_AREA;
            } else {
                Name = ScmUILibrary_VSResources.UNKNOWN_VISIBILITY;
                Type = OwnerType.UNKNOWN;
            }
        }

        /// <summary>
        /// Leaves ItemId null, so UpdateParms makes no change and Equals matches only other inputs
        /// whose ItemId is null.
        /// </summary>
        public OwnerEditorInput(String name) {
            Name = name;
            Type = OwnerType.UNKNOWN;
        }

        public OwnerEditorInput(TeamAreaWrapper teamArea) {
            ItemId = teamArea.ItemId;
            Name = teamArea.Name;
            UserId = null;
            Type = OwnerType.TEAM_AREA;
        }

        public OwnerEditorInput(com.ibm.team.vs.@internal.service.dto.TeamAreaDTO teamArea) {
            ItemId = teamArea.ItemId;
            Name = teamArea.Name;
            UserId = null;
            Type = OwnerType.TEAM_AREA;
        }

        public OwnerEditorInput(com.ibm.team.process.common.TeamAreaWorkingCopy teamArea) {
            ItemId = teamArea.ItemId;
            Name = teamArea.Name;
            UserId = null;
            Type = OwnerType.TEAM_AREA;
            // The only constructor that records a parent project area, which
            // AsVisibilityProcessAreaList adds as a second entry.
            this.parentProjectArea = teamArea.Parent;
        }

        public OwnerEditorInput(ContributorWrapper contributor) {
            ItemId = contributor.ItemId;
            Name = contributor.UserName;
            UserId = contributor.UserId;
            Type = OwnerType.CONTRIBUTOR;
        }

        public OwnerEditorInput(com.ibm.team.repository.Contributor contributor) {
            ItemId = contributor.ItemId;
            Name = contributor.Name;
            UserId = contributor.UserId;
            Type = OwnerType.CONTRIBUTOR;
        }

        public OwnerEditorInput(com.ibm.team.process.common.ContributorWorkingCopy contributor) {
            ItemId = contributor.ItemId;
            Name = contributor.Name;
            UserId = contributor.UserId;
            Type = OwnerType.CONTRIBUTOR;
        }

        public OwnerEditorInput(com.ibm.team.vs.@internal.service.dto.ContributorDTO contributor)
        {
            ItemId = contributor.ItemId;
            Name = contributor.Name;
            UserId = contributor.UserId;
            Type = OwnerType.CONTRIBUTOR;
        }

        public OwnerEditorInput(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea) {
            ItemId = projectArea.DTO.ItemId;
            Name = projectArea.DTO.Name;
            UserId = null;
            Type = OwnerType.PROJECT_AREA;
        }

        public OwnerEditorInput(WorkspaceDTO wsDTO) {
            ItemId = wsDTO.Workspace.ItemId;
            Name = wsDTO.Workspace.Name;
            UserId = null;
            // A stream workspace becomes STREAM, and any other workspace becomes WORKSPACE.
            Type = wsDTO.Workspace.Stream ? OwnerType.STREAM : OwnerType.WORKSPACE;
        }

        public string ItemId { get; set; }

        public string UserId { get; set; }

        public string Name { get; set; }
        public OwnerType Type { get; set; }

        /// <summary>
        /// Only contributor, project area and team area map to FilesystemClient strings; every
        /// other type gives null.
        /// </summary>
        public string getOwnerTypeString() {
            if (this.Type == OwnerType.CONTRIBUTOR) {
                return FilesystemClient.CONTRIBUTOR;
            } else if (this.Type == OwnerType.PROJECT_AREA) {
                return FilesystemClient.PROJECT_AREA;
            } else if (this.Type == OwnerType.TEAM_AREA) {
                return FilesystemClient.TEAM_AREA;
            }
            return null;
        }

        /// <summary>
        /// Equality rests on ItemId alone, so two inputs with the same id but different names are
        /// equal, and two inputs with null ids are equal. The other input must not be null.
        /// </summary>
        public bool Equals(OwnerEditorInput other) {
            if (this.ItemId == null || other.ItemId == null) {
                return (this.ItemId == other.ItemId);
            }
            return this.ItemId.Equals(other.ItemId);
        }

        /// <summary>
        /// Gives an empty list for any type other than project area or team area. A project area
        /// yields one entry flagged true. A team area yields one entry flagged false, plus the
        /// parent project area when it was recorded. For example, an input built from a
        /// TeamAreaWorkingCopy whose Parent is set gives two entries.
        /// </summary>
        public List<VisibilityProcessArea> AsVisibilityProcessAreaList() {
            List<VisibilityProcessArea> result = new List<VisibilityProcessArea>();
            if (Type == OwnerType.PROJECT_AREA || Type == OwnerType.TEAM_AREA) {
                result.Add(new VisibilityProcessArea(ItemId, Name, Type == OwnerType.PROJECT_AREA));

                //If this is a team area create a process area papa for non-public URI so we can hand it off to validation
                if (Type == OwnerType.TEAM_AREA && parentProjectArea != null) {
                    result.Add(new VisibilityProcessArea(parentProjectArea));
                }
            }
            return result;
        }

        public void UpdateParms(com.ibm.team.scm.common.rest.ParmsSaveQuery parms) {
            // Without an item id the parameters are left untouched.
            if (ItemId == null) {
                return;
            }
            // Workspace, stream and unknown owners set only the id; they get no namespace or type.
            parms.ownerItemId = ItemId;
            if (Type == OwnerType.CONTRIBUTOR) {
                parms.ownerItemNamespace = "com.ibm.team.repository";
                parms.ownerItemType = "Contributor";
            } else if (Type == OwnerType.PROJECT_AREA) {
                parms.ownerItemNamespace = "com.ibm.team.process";
                parms.ownerItemType = "ProjectArea";
            } else if (Type == OwnerType.TEAM_AREA) {
                parms.ownerItemNamespace = "com.ibm.team.process";
                parms.ownerItemType = "TeamArea";
            }
        }

        public OwnerFilter asOwnerFilter()
        {
            // Copies the four identifying fields into the filter.
            return new OwnerFilter(ItemId, Name, UserId, Type);
        }
    }

    /// <summary>
    /// Backing fields for the derived display properties; their private setters raise Notify, so
    /// bindings refresh when the owner or visibility changes.
    /// </summary>
    public class QueryEditorData : INotifyPropertyChanged {

        private string visibilityDisplayText;
        private string ownerDisplayText;
        private Uri ownerIcon;
        private Uri ownerOverlay;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propName) {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Read through the working copy, so it always matches the repository currently set there.
        /// </summary>
        public ITeamRepository Repository
        {
            get { return this.WorkingCopy.Repository; }
        }

        /// <summary>
        /// Fixed at construction; CleanUp relies on this to remove the handler from the same
        /// object.
        /// </summary>
        public QueryItemWorkingCopy WorkingCopy { get; private set; } 

        public string VisibilityDisplayText
        {
            get
            {
                return visibilityDisplayText;
            }
            private set
            {
                visibilityDisplayText = value;
                Notify("VisibilityDisplayText");
            }
        }

        public string OwnerDisplayText
        {
            get
            {
                return ownerDisplayText;
            }
            private set
            {
                ownerDisplayText = value;
                Notify("OwnerDisplayText");
            }
        }

        public Uri OwnerIcon
        {
            get
            {
                return ownerIcon;
            }
            private set
            {
                ownerIcon = value;
                Notify("OwnerIcon");
            }
        }

        public Uri OwnerOverlay
        {
            get
            {
                return ownerOverlay;
            }
            private set
            {
                ownerOverlay = value;
                Notify("OwnerOverlay");
            }
        }

        /// <summary>
        /// Reads and writes the working copy directly; the change notification comes from the
        /// working copy and is relayed by HandleWorkingCopyPropertyChange.
        /// </summary>
        public string Description {
            get { return WorkingCopy.Description; }
            set { WorkingCopy.Description = value; }
        }

        public QueryEditorData(QueryItemWorkingCopy workingCopy)
        {
            this.WorkingCopy = workingCopy;
            // The handler is attached before the labels are computed, and the initial computation
            // gives the display properties values before any binding reads them.
            this.WorkingCopy.PropertyChanged += HandleWorkingCopyPropertyChange;
            updateVisibilityLabel();
            updateOwnerDisplayInformation();
        }

        private void HandleWorkingCopyPropertyChange(object sender, PropertyChangedEventArgs args)
        {
            // Every working copy property is re-raised under the same name, and Visibility and
            // Owner additionally refresh their derived properties.
            this.Notify(args.PropertyName);
            // if the property changed was one that affects UI then send an update
            if (args.PropertyName.Equals("Visibility")) {
                updateVisibilityLabel();
            } else if (args.PropertyName.Equals("Owner")) {
                updateOwnerDisplayInformation();
            }
        }

        private void updateVisibilityLabel() {
            // Requires WorkingCopy.Visibility to be non-null.
            String visibility = WorkingCopy.Visibility.Visibility;
            String public_deferrer = WorkingCopy.Visibility.OptionalDeferToName;
            VisibilityDisplayText = VisibilityUtils.GetDisplayStringForVisibility(visibility, public_deferrer);
        }
        private void updateOwnerDisplayInformation() {
            // A contributor shows a presence icon with a user overlay. Team and project areas show
            // their own icon with no overlay. Any other type clears both images and shows the
            // OWNER_NONE text.
            if (WorkingCopy.Owner.Type == OwnerType.CONTRIBUTOR)
            {
                OwnerIcon = SCMImageCollection.GetImageUri("presence_offline.gif");
                OwnerOverlay = SCMImageCollection.GetImageUri("user_ovr.gif");
                OwnerDisplayText = WorkingCopy.Owner.Name;
            }
            else if (WorkingCopy.Owner.Type == OwnerType.TEAM_AREA)
            {
                OwnerIcon = SCMImageCollection.GetImageUri("teamarea_obj.gif");
                OwnerOverlay = null;
                OwnerDisplayText = WorkingCopy.Owner.Name;
            }
            else if (WorkingCopy.Owner.Type == OwnerType.PROJECT_AREA)
            {
                OwnerIcon = SCMImageCollection.GetImageUri("projectarea_obj.gif");
                OwnerOverlay = null;
                OwnerDisplayText = WorkingCopy.Owner.Name;
            }
            else
            {
                //Type is NONE or some other value, use the NONE stuff
                OwnerIcon = null;
                OwnerOverlay = null;
                OwnerDisplayText = ScmUILibrary_VSResources.OWNER_NONE;
            }
        }

        public void UpdateAfterSave(ScmQueryItem queryItem) {
            WorkingCopy.UpdateAfterSave(queryItem);
        }

        /// <summary>
        /// Removes the handler; without this call the working copy keeps notifying, and keeps
        /// alive, this object.
        /// </summary>
        public void CleanUp() {
            WorkingCopy.PropertyChanged -= HandleWorkingCopyPropertyChange;
        }
    }
}
