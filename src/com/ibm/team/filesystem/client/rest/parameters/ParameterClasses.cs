using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsGetSubComponentInfo")]
    public class ParmsGetSubComponentInfo : IValidatingParameterWrapper{
        
        public string repositoryUrl;
        
        public string itemId;
        
        /// <summary>
        /// Together with finalStateId, bounds the range of states queried for the item.
        /// </summary>
        public string initialStateId;
        
        public string finalStateId;
    }
    
    /// <summary>
    /// Parameter class for removing an OSLCLink from an Artifact
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParamsRemoveOSLCLink")]    
    public class ParamsRemoveOSLCLink : IValidatingParameterWrapper {

        /// <summary>
        /// UUID of the OSLC Link to remove from the ArtifactResource 
        /// </summary>	
        public string oslcRelationshipUri;
     
        /// <summary>
        /// The Artifact URI to remove the OSLC Link from
        /// </summary>	
        public string relatedArtifactUri;
    }

    /// <summary>
    /// Parameter class for adding an OSLCLink to an Artifact
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParamsAddOSLCLink")]
    public class ParamsAddOSLCLink : IValidatingParameterWrapper {

        /// <summary>
        /// LinkType to use on the OSLC
        /// </summary>	
        public string linkTypeID;
     
        /// <summary>
        /// Instance ID to use on the OSLC Link to uniquely identify the Link if there can be more than one of them of the same type for a given Artifact
        /// </summary>	
        public string linkTypeInstanceId;
     
        /// <summary>
        /// Readable name to identify the link type
        /// </summary>	
        public string linkTypeLabel;
     
        /// <summary>
        /// URI for the icon to display for the link
        /// </summary>	
        public string linkTypeIcon;
     
        /// <summary>
        /// URI of the OSLC Artifact to add the OSLC Link to
        /// </summary>	
        public string relatedArtifactUri;
    }

    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsAllGetStructuralChangesCE")]
    public class ParmsGetAllStructuralChangesCE : IValidatingParameterWrapper{
        
        public string inputId;
        
        /// <summary>
        /// Nullable so that "not specified" (null) stays distinct from an explicit false.
        /// </summary>
        public System.Nullable<bool> incoming;
        
        /// <summary>
        /// Reuses the change set resolution parameters as settings for this request.
        /// </summary>
        public ParmsResolveChangeSet settings;
    }
    
    ///<summary>
    /// Use an external tool for merging files
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsExternalTool")]
    public class ParmsExternalTool : IValidatingParameterWrapper {

        /// <summary>
        /// Identifies the external merge tool to run.
        /// </summary>
        public string externalTool;

        public string policy;

        /// <summary>
        /// Patterns selecting which files the external tool handles.
        /// </summary>
        public string filePatterns;
    }

    /// <summary>
    /// Describes a change to an OSLC link
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParamsOSLCLink")]
    public class ParamsOSLCLink : IValidatingParameterWrapper {

	    /// <summary>
	    /// The type the link is to be defined as
	    /// </summary>	
	    public string linkType;
     
	    /// <summary>
	    /// Identifier for the specific link type
	    /// </summary>	
	    public string descLink;
    }


    public class ParmsGetBaselineSetHierarchyResult : IValidatingParameterWrapper{
        
        public string repositoryUrl;
        
        public string baselineSetItemId;
    }
    
    /// <summary>
    /// Gets the Link Types for all OSLC providers applicable for the given context.  Should be the full package name.Classname of the DTO whose getFunction was used to get the resource specified in the resource path.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsGetLinkTypes")]    
    public class ParmsGetLinkTypes : IValidatingParameterWrapper {
        
        /// <summary>
        /// Full package name.Classname of the DTO whose getFunction was used to get the resource specified in the resource path
        /// </summary>
        public string fullResourcePath;
    }

    /// <summary>
    /// Gets the OSLC Related Artifacts from the given project url
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsGetRelatedArtifacts")]    
    public class ParmsGetRelatedArtifacts : IValidatingParameterWrapper {
        
        /// <summary>
        /// Optional field that defines what the calling resource is. It must be a complete address for the resource. For instance, 'com.ibm.team.filesystem.service.rest.model.VersionableDTO' etc. It should only be null for calls that might not have a versionable associated with it. For example ACCEPT. That call isn't limited to just one operation.
        /// </summary>	
        public string gcContext;

        /// <summary>
        /// List of fullResourcePaths
        /// </summary>	
        public string[] fullResourcePaths;
     
        /// <summary>
        /// The OSLC GC at this point only works with a versionable to find related Resources. Each versionable is represented by an ParmsVersionableWithState.
        /// </summary>	
        public ParmsVersionableWithState[] versionables;
     
        /// <summary>
        /// URI Of the Repository
        /// </summary>	
        public string repositoryURI;
     
        /// <summary>
        /// Optional Parameter for passing specific values if needed
        /// </summary>	
        public string[] options;
    }
    
    /// <summary>
    /// Opens the repositories global configuration dialog
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsGlobalConfigurationDialog")]
    public class ParmsGlobalConfigurationDialog : IValidatingParameterWrapper {
        
        /// <summary>
        /// The repository Uris to display configurations in.
        /// </summary>	
        public string[] repositoryUris;
    }

    /// <summary>
    /// Parameter class for history reference - enough information to identify a state in the repository's history
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsHistoryReference")]
    public class ParmsHistoryReference : IValidatingParameterWrapper{

        // if state is -1, then it is considered unknown
        public string repositoryUrl;

        public string workspaceId;

        public string componentId;

        public string snapshotId;

        /// <summary>
        /// Starts at -1 so that a reference built without setting a state reads as "unknown" rather
        /// than as state 0; assign an explicit state whenever a specific point in history is meant.
        /// </summary>
        public long state= -1L;
    }

    /// <summary>
    /// Dilemma handler for invalid OSLC links
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsInvalidOslcLinksDilemmaHandler")]
    public class ParmsInvalidOslcLinksDilemmaHandler : IValidatingParameterWrapper {
        
        public string generalInstruction;
    }

    
    /// <summary>
    /// Parameter class for posting a workspace from history
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsPostWorkspaceFromHistoryReference")]
    public class ParmsPostWorkspaceFromHistoryReference : IValidatingParameterWrapper{

        // repositoryUrl is the repository for creating the new workspace, null if the same as the seed, workspaceId ignored
        public string repositoryUrl;

        public string name;

        public string description;

        /// <summary>
        /// The history point to copy from; its repositoryUrl is used when the repositoryUrl above
        /// is null.
        /// </summary>
        public ParmsHistoryReference seed;
    }
        
    /// <summary>
    /// Parameter class for requesting project picker information within an OSLC context
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsProjectPickerInfo")]
    public class ParmsProjectPickerInfo : IValidatingParameterWrapper {

        public string repositoryUrl;
        /// <summary>
        /// Project area whose picker information is requested.
        /// </summary>
        public string projectAreaItemId;

        public string linkTypeID;
     
        /// <summary>
        /// Distinguishes links of the same type on one artifact.
        /// </summary>
        public string linkTypeInstance;
     
        public string linkTypeLabel;
     
        public string linkTypeIcon;
    }
    
    //============================================================
    // transferLockResources
    //============================================================
    
    /// <summary>
    /// Transfers one component resource of one lock to another non-locked component resource.  Both source
    /// and target components must be in the same target stream (active component).  Optionally a source workspace may
    /// be used for additional information.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsTransferLock")]
    public class ParmsTransferLock : IValidatingParameterWrapper { 
        
        /// <summary>
        /// Optional workspace to indicate source workspace contributor.  If not present it will use lock contributor.
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// The component holding the lock resource being transferred.
        /// </summary>
        public string componentItemId;
        
        public ParmsVersionable versionable;
        
        /// <summary>
        /// Current holder of the lock.
        /// </summary>
        public string contributorItemId;
        
        /// <summary>
        /// Contributor who receives the lock.
        /// </summary>
        public string targetContributorItemId;
        
        /// <summary>
        /// Optional workspace to indicate source configuration if that is different from the lock configuration
        /// </summary>
        public ParmsWorkspace sourceWorkspace;
    }

    /// <summary>
    /// Transfers many component resource of one or more locks to many other non-lock component resource.  Both source
    /// and target components must be in the same target stream (active component).  Optionally a source workspace may
    /// be used for additional information.  If multiple items are to be transfered between two contributors, only a single
    /// ParmsTransferLock is required
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsTransferLockResources")]
    public class ParmsTransferLockResources : IValidatingParameterWrapper { 
        
        /// <summary>
        /// Each entry carries one source and one target contributor; several items moved between
        /// the same two contributors go in a single entry.
        /// </summary>
        public ParmsTransferLock[] locks;

        /// <summary>
        /// Holds the choices applied when the transfer runs into a lock dilemma.
        /// </summary>
        public ParmsLockDilemmaHandler lockDilemmaHandler;
    }

    /// <summary>
    /// Parameter class for undoing previously completed merges
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsUndoMerges")]
    public class ParmsUndoMerges : IValidatingParameterWrapper{

            /// <summary>
            /// Workspace in which the merges are undone.
            /// </summary>
            public ParmsWorkspace workspace;

            /// <summary>
            /// Changes to reverse, one entry per undo request.
            /// </summary>
            public ParmsUndoChanges[] changesToUndo;

            public ParmsOutOfSyncInstructions outOfSyncInstructions;

            public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;

            public ParmsUpdateDilemmaHandler updateDilemmaHandler;

    }

    /// <summary>
    /// A simple versionable+state pair.  Since a state is required for this Parms object, it can be used either for versioned or unversioned items
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsVersionableWithState")]
    public class ParmsVersionableWithState : IValidatingParameterWrapper{

        public string itemId;

        public string stateId;

        public string versionableItemType;
    }

     /// <summary>
    /// Parameter class for replacing workspace components with a state from history
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceReplaceWithHistory")]
    public class ParmsWorkspaceReplaceWithHistory : IParameterWrapper{

        public ParmsWorkspace workspace;

        /// <summary>
        /// Identifies the history state the components are replaced with; see the note on
        /// componentItemIds for the null case.
        /// </summary>
        public ParmsHistoryReference seed;
        // identifies the components to update, could be null to indicate all components have a new current baseline

        // in the case of seed.state == xx and componentItemIds == null, implies all components are to have their baseline replaced at the respective step - this can be used to sync an entire component hierarchy
        public string[] componentItemIds;
    }

    /// <summary>
    /// Parameter class for making a sandbox path a workspace sandbox subfolder
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceSandboxSubfolder")]
    public class ParmsWorkspaceSandboxSubfolder : IValidatingParameterWrapper{

        public ParmsWorkspace workspace;

        /// <summary>
        /// Sandbox path made into a workspace sandbox subfolder.
        /// </summary>
        public string subfolder;

    }
    
    /// <summary>
    /// This command is used to cancel a flow change set within a given flow table
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsAbortCurrentPatch")]
    public class ParmsAbortCurrentPatch : IValidatingParameterWrapper{

        public ParmsWorkspace workspace;
            
        // null or empty defaults to all components
        public string[] componentItemIds;

        // revert or merge
        public string action;

        public ParmsOutOfSyncInstructions outOfSyncInstructions;

        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;

        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;

        public ParmsUpdateDilemmaHandler updateDilemmaHandler;

        public ParmsPreOperationRefresh preoperationRefresh;
    }

    /// <summary>
    /// Parameters for accepting change sets into a workspace/stream as patches
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsAcceptAsPatch")]
    public class ParmsAcceptAsPatch : IValidatingParameterWrapper{

        public string repositoryUrl;

        public string[] changeSetItemIds;
     
        // optional, default for stream is false (create Delta stream), optional for workspace (create Patch to apply for each commitedChangeset), null or false to maintain changeset for reconstituting change set(s)
        public System.Nullable< bool> reverse;

        // optional, default is false for Stream target, must be false for other targets, true or only added pair to maintain changeset for reconstituting change set(s).
        public System.Nullable< bool> merge;

        public ParmsContext context;

    }

    /// <summary>
    /// Parameters for operations that accept outgoing change sets into a flow target
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsAcceptChangeSets")]
    public class ParmsAcceptChangeSets : IParameterWrapper{

        /// <summary>
        /// Local workspace to obtain accepted content to
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// Outgoing change sets to accept, by repository and item id
        /// </summary>
        public ParmsChangeSet[] changeSets;
    }

    /// <summary>
    /// Paramter object for activating workspaces to local configurations or persistence as remote resource
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsActivate")]
    public class ParmsActivate : IValidatingParameterWrapper{
        /// <summary>
        /// Each workspace in the array is activated by the same request.
        /// </summary>
        public ParmsWorkspace[] workspaces;
    }

    /// <summary>
    /// Parameters for manually accepting a set of changes into the active component
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsAddToAcceptQueue")]
    public class ParmsAddToAcceptQueue : IValidatingParameterWrapper{

        public ParmsWorkspace workspace;
     
        public string componentItemId;
     
        /// <summary>
        /// Ids queued for acceptance, placed after afterId.
        /// </summary>
        public string[] ids;
     
        /// <summary>
        /// Position in the accept queue after which the ids are inserted.
        /// </summary>
        public string afterId;
    }
    
    /// <summary>
    /// Parameter class for requesting project area information for associating a change request with the change sets
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsAssociateChangeRequestInfo")]
    public class ParmsAssociateChangeRequestInfo : IValidatingParameterWrapper {
        public string repositoryUrl;
        /// <summary>
        /// Project areas consulted for associating the change request.
        /// </summary>
        public string[] projectAreaItemIds;
    }
    
    /// <summary>
    /// Parameter object for automatically merging conflicts in a workspace
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsAutoMerge")]
    public class ParmsAutoMerge : IValidatingParameterWrapper {
        public ParmsWorkspace workspace;
        /// <summary>
        /// Whole conflicts by kind and type; itemsToResolve below picks conflicted items by id
        /// alone.
        /// </summary>
        public ParmsConflictsToResolve[] conflictsToResolve;

        public ParmsConflictedItemToResolve[] itemsToResolve;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
        /// <summary>
        /// A plain string instruction, unlike the typed dilemma handlers beside it.
        /// </summary>
        public string missingRequiredChangesDilemmaHandler;
        public ParmsMissingStorageMergerDilemmaHandler missingStorageMergerDilemmaHandler;
        /// <summary>
        /// Tool settings used when merging through an external tool instead of the built-in merge.
        /// </summary>
        public ParmsExternalTool externalTool;
    }

    //============================================================
    // backupDilemmaHandler
    //============================================================
    
    /// <summary>
    /// Parameter class wth information for a backup we create in a local shelf for workspace operations.
    /// 
    /// preferredShedLifespan: NULL indicates use system default
    /// maxFileSize: NULL indicates use system default
    /// backupEnabled: true indicates to create backup (default true)
    /// 
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsBackupDilemmaHandler")]
    public class ParmsBackupDilemmaHandler : IParameterWrapper {
        /// <summary>
        /// Null keeps the system default; any value, including 0, is sent as given.
        /// </summary>
        public System.Nullable< int> preferredShedLifespan;
        /// <summary>
        /// Null keeps the system default, as with preferredShedLifespan.
        /// </summary>
        public System.Nullable< int> maxFileSize;

        /// <summary>
        /// Defaults to true, so a handler created without setting this field still creates a
        /// backup; set false explicitly to skip it.
        /// </summary>
        public bool backupEnabled= true;
    }
        
    /// <summary>
    /// Parameter class for an entire Baseline.  A Baseline is valid across all components and therefore is only used to uniquely identify
    /// the Baseline within the context of a single component and repository.
    /// 
    /// Parameter object for identifying a baseline
    /// 
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsBaseline")]
    public class ParmsBaseline : IValidatingParameterWrapper { 
        public string repositoryUrl;
        public string baselineItemId;
    }

    /// <summary>
    /// Parameter class for setting values for the Custom Attributes of a given Baseline
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsBaselineCustomAttributes")]
    public class ParmsBaselineCustomAttributes : IValidatingParameterWrapper { 
        public ParmsBaseline baseline;
        /// <summary>
        /// Attributes to set, as property objects.
        /// </summary>
        public ParmsProperty[] setCustomAttrs;
        /// <summary>
        /// Attribute names to clear.
        /// </summary>
        public string[] unsetCustomAttrs;
    }

    /// <summary>
    /// Parameter class for Baseline Set.  A Baseline Set is valid across all components and therefore is only used to uniquely identify
    /// the Baseline Set within the context of a single repository.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsBaselineSet")]
    public class ParmsBaselineSet : IParameterWrapper { 
        public string repositoryUrl;
        public string baselineSetItemId;
    }

    /// <summary>
    /// Parameter class for setting values for the Custom Attributes of a given Baseline Set
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsBaselineSetCustomAttributes")]
    public class ParmsBaselineSetCustomAttributes : IValidatingParameterWrapper { 
        public ParmsBaselineSet baselineSet;
        /// <summary>
        /// Attributes to set on the baseline set, as property objects.
        /// </summary>
        public ParmsProperty[] setCustomAttrs;
        /// <summary>
        /// Attribute names to clear on the baseline set.
        /// </summary>
        public string[] unsetCustomAttrs;
    }

    /// <summary>
    /// Parameter class for retrieving values for the Custom Attributes of a given Baseline Set
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsBaselineSetGetCustomAttributes")]
    public class ParmsBaselineSetGetCustomAttributes : IValidatingParameterWrapper { 
        public ParmsBaselineSet baselineSet;
    }

    /// <summary>
    /// Parameter class for defining the extent and details of the ChangeLog object generation
    /// 
    /// inputID = Reference item self URI
    /// flowDirection = "backward", "bidirectional", or "forward"
    /// showDirectionNodes = show direction nodes always?
    /// includeChangeSets = latest change sets
    /// includeWorkItems = work items associated with change sets
    /// includeOslcLinks = OSLC links associated with change sets
    /// includeBaselines = latest last 3 baselines per component if available
    /// includeContributors = contributors if not current contributor
    /// includeDirection = show direction labels (Incoming, Outgoing)
    /// includeVersionIdentifiers = version identifier on resources
    /// showVersionables = include "/.jazz5/versionables"?
    /// showVersionIDs = include version IDs
    /// showFullVersionIDs = show full VIDs - if true, preempts the showing of version IDs in the paths portion
    /// showItemIDs = show item IDs in json output
    /// outputInCSV = outputs in Comma Seprated Values rather than json
    /// contribFormat = "name", "email", or "default" (hides if only one, shows email if duplicate names)
    /// dateFormat = "relative" or "absolute"
    /// workitemRerootDepth = number > 0 to specify extent of depth to re-root workitems to
    /// pruneUnchangedComponents = if true and there are no changes in the component but other components are being shown, do not show it?
    /// pruneEmptyDirections = if true and direction is specified which has no changes, or no resultent changes due to pruneUnchangedComponents, don't show the branch
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsChangeLogCE")]
    public class ParmsChangeLogCE : IValidatingParameterWrapper {
        public string inputID;
        /// <summary>
        /// Expected to be "backward", "bidirectional" or "forward".
        /// </summary>
        public string flowDirection;
        public bool showDirectionNodes;
        public bool includeComponents;
        public bool includePaths;
        public bool includeChangeSets;
        public bool showChangeSetCreator;
        public bool showChangeSetCreationDate;
        public bool includeWorkItems;
        public bool showChangeSetWorkItems;
        public bool includeOslcLinks;
        public bool showChangeSetOslcLinks;
        public bool includeBaselines;
        public bool showBaselineCreator;
        public bool showBaselineCreationDate;
        public bool includeContributors;
        public bool includeDirection;
        public bool includeVersionIdentifiers;
	    public bool showVersionables;
	    public bool showVersionIDs;
	    public bool showFullVersionIDs;
	    public bool showItemIDs;
        public bool outputInCSV;
        /// <summary>
        /// Expected to be "name", "email" or "default".
        /// </summary>
        public string contribFormat;
        /// <summary>
        /// Expected to be "relative" or "absolute".
        /// </summary>
        public string dateFormat;
        /// <summary>
        /// Carried as a string although it is documented as a number greater than 0.
        /// </summary>
        public string workitemRerootDepth;

	    public bool pruneUnchangedComponents;
	    public bool pruneEmptyDirections;
        /// <summary>
        /// The only flag here with a true default; every other bool starts false unless the caller
        /// sets it.
        /// </summary>
        public bool useRepositoryPathsOnly= true;
    }

    /// <summary>
    /// Parameter class for change set
    /// identifies a given change set that can only be within the context of a given component and therefore only
    /// uniquely identifiable within a repository
    /// 
    /// Parameter object for identifying a change set
    /// 
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsChangeSet")]
    public class ParmsChangeSet : IParameterWrapper { 
        public string repositoryUrl;
        public string changeSetItemId;
    }

    ///<summary>
    /// Parameter class for identifying change sets within a workspace given two workspaces
    /// 
    /// Identifies the baselines to iterate over on each side    
    /// 
    /// 
    /// Assumption: based on a front end assertion that the backing repositories for the both workspaces and baseline are the same repositories
    /// 
    ///             if "targetWorkspace" is null, it is assumed that "baseline" is a baseline of the activeWorkspace
    /// 
    /// Parameter object for identifying a baseline
    /// 
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsChangeSetsBaseline")]
    public class ParmsChangeSetsBaseline : IValidatingParameterWrapper { 
       
        // uses repository url of activeWorkspace
        public ParmsWorkspace activeWorkspace;

        /// targetWorkspace's repository url (if non-null) must match the "activeWorkspace" 
        public ParmsWorkspace targetWorkspace;
        
        // identifies the baseline
        public ParmsBaseline baseline;

        /// <summary>
        /// Names the component whose change sets are gathered.
        /// </summary>
        public string componentItemId;
    }

    /// <summary>
    /// Parameter class that contains the identifiers for a pair of items that should be considered
    /// as a pair for consideration in a rename or move delta operation.
    /// 
    /// If the versionableItemId is null or empty, then the apply shifts the entire changeset so that it is based on the
    /// baseline in the component.  This is useful in reversing operations to ensure that the resulting state of the delete is correctly
    /// associated with the change set without actually having to apply a change.  In this case, the subsequent
    /// apply will not cause an actual change on disk (since the changeset.before = versionable.state)    
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsChangesToRelocate")]
    public class ParmsChangesToRelocate : IParameterWrapper { 

        /// <summary>
        /// Change set whose changes are relocated.
        /// </summary>
        public string changeSetItemId;
        
        /// <summary>
        /// Null or empty shifts the whole change set onto the component baseline, as described
        /// above, with no change on disk.
        /// </summary>
        public string versionableItemId;
    }
     
    /// <summary>
    /// Parameter object for summarizing the changes in a change set or shareable
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsChangeSummary")]
    public class ParmsChangeSummary : IValidatingParameterWrapper {
        public ParmsWorkspace workspace;
        public string changeSetItemId;
        public string versionableItemId;
    }

    //============================================================
    // ParmsCheckInChanges
    //============================================================
    
    /// <summary>
    /// Parameter class used to identify unique content to commit within a unnamed or named change set 
    /// (per request for a given versionable).
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInVersionablesRequest")]
    public class ParmsCheckInVersionablesRequest : IValidatingParameterWrapper { 
        public ParmsWorkspace workspace;
        public string componentItemId;

        /// <summary>
        /// Set this to either workspace.changeSetItemId, or another(existing) outgoing changeset that the new
        /// items should be checked into.  If the new Id is set it is checked into that changeset.  If neither are
        /// set, then check into the outgoing set, else if the changeset is non-null, checkin into that changeset
        /// </summary>
        public string changeSetItemId;
        public string newChangeSetComment;
        
        // the items to checkin as versionables
        public string[] versionablesToCheckIn;
    }

    /// <summary>
    /// Parameter class used to identify unique content to commit within a unnamed or named change set 
    /// (per request for a given shareable).  If a Shareable is specified all shareables within the target component that fall within the sandbox path,
    /// recursively or not.  
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInShareablesRequest")]
    public class ParmsCheckInShareablesRequest : IValidatingParameterWrapper { 
        // determined by sandbox
        public ParmsChangeSet changeSet;
        public string newChangeSetComment;
        
        /// common root that is used to determine the shareables underneath the sandbox of a given component
        public string sandboxPath;

        /// specific paths to check in beneath root sandboxRoot, null defaults to '/'
        public string[] resourcesToCheckIn;
    }

    /// <summary>
    /// Per-component criteria for changes being checked in
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInComponentRequest")]
    public class ParmsCheckInComponentRequest : IValidatingParameterWrapper { 
    
        public ParmsWorkspace workspace;
        public string componentItemId;

        /// <summary>
        /// Set this to either workspace.changeSetItemId, or another(existing) outgoing changeset that the new
        /// items should be checked into.  If the new Id is set it is checked into that changeset.  If neither are
        /// set, then check into the outgoing set, else if the changeset is non-null, checkin into that changeset
        /// </summary>
        public string changeSetItemId;
        public string newChangeSetComment;
    }

    /// <summary>
    /// Options for Check In
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInOptions")]
    public class ParmsCheckInOptions : IValidatingParameterWrapper { 

        /// <summary>
        /// Nullable so that leaving it unset (null) differs from an explicit false.
        /// </summary>
        public System.Nullable<bool> allowNonAtomicCommit;
        // default to 0 if not defined
        public int numberOfUploads;
    }

    /// <summary>
    /// Parameter class for viewing/setting checkin policy
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCheckinPolicy")]
    public class ParmsCheckinPolicy : IValidatingParameterWrapper { 
        public bool autoCheckin;
    }

    // Upper level parameter class
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInChanges")]
    public class ParmsCheckInChanges : IValidatingParameterWrapper { 
    
        /// <summary>
        /// Requests by versionable id; paths and components below select content by sandbox path
        /// and by component.
        /// </summary>
        public ParmsCheckInVersionablesRequest[] versionables;
        public ParmsCheckInShareablesRequest[] paths;
        public ParmsCheckInComponentRequest[] components;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;

        /// <summary>
        /// This dilemma handler is used to control choices users may make with respect to encoding and line
        /// delimiters, both on a local platform and with respect to a physical sharable
        /// </summary>
        public ParmsCommitDilemmaHandler commitDilemmaHandler;

        /// <summary>
        /// Defines how to refresh the model components, if desired
        /// </summary>
        public ParmsPreOperationRefresh preoperationRefresh;

        /// <summary>
        /// Defines checkin options
        /// </summary>
        public ParmsCheckInOptions checkInOptions;
    }

    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCloseChangeSetsDilemmaHandler")]
    public class ParmsCloseChangeSetsDilemmaHandler : IValidatingParameterWrapper { 

        /// <summary>
        /// Instruction applied when ports are in progress while change sets are closed.
        /// </summary>
        public string portsInProgressInstruction;
    }
    
    /// <summary>
    /// Parameter class for combining deleted and added files into a rename/move file change operation
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCombineDeleteAdd")]
    public class ParmsCombineDeleteAdd : IValidatingParameterWrapper { 

        public string sandboxPath;
        /// <summary>
        /// Path of the deleted file to be paired with the addition.
        /// </summary>
        public string deletion;
        /// <summary>
        /// Path of the added file; together with the deletion it becomes one rename or move change.
        /// </summary>
        public string addition;
    }

    /// <summary>
    /// Parameter object containing instructions for Commit
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCommitDilemmaHandler")]
    public class ParmsCommitDilemmaHandler : IValidatingParameterWrapper { 
        public ParmsLineDelimiterDilemmaHandler lineDelimiterDilemmaHandler;
        public ParmsEncodingDilemmaHandler encodingDilemmaHandler;
        public string predecessorContentDeletedInstruction;
        public string nonPatchShareablesInstruction;
        public string localConflictsInstruction;
    }

    /// <summary>
    /// Parameter class for comparing two contexts
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCompareCE")]
    public class ParmsCompareCE : IValidatingParameterWrapper{
        /// <summary>
        /// First side of the comparison.
        /// </summary>
        public ParmsContext context1;
        /// <summary>
        /// Second side of the comparison.
        /// </summary>
        public ParmsContext context2;
        public string component;
        /// <summary>
        /// Restricts the comparison to these components.
        /// </summary>
        public string[] includedComponents;
    }

    /// <summary>
    /// This command is used to complete change sets within a given flow table
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCompleteChangeSets")]
    public class ParmsCompleteChangeSets : IValidatingParameterWrapper{
        public ParmsWorkspace workspace;
            
        /// <summary>
        /// Change sets completed by this request.
        /// </summary>
        public string[] changeSetItemIds;

        /// <summary>
        /// Holds the instruction for ports still in progress.
        /// </summary>
        public ParmsCloseChangeSetsDilemmaHandler closeChangeSetsDilemmaHandler;
    }

    /// <summary>
    /// This command is used to complete a flow change set within a given flow table
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCompleteCurrentPatch")]
    public class ParmsCompleteCurrentPatch : IValidatingParameterWrapper{

        public ParmsWorkspace workspace;

        public string componentItemId;

        /// <summary>
        /// True also creates a link when the patch is completed.
        /// </summary>
        public bool createLink;

        public ParmsOutOfSyncInstructions outOfSyncInstructions;

        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;

        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;

        public ParmsUpdateDilemmaHandler updateDilemmaHandler;

        public ParmsPreOperationRefresh preoperationRefresh;

        public ParmsCompleteCurrentPortDilemmaHandler completeCurrentPortDilemmaHandler;
    }
    
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCompleteCurrentPortDilemmaHandler")]
    public class ParmsCompleteCurrentPortDilemmaHandler : IValidatingParameterWrapper { 

        /// <summary>
        /// Instruction applied when unresolved changes remain as the current port is completed.
        /// </summary>
        public string unresolvedChangesInstruction;
    }

    //============================================================
    // Create Delete Component Changes
    //------------------------------------------------------------
    
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsComponentChange")]
    public class ParmsComponentChange : IParameterWrapper {
        /// <summary>
        /// Selects the component operation to perform; the remaining fields supply its inputs.
        /// </summary>
        public string cmd;
        public string componentItemId;
        public string name;
        /// <summary>
        /// Where the component is seeded from, by repository, item type and item id.
        /// </summary>
        public ParmsComponentSeed seed;
    }

    /// <summary>
    /// Parameter object for updating custom attributes on a component
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsComponentCustomAttributes")]
    public class ParmsComponentCustomAttributes : IValidatingParameterWrapper { 
        public string componentUuid;
        public string repositoryUrl;
        public ParmsProperty[] setCustomAttrs;
        public string[] unsetCustomAttrs;
    }
    
    /// <summary>
    /// Parameter object for updating subcomponents and related resources under a parent component
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsComponentHierarchyChange")]
    public class ParmsComponentHierarchyChange : IValidatingParameterWrapper {
        // identify change set
        public string changeSetUuid;

        // identify parent component
        public string parentComponentUuid;

        // identify the subcomponents to add by id
        public string[] subcomponentsToAddUuids;

        // identify the subcomponents to remove by id
        public string[] subcomponentsToRemoveUuids;
    }

    /// <summary>
    /// Seeding component change by specific component item id (client UUID)
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsComponentSeed")]
    public class ParmsComponentSeed : IParameterWrapper {
        public string repositoryUrl;
        public string itemTypeId;
        public string itemId;
    }

    /// <summary>
    /// Parameter object for determining target of a component change
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsComponentTarget")]
    public class ParmsComponentTarget : IValidatingParameterWrapper {
        public ParmsWorkspace activeWorkspace;
        /// <summary>
        /// Components in the active workspace that the change targets.
        /// </summary>
        public string[] activeComponentItemIds;
        /// <summary>
        /// Workspace receiving the component change.
        /// </summary>
        public ParmsWorkspace targetWorkspace;
    }

    //============================================================
    // Create Delete Component WS Changes
    //------------------------------------------------------------
    
        [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsConfigurationChanges")]
        public class ParmsConfigurationChanges : IParameterWrapper{
            public ParmsWorkspaceUpdateDilemmaHandler workspaceUpdateDilemmaHandler;
            public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
            public ParmsOutOfSyncInstructions outOfSyncInstructions;
            public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
            public ParmsUpdateDilemmaHandler updateDilemmaHandler;
            public ParmsPreOperationRefresh preoperationRefresh;
            public ParmsComponentChange[] components;
            /// <summary>
            /// True applies the component changes across the component hierarchy.
            /// </summary>
            public bool hierarchicalOperation;
        }
    
    /// <summary>
    /// Parameter object containing identifiers for a single conflcited item to resolve
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsConflictedItemToResolve")]
    public class ParmsConflictedItemToResolve : IParameterWrapper{
        public string componentItemId;
        public string versionableItemId;
    }

    /// <summary>
    /// Parameter object containing identifiers and type of conflcit to resolve
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsConflictsToResolve")]
    public class ParmsConflictsToResolve : IParameterWrapper{
        public string componentItemId;
        public string versionableItemId;
        /// <summary>
        /// Together with conflictType, selects which conflict on the item is resolved.
        /// </summary>
        public string kind;
        public string conflictType;
    }

    /// <summary>
    /// Parameter object containing identifiers and type of conflct to resolve, and proposed values for that
    /// conflict to which to rename it
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsConflictsToResolveWithProposed")]
    public class ParmsConflictsToResolveWithProposed : IParameterWrapper{
        public string componentItemId;
        public string versionableItemId;
        public string kind;
        public string conflictType;
        /// <summary>
        /// Proposed parent folder used to resolve the conflict.
        /// </summary>
        public string newParentFolderItemId;
        /// <summary>
        /// Proposed new name used to resolve the conflict.
        /// </summary>
        public string newName;
    }

    /// <summary>
    /// Parameter class for controlling download/upload of content
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsContentTransfer")]
    public class ParmsContentTransfer : IValidatingParameterWrapper{
        /// <summary>
        /// A plain int, so an unset value is 0.
        /// </summary>
        public int maxThreads;
    }

    /// <summary>
    /// Parameter class identifying a context by repository, item, type and state, with an optional sub context
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsContext")]
    public class ParmsContext : IParameterWrapper{
        public string repositoryUrl;
        public string itemId;
        public string type;
        /// <summary>
        /// Unlike ParmsHistoryReference.state, this field has no initializer, so an unset state is
        /// 0, not -1.
        /// </summary>
        public long state;
        /// <summary>
        /// Contexts nest through this field, so a chain can be any depth; null ends the chain.
        /// </summary>
        public ParmsContext subContext;
    }

    /// <summary>
    /// Parameter class for manipulating a contributor's state relative to a repository
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsContributorList")]
    public class ParmsContributorList : IValidatingParameterWrapper { 
        public string repositoryUrl;
        /// <summary>
        /// Contributors whose state is changed in the repository.
        /// </summary>
        public string[] contributorItemIds;
    }
}
