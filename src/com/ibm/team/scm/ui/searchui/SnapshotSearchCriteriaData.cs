/*
 * Keeps the owner (location) list and current owner behind the snapshot search page, and turns the
 * page's fields into a SnapshotSearchCriteria. AddLocationSelections builds the list from the two
 * special nodes plus the loaded workspaces of the selected, logged-in repository and their sync
 * targets, inserting each workspace at the front. AddAndSelect, InsertAndSelectLocationData and
 * SelectOtherOwner then place a chosen location at index 0 and select it. SelectedOwner raises a
 * change notification only when the location really changes. GetSearchCriteria reads it back as an
 * owner filter, alongside the trimmed name pattern and the custom attribute filters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;

using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.searchdata;
using OwnerType = com.ibm.team.scm.ui.searchdata.OwnerType;
using com.ibm.team.scm.ui.searchui;

namespace com.ibm.team.scm.ui.searchui {
   /// <summary>
   /// Serach criteria data for the Source Repository search.  This data maps back and
   /// forth with the UI elements on the search page.
   /// </summary>
   public class SnapshotSearchCriteriaData : AbstractSearchCriteriaData {

      /// <summary>
      /// The list the owner selector shows; being readonly, it is cleared and refilled in place, so
      /// anything bound to it keeps the same collection.
      /// </summary>
      readonly ObservableCollection<LocationData> ownedLocationData = new ObservableCollection<LocationData>();

      public LocationData SelectedOwner {
         get {
            return selectedOwner;
         }

         private set {
            // Compared before assigning: an equal location (same IdType and ItemID, even as a
            // different object) is still stored but raises no "SelectedOwner" notification.
            bool isSame = IsSameLocationData(selectedOwner, value);
            selectedOwner = value;
            if (!isSame) {
               Notify("SelectedOwner");
            }
         }
      }

      public ObservableCollection<LocationData> OwnedLocationData {
         get {
            return ownedLocationData;
         }
      }

      private LocationData selectedOwner = null;

      LocationData savedLocation = null;
      /// <summary>
      /// List size right after AddLocationSelections, which SelectOtherOwner uses to tell whether
      /// an extra "other" node sits at the top; it is only updated when the repository is logged
      /// in.
      /// </summary>
      int numDefaultLocations = 0;

      /// <summary>
      /// Two nulls or the same reference match; otherwise both need the same IdType and a non-null,
      /// equal ItemID, so distinct entries with null ItemIDs never match.
      /// </summary>
      bool IsSameLocationData(LocationData data1, LocationData data2) {

         if (data1 == data2) {
            return true;
         }

         if (data1 == null || data2 == null) {
            return false;
         }

         if (data1.IdType != data2.IdType) {
            return false;
         }

         if (data1.ItemID == null || data2.ItemID == null) {
            return false;
         }

         return data1.ItemID.Equals(data2.ItemID);
      }

      int InitializeOwnerData() {
         ownedLocationData.Clear();

         // Add the "special" locations
         AddLocationSelections();
         return 0;
      }

      /// <summary>
      /// Appends to whatever is already listed, so callers clear first. The special nodes go in
      /// first and each workspace is inserted at index 0, pushing them down: two matching
      /// workspaces with no sync DTO give [ws2, ws1, Any, WorkspaceStream] and numDefaultLocations
      /// 4.
      /// </summary>
      private void AddLocationSelections() {
         // Add the "special" locations
         ownedLocationData.Add(LocationData.AnyLocationNode);
         ownedLocationData.Add(LocationData.WorkspaceStreamLocationNode);

         savedLocation = LocationData.AnyLocationNode;

         // Add the loaded workspace "locations"
         List<WorkspaceWrapper> workspaces = WorkspaceRegistry.DefaultInstance.GetLoadedWorkspaces();
         RepositoryInfo repo = SelectedRepository;
         if (repo != null && repo.IsLoggedIn()) {
            string repoURL = repo.GetRepository().ConnectionInfo.RepositoryURI;

            foreach (WorkspaceWrapper workspace in workspaces) {
               if (workspace.RepositoryURL.Equals(repoURL)) {
                  // Add this workspace " "location" to the list
                  this.ownedLocationData.Insert(0, new LocationData(workspace.ItemId, workspace.Name, workspace.IsStream));

                  // For a sync-described workspace, its outgoing and incoming target workspaces
                  // are added too, each only if no entry with that ItemID is listed yet; the type
                  // string "stream" marks a stream.
                  if (workspace.DescribingDTO != null && workspace.DescribingDTO is WorkspaceSyncDTO) {
                     WorkspaceSyncDTO dto = (WorkspaceSyncDTO)workspace.DescribingDTO;

                     if (!ownedLocationData.Any(p => (p != null) && p.ItemID.Equals(dto.TargetOutgoingWorkspaceItemId))) {
                        this.ownedLocationData.Insert(0, new LocationData(dto.TargetOutgoingWorkspaceItemId, dto.TargetOutgoingWorkspaceName, dto.TargetOutgoingWorkspaceType.Equals("stream")));
                     }

                     if (!ownedLocationData.Any(p => (p != null) && p.ItemID.Equals(dto.TargetIncomingWorkspaceItemId))) {
                        this.ownedLocationData.Insert(0, new LocationData(dto.TargetIncomingWorkspaceItemId, dto.TargetIncomingWorkspaceName, dto.TargetIncomingWorkspaceType.Equals("stream")));
                     }
                  }
               }
            }
            numDefaultLocations = this.ownedLocationData.Count;
         }
      }


      public int ResetOwnerData() {
         ownedLocationData.Clear();
         return InitializeOwnerData();
      }

      public void AddAndSelect(LocationData data) {
         this.ownedLocationData.Clear();
         AddLocationSelections();

         // If this is a brand new location, add it.
         // If this location already exists, move it to the top
         if (data != null) {
            // The loop breaks right after Remove, because going on enumerating a collection that
            // was just changed would throw.
            foreach (LocationData location in this.ownedLocationData) {
               /* The IsSpecial check skips the special locations */
               if (!location.IsSpecial && location.ItemID.Equals(data.ItemID)) {
                  // Remove it and break out of the loop immediately 
                  this.ownedLocationData.Remove(location);
                  break;
               }
            }
            // Whether new or moved, the location ends up at index 0 and selected.
            this.InsertAndSelectLocationData(data);
         } else {
            // Set the location to any location
            this.SelectedOwner = LocationData.AnyLocationNode;
         }

      }

      /// <summary>
      /// The result is the number of workspace entries inserted above AnyLocationNode, e.g. 2 for
      /// [ws2, ws1, Any, WorkspaceStream].
      /// </summary>
      public int SelectAnyLocation() {
         this.SelectedOwner = LocationData.AnyLocationNode;
         return GetSelectedOwnerIndex();
      }

      public int InsertAndSelectLocationData(LocationData data) {
         this.OwnedLocationData.Insert(0, data);
         SelectedOwner = data;
         return 0;
      }

      /// <summary>
      /// Only one "other" node is kept on top. With numDefaultLocations 4 and [other1, ws2, ws1,
      /// Any, WorkspaceStream], choosing other2 removes other1 and gives [other2, ws2, ws1, Any,
      /// WorkspaceStream]. If the ItemID is already listed nothing changes and the returned node is
      /// not selected.
      /// </summary>
      public LocationData SelectOtherOwner(BasicWorkspaceDetails selectedWorkspace, RepositoryInfo repo) {

         LocationData newWSNode = new LocationData(selectedWorkspace.ItemId, selectedWorkspace.Name, selectedWorkspace.Stream);

         // Don't add duplicate workspaces.
         if (!ownedLocationData.Any(p => (p != null) && p.ItemID.Equals(newWSNode.ItemID))) {
            /*
             * Clean up the list. We will only ever have 1 "other" node at the top of the list, so before
             * we add the new node, remove whatever is there (only if it is there!)
             */
            if (ownedLocationData.Count > numDefaultLocations &&
               !ownedLocationData[0].Equals(LocationData.AnyLocationNode)) {
               ownedLocationData.RemoveAt(0);
            }

            ownedLocationData.Insert(0,newWSNode);
            SelectedOwner = newWSNode;
         }

         return newWSNode;
      }

      public int GetSelectedOwnerIndex() {
         if (SelectedOwner == null) {
            return -1;
         }

         for (int i = 0; i < ownedLocationData.Count; i++) {
            // Reference comparison, so an owner equal only by IsSameLocationData yields -1.
            if (ownedLocationData[i] == SelectedOwner) {
               return i;
            }
         }

         return -1;
      }

      OwnerFilter GetSelectedOwnerFilter() {
         LocationData selectedOwner = SelectedOwner;
         // Null means no owner restriction, used both when nothing is selected and for the "any
         // location" node.
         if (selectedOwner == null || selectedOwner.IsAnyLocationNode){
            return null;
         }
         return new OwnerFilter(selectedOwner.ItemID, selectedOwner.Name, null, selectedOwner.IsStream ? OwnerType.STREAM : OwnerType.WORKSPACE);
      }

      public SnapshotSearchCriteriaData() {
         // initialize based on current repository connections
         InitializeRepositoryData();
         InitializeOwnerData();
         CustomAttributesListSource.CollectionChanged += CustomAttributesListChanged;
      }

      public override AbstractSearchCriteria GetSearchCriteria() {
         SnapshotSearchCriteria criteria = new SnapshotSearchCriteria();
         // A blank or whitespace-only pattern leaves NamePattern unset; otherwise it is trimmed,
         // e.g. "  snap " becomes "snap".
         if (NamePattern != null && NamePattern.Trim().Length > 0) {
            criteria.NamePattern = this.NamePattern.Trim();
            criteria.NamePatternIgnoreCase = this.NamePatternIgnoreCase;
         }

         criteria.Owner = GetSelectedOwnerFilter();

         // One filter per custom attribute row, in list order; an empty list gives a zero-length
         // array, not null.
         criteria.Filters = new rich.rest.dto.ScmCustomAttributeFilter[CustomAttributesListSource.Count];
         int index = 0;
         foreach (CustomAttributeData cad in CustomAttributesListSource) {
            rich.rest.dto.ScmCustomAttributeFilter customAttributeFilter = new rich.rest.dto.ScmCustomAttributeFilter();
            customAttributeFilter.Name = cad.Name;
            string value = cad.Value;
            if (!string.IsNullOrEmpty(value)) {
               // Windows line breaks become "\n", e.g. "a\r\nb" becomes "a\nb"; null or empty
               // values pass through unchanged.
               value = value.Replace("\r\n", "\n");
            }
            customAttributeFilter.StringValue = value;
            criteria.Filters[index++] = customAttributeFilter;
         }

         return criteria;
      }
   }
}
