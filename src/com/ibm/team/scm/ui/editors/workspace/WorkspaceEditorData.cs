using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.common.editors;
using com.ibm.team.process.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.editors.workspace
{
  /// <summary>
  /// Editor state for one workspace or stream. Scalar fields raise PropertyChanged for bound views.
  /// The component and flow-target lists are kept in step with the server data, and pending edits
  /// collect in ComponentChanges and FlowTargetChanges until they are sent.
  /// </summary>
  class WorkspaceEditorData : INotifyPropertyChanged
  {
    internal WorkspaceEditorData (ITeamRepository repository, string workspaceId, string workspaceName, bool isStream)
    {
      Repository = repository;
      WorkspaceId = workspaceId;
      IsStream = isStream;
      WorkspaceName = workspaceName;
      Owner = ScmUILibrary_VSResources.OWNER_NONE;
      Initialize();
    }

    internal WorkspaceEditorData (bool isStream)
    {
      IsStream = isStream;
      Owner = ScmUILibrary_VSResources.OWNER_NONE;
      Initialize();
    }

    public ITeamRepository InitialRepositoryForNewStream { get; set; }
    public ITeamRepository Repository { get; set; }
    public Workspace Workspace { get; set; }
    public WorkspaceDetailsDTO WorkspaceDetails
    {
      get
      {
        return workspaceDetails;
      }
      set
      {
        // The field is assigned before the null check, so a null value leaves the field null and
        // throws. None of the derived properties below are touched in that case.
        workspaceDetails = value;
        if (workspaceDetails == null) {
          throw new com.ibm.team.repository.TeamRepositoryException (ScmUILibrary_VSResources.NOT_FOUND_STREAM_WORKSPACE);
        }
        IsStream = workspaceDetails.Stream;
        WorkspaceName = workspaceDetails.Name;
        Description = workspaceDetails.Description;
        // This setter also recomputes DisplayWorkspaceVisibility, using whatever
        // VisibilityDefersToName currently holds, because this setter does not update that name.
        Visibility = workspaceDetails.ReadScope.ReadScope;
        VisibilityDefersToItemID = (workspaceDetails.ReadScope.DefersTo == null ? null : workspaceDetails.ReadScope.DefersTo.ItemId);
        WorkspaceId = workspaceDetails.ItemId;
        ExclusiveFileLockPatterns = workspaceDetails.ExclusiveFileLockPatterns;
      }
    }

    public bool IsStream { get; set; }
    public string WorkspaceId { get; set; }
    public string WorkspaceName
    {
      get
      {
        return workspaceName;
      }
      set
      {
        workspaceName = value;
        Notify ("WorkspaceName");
      }
    }
    public string Description
    {
      get
      {
        return description;
      }
      set
      {
        description = value;
        Notify ("Description");
      }
    }
    public Uri OwnerIcon
    {
      get
      {
        return ownerIcon;
      }
      set
      {
        ownerIcon = value;
        Notify ("OwnerIcon");
      }
    }
    public Uri OwnerOverlay  {
      get
      {
        return ownerOverlay;
      }
      set
      {
        ownerOverlay = value;
        Notify ("OwnerOverlay");
      }
    }
    public string Owner
    {
      get
      {
        return owner;
      }
      // Every assignment sets OwnerChanged to true. That includes the OWNER_NONE default set by
      // both constructors and the Owning* setters, so OwnerChanged is already true once
      // construction finishes.
      set
      {
        owner = value;
        Notify ("Owner");
        OwnerChanged = true;
      }
    }
    public bool OwnerChanged { get; set; } 
    public bool VisibilityChanged { get; set; }
    public string Visibility
    {
      get
      {
        return visibility;
      }
      set
      {
        visibility = value;
        Notify ("Visibility");
        // Visibility and VisibilityDefersToName both rebuild the display string, so the result is
        // the same whichever of them is set last.
        DisplayWorkspaceVisibility = VisibilityUtils.GetDisplayStringForVisibility (Visibility, VisibilityDefersToName);
      }
    }
    public string DisplayWorkspaceVisibility
    {
      get
      {
        return displayWorkspaceVisibility;
      }
      set
      {
        displayWorkspaceVisibility = value;
        Notify ("DisplayWorkspaceVisibility");
      }
    }
    public string VisibilityDefersToItemID 
    { 
      get
      {
        return visibilityDefersToItemID;
      }
      set
      {
        visibilityDefersToItemID = value;
        Notify ("VisibilityDefersToItemID");
      }
    }
    public string VisibilityDefersToName
    {
      get
      {
        return visibilityDefersToName;
      }
      set
      {
        visibilityDefersToName = value;
        Notify ("VisibilityDefersToName");
        DisplayWorkspaceVisibility = VisibilityUtils.GetDisplayStringForVisibility (Visibility, VisibilityDefersToName);
      }
    }
    public bool LoadCheckBoxEnabled
    {
      get
      {
        return loadCheckBoxEnabled;
      }
      set
      {
        loadCheckBoxEnabled = value;
        Notify ("LoadCheckBoxEnabled");
      }
    }

    public ProjectAreaWorkingCopy OwningProjectArea 
    {
      get
      {
        return owningProjectArea;
      }
      set
      {
        owningProjectArea = value;
        // A null area leaves Owner and OwnerIcon as they were. OwnerOverlay is never cleared here,
        // so an overlay set by OwningContributor stays in place.
        if (owningProjectArea != null) 
        {
          OwnerIcon = SCMImageCollection.GetImageUri ("projectarea_obj.gif");
          Owner = owningProjectArea.DTO.Name;
        }
      }
    }
    public TeamAreaWorkingCopy OwningTeamArea
    {
      get
      {
        return owningTeamArea;
      }
      set
      {
        owningTeamArea = value;
        if (owningTeamArea != null)
        {
          OwnerIcon = SCMImageCollection.GetImageUri ("teamarea_obj.gif");
          Owner = owningTeamArea.Name;
        }
      }
    }
    public ContributorWorkingCopy OwningContributor
    {
      get
      {
        return owningContributor;
      }
      set
      {
        owningContributor = value;
        // This is the only setter that sets OwnerOverlay.
        OwnerIcon = SCMImageCollection.GetImageUri ("presence_offline.gif");
        OwnerOverlay = SCMImageCollection.GetImageUri ("user_ovr.gif");
        Owner = owningContributor.Name;
      }
    }
    public object OldOwner
    {
      get
      {
        return oldOwner;
      }
      set
      {
        oldOwner = value;
      }
    }
    public ComponentEditChanges ComponentChanges
    {
      get
      {
        return componentChanges;
      }
      set
      {
        componentChanges = value;
      }
    }
    public FlowTargetEditChanges FlowTargetChanges
    {
      get
      {
        return flowTargetChanges;
      }
      set
      {
        flowTargetChanges = value;
      }
    }
    public List<ComponentWorkingCopy> ExistingComponents
    {
      get
      {
        return existingComponents;
      }
    }
    public List<FlowTargetWorkingCopy> ExistingFlowTargets
    {
      get
      {
        return existingFlowTargets;
      }
    }
    public Dictionary<string, ComponentOwnerWorkingCopy> ComponentOwners
    {
      get
      {
        return componentOwners;
      }
    }
    public string ExclusiveFileLockPatterns
    {
      get
      {
        return exclusiveFileLockPatterns;
      }
      set
      {
        exclusiveFileLockPatterns = value;
        Notify ("ExclusiveFileLockPatterns");
      }
    }
    public List<IHierarchicalComponentWorkingCopy> HierarchicallyArrangedComponentsForWorkspace
    {
      get
      {
        return hierarcalCompList;
      }
    }
    public Property[] OriginalCustomAttributes
    {
      get
      {
        return originalCustomAttributes;
      }
      set
      {
        originalCustomAttributes = value;
        // A null value is stored as an empty array, so later loops over the originals do not need
        // a null check.
        if (originalCustomAttributes == null)
        {
          originalCustomAttributes = new Property[0];
        }
        // Rebuilding the list source discards any edits the user made to the displayed attributes.
        CustomAttributesListSource.Clear();
        if (originalCustomAttributes != null)
        {
          foreach (Property prop in originalCustomAttributes)
          {
            CustomAttributeData data = new CustomAttributeData(prop.Key, prop.Value);
            CustomAttributesListSource.Add(data);
          }
        }
      }
    }

    /// <summary>
    /// Returns the changes made to the list of custom attributes.  The changed items will be marked for removal from the workspace attributes,
    /// and the original and changed values are marked for adding to the new custom attributes.
    /// </summary>
    public CustomAttributeChanges GetCustomAttributeChanges()
    {
      // Keys that no longer appear in the list are removed. Keys that are new, or whose value
      // differs, are added. Unchanged pairs are left out. Example: original {a=1, b=2}, current
      // {a=1, b=3, c=4} gives remove [] and add [b=3, c=4]. An original {a=1} with an empty list
      // gives remove [a].
      CustomAttributeChanges changes = new CustomAttributeChanges ();
      if(originalCustomAttributes != null)
      {
        foreach (Property prop in originalCustomAttributes)
        {
          if (!HasCustomAttribute(prop.Key))
          {
            changes.CustomAttributedToRemove.Add(prop.Key);
          }
        }
      }
      foreach (CustomAttributeData data in CustomAttributesListSource)
      {
        if (IsCustomAttributeChanged(data))
        {
          Property prop = new Property ();
          prop.Key = data.Name;
          prop.Value = data.Value;
          changes.CustomAttributedToAdd.Add(prop);
        }
      }
      return changes;
    }

    /// <summary>
    /// Finds if the current list of custom attributes contains an attribute with the given key.
    /// </summary>
    /// <param name="key">The Key to search for</param>
    /// <returns>true if the given key is found, false otherwise</returns>
    private bool HasCustomAttribute(string key)
    {
      foreach (CustomAttributeData data in CustomAttributesListSource)
      {
        // Key matching is exact and case-sensitive.
        if (data.Name.Equals(key))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Determines if a custom attribute has been changed from its original value.  This would be the case if the name was different, or the
    /// value for the attribute if different.
    /// </summary>
    /// <param name="data">The custom attribute data to find the original for</param>
    /// <returns>true if the attribute has been changed from the original, false otherwise</returns>
    private bool IsCustomAttributeChanged(CustomAttributeData data)
    {
      // The first original with the same key decides the result. A key with no original counts as
      // changed.
      if (originalCustomAttributes == null)
      {
        return true;
      }
      foreach (Property prop in originalCustomAttributes)
      {
        if (prop.Key.Equals(data.Name))
        {
          return !prop.Value.Equals(data.Value);
        }
      }
      return true;
    }

    List<ComponentWorkingCopy> existingComponents = new List<ComponentWorkingCopy>();
    List<FlowTargetWorkingCopy> existingFlowTargets = new List<FlowTargetWorkingCopy>();
    Dictionary<string, ComponentOwnerWorkingCopy> componentOwners = new Dictionary<string, ComponentOwnerWorkingCopy>();
    
    public WorkerThreadObservableCollection<ListBox_FlowTargetDetailItem> FlowTargetListSource = new WorkerThreadObservableCollection<ListBox_FlowTargetDetailItem>();
    public WorkerThreadObservableCollection<ListBox_ComponentDetailItem> ComponentListSource = new WorkerThreadObservableCollection<ListBox_ComponentDetailItem>();
    public WorkerThreadObservableCollection<ComboBox_RepositorySourceItem> RepositoryListSource = new WorkerThreadObservableCollection<ComboBox_RepositorySourceItem> ();
    public List<VisibilityProcessArea> AvailableProcessAreasForVisibility = new List<VisibilityProcessArea>();
    private readonly List<IHierarchicalComponentWorkingCopy> hierarcalCompList = new List<IHierarchicalComponentWorkingCopy>();
    public WorkerThreadObservableCollection<CustomAttributeData> CustomAttributesListSource = new WorkerThreadObservableCollection<CustomAttributeData>();

    private string workspaceName = null;
    private string description = null;
    private Uri ownerIcon = null;
    private Uri ownerOverlay = null;
    private string owner = null;
    private string visibility = null;
    private string displayWorkspaceVisibility = null;
    private string visibilityDefersToItemID = null;
    private string visibilityDefersToName = null;
    /// <summary>
    /// Indicates if the "Set as default" checkbox should be enabled.
    /// </summary>
    /// <remarks>
    /// This is only applicable for streams.
    /// </remarks>
    private bool loadCheckBoxEnabled = false;

    private ProjectAreaWorkingCopy owningProjectArea = null;
    private TeamAreaWorkingCopy owningTeamArea = null;
    private ContributorWorkingCopy owningContributor = null;
    private object oldOwner = null; // this can be either ProjectArea, TeamArea, or Contributor
    private ComponentEditChanges componentChanges = null;
    private FlowTargetEditChanges flowTargetChanges = null;
    private string exclusiveFileLockPatterns = null;
    private Property[] originalCustomAttributes = null;
    private WorkspaceDetailsDTO workspaceDetails = null;

    /// <summary>
    /// Resets the pending changes and fills the repository list with the currently known repositories.
    /// </summary>
    private void Initialize()
    {
      componentChanges = new ComponentEditChanges();
      flowTargetChanges = new FlowTargetEditChanges();
      LoadCheckBoxEnabled = false;
      ComponentOwners.Clear();
      RepositoryListSource.Clear();
      // Iterates a copy of the repository set rather than the client's own collection.
      foreach (ITeamRepository repo in new List<ITeamRepository>(TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories()))
      {
        ComboBox_RepositorySourceItem repoItem = new ComboBox_RepositorySourceItem(repo.ConnectionInfo.DisplayName, repo);
        RepositoryListSource.Add(repoItem);
      }
      AvailableProcessAreasForVisibility.Clear();
    }

    /// <summary>
    /// Discards the pending component and flow target changes.
    /// </summary>
    internal void ClearChanges()
    {
      // Only the pending change sets are reset. The existing lists, owner, visibility and custom
      // attributes keep their values.
      componentChanges = new ComponentEditChanges();
      flowTargetChanges = new FlowTargetEditChanges();
      LoadCheckBoxEnabled = false;
    }

    /// <summary>
    /// Checks to see if the component passed is already in the repository
    /// </summary>
    /// <remarks>
    /// A newly created component has no component ID and exists only in the ComponentsListSource.  This
    /// method will determine if the component has already been created.
    /// </remarks>
    /// <param name="comp">the component ID to search for</param>
    /// <returns>True if the component exists in the repositoy, false otherwise</returns>
    internal bool IsExistingComponent(ListBox_ComponentDetailItem comp)
    {
      // An item with no component ID has never been saved.
      if(comp.ComponentId == null)
      {
        // newly added components do not exist
        return false;
      }
      foreach (ComponentWorkingCopy item in ExistingComponents)
      {
        if(item.ItemId.Equals(comp.ComponentId))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Checks if the flow target has been created in the repository
    /// </summary>
    /// <remarks>
    /// If the flow object is not null, then it exists in the repository.  The handle DisplayName must match the
    /// flow target ComponentName.  If it is a repository flow, then the flow DisplayName will match.
    /// </remarks>
    /// <param name="flow">The flow to determine if it exist in the repository</param>
    /// <returns>True if the flow exists in the repository, False otherwise</returns>
    internal bool IsExistingFlowTarget(ListBox_FlowTargetDetailItem flow)
    {
      if (flow.Handle == null)
        {
        return false;
      }
      // Matches on ItemId against the server-side flow targets. An item with no handle is treated
      // as not yet created.
      foreach (FlowTargetWorkingCopy item in ExistingFlowTargets)
      {
        if (item.ItemId.Equals (flow.Handle.ItemId))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Adds a component's owner to the list of changes, by first removing the changes and then adding the new changes
    /// </summary>
    /// <param name="changes">List of changes to add the owner to</param>
    /// <param name="compChange">Component change for the owner to add</param>
    internal void AddToChangeOwnerList(List<ComponentOwnerChange> changes, ComponentOwnerChange compChange)
    {
      ComponentOwnerChange changeRemove = null;
      // Keeps at most one pending owner change per component ItemId. The newest change replaces
      // the earlier one and moves to the end of the list.
      foreach (ComponentOwnerChange change in changes)
      {
        if(change.Component.ItemId.Equals(compChange.Component.ItemId))
        {
          changeRemove = change;
          break;
        }
      }
      if (changeRemove != null)
      {
        changes.Remove(changeRemove);
      }
      changes.Add(compChange);
    }

    /// <summary>
    /// Adds a component to the list of changes, by first removing the changes and then adding the new changes
    /// </summary>
    /// <param name="changes">List of changes to add the component changes to</param>
    /// <param name="component">Component change for the component to add</param>
    internal void AddToRenamedList(List<ComponentWorkingCopy> changes, ComponentWorkingCopy component)
    {
      ComponentWorkingCopy changeRemove = null;
      // Keeps at most one renamed entry per component ItemId. The newer working copy replaces the
      // older one and is appended at the end.
      foreach (ComponentWorkingCopy change in changes)
      {
        if (change.ItemId.Equals(component.ItemId))
        {
          changeRemove = change;
          break;
        }
      }
      if (changeRemove != null)
      {
        changes.Remove(changeRemove);
      }
      changes.Add(component);
    }

    public void AddFlowTarget(FlowTargetWorkingCopy change)
    {
      FlowTargetWorkingCopy changeRemove = null;
      // Keeps at most one pending scope change per flow-target ItemId. The newest one replaces the
      // earlier entry.
      foreach (FlowTargetWorkingCopy ftWorkingCopy in FlowTargetChanges.FlowTargetScopeChanges)
      {
        if (change.ItemId.Equals(ftWorkingCopy.ItemId))
        {
          changeRemove = ftWorkingCopy;
          break;
        }
      }
      if (changeRemove != null)
      {
        FlowTargetChanges.FlowTargetScopeChanges.Remove(changeRemove);
      }
      FlowTargetChanges.FlowTargetScopeChanges.Add(change);
    }

    /// <summary>
    /// Updates a flow target in the data context with the new values.  
    /// </summary>
    /// <param name="flowTarget">the flow target to update</param>
    internal void UpdateFlowTargetDetailsForTarget(FlowTargetWorkingCopy flowTarget)
    {
      bool foundFlow = false; // keeps track of whether or not we found the flow target
      List<FlowTargetWorkingCopy> existing = this.ExistingFlowTargets;
      foreach (ListBox_FlowTargetDetailItem item in this.FlowTargetListSource)
      {
        if (this.IsExistingFlowTarget(item)) {
          foreach (FlowTargetWorkingCopy workingCopy in existing)
          {
            if (item.Handle != null && flowTarget.ItemId.Equals(item.Handle.ItemId))  
            {
              foundFlow = true;
              item.Handle = workingCopy;
              item.Name = workingCopy.DisplayName;
              ListBox_FlowTargetDetailItem newItem = new ListBox_FlowTargetDetailItem(flowTarget);
              // The source is modified while it is being enumerated, so both loops must stop
              // straight after this. The breaks below make sure the enumerator is never advanced
              // again.
              this.FlowTargetListSource.Remove(item);
              // The replacement item is appended, so the updated target moves to the end of the
              // displayed list.
              this.FlowTargetListSource.Add(newItem);
              
              break;
            }
          }
          if(foundFlow)
          {
            break;
          }
        }
      }
      if(!foundFlow)
      {
        // Only traced. The list is left unchanged when no matching item is found.
        RTCTrace.Msg (TraceLevel.Error, "We could not find the entry " + flowTarget.DisplayName + "in the ExistingFlowTargets for updation - UpdateFlowTargetDetailsForTarget");
      }
    }


    /// <summary>
    /// Updates the flow targets in the target flow list source from after values
    /// </summary>
    /// <remarks>
    /// After a load, the components exist both in the source list and in the existing components list, but the subcomponent
    /// details may be wrong due to the changes.  This will override all descendants
    /// </remarks>
    internal void UpdateFlowTargetDetails()
    {
      List<FlowTargetWorkingCopy> existing = this.ExistingFlowTargets;
      // Removals are collected first and applied after the loop, because a collection cannot be
      // modified while it is being enumerated.
      List<ListBox_FlowTargetDetailItem> removedItems = new List<ListBox_FlowTargetDetailItem>();
      foreach (ListBox_FlowTargetDetailItem item in this.FlowTargetListSource)
      {
        // With no server-side flow targets, nothing is removed or added and the list is left as it
        // is. Otherwise, any item without a handle or with an unknown ItemId is removed. Example:
        // list {A, B, unsaved}, server {A, C} leaves {A} after this pass and {A, C} after the
        // next.
        if (existing != null && existing.Count != 0)
        {
          bool found = false;
          foreach(FlowTargetWorkingCopy workingCopy in existing)
          {
            if (item.Handle != null && workingCopy.ItemId.Equals(item.Handle.ItemId))
            {
              found = true;
              item.Handle = workingCopy;
              item.Name = workingCopy.DisplayName;
              item.UpdateCurrentFlow(workingCopy.CurrentIncomingFlow, workingCopy.CurrentOutgoingFlow);
              item.UpdateDefaultFlow(workingCopy.DefaultIncomingFlow, workingCopy.DefaultOutgoingFlow);
              item.UpdateFlowDirection(workingCopy.IncomingFlow, workingCopy.OutgoingFlow);
              break;
            }
          }
          if (!found)
          {
            removedItems.Add(item);
          }
        }
      }
      foreach (ListBox_FlowTargetDetailItem removed in removedItems)
      {
        this.FlowTargetListSource.Remove(removed);
      }
      // Second pass: add server flow targets that have no matching item in the list.
      if (existing != null && existing.Count != 0)
      {
        foreach (FlowTargetWorkingCopy workingCopy in existing)
        {
          bool found = false; // true if we found the repository component in the data source
          foreach (ListBox_FlowTargetDetailItem item in this.FlowTargetListSource)
          {
            if (item.Handle != null && workingCopy.ItemId.Equals(item.Handle.ItemId))
            {
              found = true;
              break;
            }
          }
          if (!found)
          {
            // the repository contains components the target flow list source doesn't know about: add to the target flow list source
            ListBox_FlowTargetDetailItem newItem = new ListBox_FlowTargetDetailItem(workingCopy);
            this.FlowTargetListSource.Add(newItem);
          }
        }
      }
    }

    /// <summary>
    /// Updates all of the component descriptions in the source data from the repository.
    /// </summary>
    /// <remarks>
    /// After a load, the components exist both in the source list and in the existing components list, but the subcomponent
    /// details may be wrong due to the changes.  This will override all descendants
    /// </remarks>
    internal void FillInComponentDetails()
    {
      // Requires WorkspaceDetails to be set. The existing list and the hierarchy are rebuilt from
      // scratch on every call.
      ExistingComponents.Clear();
      HierarchicallyArrangedComponentsForWorkspace.Clear();
      WorkspaceComponentDTO[] components = WorkspaceDetails.Components;
      // With no components in the details, ComponentListSource is left untouched, even though
      // ExistingComponents is now empty.
      if (components != null && components.Length > 0)
      {
        HierarchicallyArrangedComponentsForWorkspace.AddRange(SubcomponentsUtil.CreateComponentHierarchy(Repository,
          Workspace, components, workspaceDetails.ComponentHierarchies));

        // To support subcomponents we need to treat the component list for the workspace as a tree and traverse all nodes.
        // That way we can detect new unsaved subcomponents added underneath existing components and add them to the data source.
        List<ComponentWorkingCopy> componentsInWorkspaceAsFlatList = SubcomponentsUtil.ConvertComponentTreeToFlatList(HierarchicallyArrangedComponentsForWorkspace);
        foreach (ComponentWorkingCopy workingCopy in componentsInWorkspaceAsFlatList)
        {
          // The flat list includes subcomponents, so ExistingComponents holds every node of the
          // tree, not just the top-level ones. Each takes the owner resolved for it in ComponentOwners.
          if (ComponentOwners.ContainsKey(workingCopy.OwnerId)) workingCopy.Owner = ComponentOwners[workingCopy.OwnerId];
          ExistingComponents.Add(workingCopy);
          bool found = false; // true if we found the repository component in the data source
          foreach (ListBox_ComponentDetailItem item in this.ComponentListSource)
          {
            if (workingCopy.ItemId.Equals(item.ComponentId))
            {
              found = true;
              item.ComponentWorkingCopy = workingCopy;
              item.SetOwnerOverlays();
              break;
            }
          }
          if (!found)
          {
            // the repository contains components the component list source doesn't know about: add to the component list source
            ListBox_ComponentDetailItem newItem = new ListBox_ComponentDetailItem(workingCopy, workingCopy.LongDisplayName);
            this.ComponentListSource.Add(newItem);
          }
        }
        // Items whose ComponentId matches no repository component are removed. This includes items
        // with no ID at all, because Equals never matches null.
        List<ListBox_ComponentDetailItem> removedItems = new List<ListBox_ComponentDetailItem>();
        foreach (ListBox_ComponentDetailItem item in this.ComponentListSource)
        {
          bool found = false;
          foreach (ComponentWorkingCopy workingCopy in ExistingComponents)
          {
            if (workingCopy.ItemId.Equals(item.ComponentId))
            {
              item.ComponentWorkingCopy = workingCopy;
              // The display name is refreshed only in this pass. The first pass updates only the
              // working copy and the overlays.
              item.Name = workingCopy.LongDisplayName;
              found = true;
              break;
            }
          }
          if (!found)
          {
            removedItems.Add(item);
          }
        }
        foreach (ListBox_ComponentDetailItem removed in removedItems)
        {
          this.ComponentListSource.Remove(removed);
        }
        RTCTrace.Msg (TraceLevel.Verbose, 
                      "Number of components now is " + this.ComponentListSource.Count);
      }
    }
    
    public event PropertyChangedEventHandler PropertyChanged;
    protected void Notify(string propName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propName));
      }
    }

    internal void RemoveFlowTargetsFromEditorDataContext(List<FlowTargetWorkingCopy> flowTargetsToRemove)
    {
      // Any pending scope change for the target is dropped. If the target exists on the server, it
      // is also queued for removal.
      foreach (FlowTargetWorkingCopy flowTarget in flowTargetsToRemove)
      {
        FlowTargetWorkingCopy flowTargetToFind = null;
        foreach (FlowTargetWorkingCopy workingCopy in FlowTargetChanges.FlowTargetScopeChanges)
        {
          if (flowTarget.ItemId.Equals(workingCopy.ItemId))
          {
            flowTargetToFind = workingCopy;
            break;
          }
        }
        if (flowTargetToFind != null)
        {
          FlowTargetChanges.FlowTargetScopeChanges.Remove(flowTargetToFind);
        }

        foreach (FlowTargetWorkingCopy workingCopy in ExistingFlowTargets)
        {
          if (workingCopy.ItemId.Equals(flowTarget.ItemId))
          {
            FlowTargetChanges.FlowTargetsToRemove.Add(workingCopy);
          }
        }
      }
    }

    internal void RemoveComponentsExistingInRepository(List<string> componentIds)
    {
      foreach (string compToRemove in componentIds)
      {
        ComponentWorkingCopy componentToFind = null;
        // A pending add from another workspace is looked up first. The baselined adds are searched
        // only when no such entry is found.
        foreach (ComponentWorkingCopy workingCopy in ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace)
        {
          if (compToRemove.Equals(workingCopy.ItemId))
          {
            componentToFind = workingCopy;
            break;
          }
        }
        if (componentToFind != null)
        {
          ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace.Remove(componentToFind);
        }
        else
        {
          BaselinedComponent baselineToFind = null;
          // There is no break here, so the last matching baselined entry is the one removed.
          foreach (BaselinedComponent baselinedComp in ComponentChanges.BaselinedComponentsToBeAdded)
          {
            if (compToRemove.Equals(baselinedComp.ComponentId))
            {
              baselineToFind = baselinedComp;
            }
          }
          if (baselineToFind != null)
          {
            ComponentChanges.BaselinedComponentsToBeAdded.Remove(baselineToFind);
          }
        }
        foreach (ComponentWorkingCopy workingCopy in ExistingComponents)
        {
          if (workingCopy.ItemId.Equals(compToRemove))
          {
            ComponentChanges.ComponentsToBeDeleted.Add(workingCopy);
            if(ComponentChanges.RenamedComponents.Contains(workingCopy))
            {
              //Need to remove component from rename list, 
              //since remove operation will be successful in updateListBoxesToSetAfterValues
              //else rename operation will also fail, leading to exception in the addChangesToBackend
              ComponentChanges.RenamedComponents.Remove(workingCopy);
            }
          }
        }
      }
    }

    internal void RemoveNewComponents(List<string> newNames)
    {
      // The incoming names are display strings built with COMPONENT_TO_ADD_TAG. Each one is
      // matched back to the raw pending name, and the matches are removed after the loop so that
      // NewComponents is not modified while it is being enumerated.
      List<string> newComponents = new List<string>();
      foreach (string name in newNames)
      {
        foreach (string newComp in ComponentChanges.NewComponents)
        {
          if (name.Equals(string.Format(ScmUILibrary_VSResources.COMPONENT_TO_ADD_TAG, newComp)))
          {
            newComponents.Add(newComp);
            break;
          }
        }
      }
      foreach (string newComp in newComponents)
      {
        ComponentChanges.NewComponents.Remove(newComp);
      }
    }

    internal void AddWorkspaceComponents (List<ComponentWorkingCopy> selectedComponents)
    {
      // A component can be pending from only one source. Any earlier pending add with the same
      // ItemId, whether from another workspace or from a baseline, is dropped before the selection
      // is appended. Duplicates within selectedComponents itself are kept.
      List<ComponentWorkingCopy> removedComponents = new List<ComponentWorkingCopy>();
      foreach (ComponentWorkingCopy comp in selectedComponents)
      {
        foreach (ComponentWorkingCopy compToAdd in ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace)
        {
          if(comp.ItemId.Equals(compToAdd.ItemId))
          {
            removedComponents.Add(compToAdd);
          }
        }
      }
      foreach (ComponentWorkingCopy compToRemove in removedComponents)
      {
        ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace.Remove(compToRemove);
      }
      List<BaselinedComponent> removedBaselinedComponents = new List<BaselinedComponent>();
      foreach (ComponentWorkingCopy comp in selectedComponents)
      {
        foreach (BaselinedComponent compToAdd in ComponentChanges.BaselinedComponentsToBeAdded)
        {
          if(comp.ItemId.Equals(compToAdd.ComponentId))
          {
            removedBaselinedComponents.Add(compToAdd);
          }
        }
      }
      foreach (BaselinedComponent baselinedCompToRemove in removedBaselinedComponents)
      {
        ComponentChanges.BaselinedComponentsToBeAdded.Remove(baselinedCompToRemove);
      }
      ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace.AddRange(selectedComponents);
    }

    internal void AddBaselinedComponents(List<BaselinedComponent> selectedComponents)
    {
      // Mirrors AddWorkspaceComponents. Earlier pending adds with the same component ID are
      // dropped from both lists, and then the baselined selection is appended.
      List<ComponentWorkingCopy> removedComponents = new List<ComponentWorkingCopy>();
      foreach (BaselinedComponent comp in selectedComponents)
      {
        foreach (ComponentWorkingCopy compToAdd in ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace)
        {
          if(comp.ComponentId.Equals(compToAdd.ItemId))
          {
            removedComponents.Add(compToAdd);
          }
        }
      }
      foreach (ComponentWorkingCopy compToRemove in removedComponents)
      {
        ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace.Remove(compToRemove);
      }
      List<BaselinedComponent> removedBaselinedComponents = new List<BaselinedComponent>();
      foreach (BaselinedComponent comp in selectedComponents)
      {
        foreach (BaselinedComponent compToAdd in ComponentChanges.BaselinedComponentsToBeAdded)
        {
          if(comp.ComponentId.Equals(compToAdd.ComponentId))
          {
            removedBaselinedComponents.Add(compToAdd);
          }
        }
      }
      foreach (BaselinedComponent baselinedCompToRemove in removedBaselinedComponents)
      {
        ComponentChanges.BaselinedComponentsToBeAdded.Remove(baselinedCompToRemove);
      }
      ComponentChanges.BaselinedComponentsToBeAdded.AddRange (selectedComponents);
    }
  }
}
