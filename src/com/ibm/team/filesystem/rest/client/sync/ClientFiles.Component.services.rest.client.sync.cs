/*
 * Declares data-transfer classes with no behaviour of their own. Each is a DataContract in one
 * shared namespace, and every public property is a DataMember with an explicit wire name and
 * Order. The types nest: ComponentSyncDTO holds arrays of ChangeSetSyncDTO, each ChangeSetSyncDTO
 * holds ChangeFolderSyncDTO groups, and those groups hold ChangeSyncDTO entries. The other classes
 * stand alone or wrap arrays of types from the imported namespaces. There is no shared state and
 * no call order; a data-contract serializer fills the properties on read and reads them on write.
 */
namespace com.ibm.team.filesystem.rest.client.sync
{
    using System.Runtime.Serialization;
    using com.ibm.team.filesystem.rest.client.core;
    using com.ibm.team.filesystem.rest.client.locks;
    using com.ibm.team.filesystem.rest.client.patch;
    using com.ibm.team.repository.dtos;

    /// <summary>
    /// No contract Name is given, so the class name is also the contract name; renaming the class
    /// changes the XML element and type name peers see. The same holds for every class here. Both
    /// arrays are plain string arrays and stay null when the member is absent from the input.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class CEComponentSyncDTO : Value
    {
        /// <summary>
        /// Wire names are fixed by Name, so C# property names can change without affecting the
        /// payload, but the Name strings cannot change without breaking peers.
        /// </summary>
        [DataMember(Name = "changeSets", Order = 1)]
        public string[] ChangeSets { get; set; }
        [DataMember(Name = "baselines", Order = 2)]
        public string[] Baselines { get; set; }
    }
    /// <summary>
    /// The three arrays are independent members; nothing here stops one id from appearing in more
    /// than one list, so consumers that need disjoint sets must check for it.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class CESyncDTO : Value
    {
        /// <summary>
        /// IsRequired is left at its default of false on every member, so a payload lacking this
        /// key deserializes without error and the property is left null.
        /// </summary>
        [DataMember(Name = "addedComponents", Order = 1)]
        public string[] AddedComponents { get; set; }
        [DataMember(Name = "changedComponents", Order = 2)]
        public string[] ChangedComponents { get; set; }
        [DataMember(Name = "removedComponents", Order = 3)]
        public string[] RemovedComponents { get; set; }
    }
    /// <summary>
    /// Groups ChangeSyncDTO entries under a single path, with the folder's own change kept in
    /// FolderChange, separate from the Changes array.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class ChangeFolderSyncDTO : Value
    {
        [DataMember(Name = "id", Order = 1)]
        public int Id { get; set; }
        /// <summary>
        /// The folder's own entry is a separate member, so code that walks every change in a group
        /// must read both Changes and FolderChange, and must allow for either being null.
        /// </summary>
        [DataMember(Name = "changes", Order = 2)]
        public ChangeSyncDTO[] Changes { get; set; }
        [DataMember(Name = "folderChange", Order = 3)]
        public ChangeSyncDTO FolderChange { get; set; }
        [DataMember(Name = "path", Order = 4)]
        public string Path { get; set; }
    }
    /// <summary>
    /// Sits between ComponentSyncDTO and ChangeFolderSyncDTO in the nesting. Author, component and
    /// repository are each carried as an item id plus a separate display string, and neither is
    /// derived from the other here.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class ChangeSetSyncDTO : Value
    {
        [DataMember(Name = "authorContributorItemId", Order = 1)]
        public string AuthorContributorItemId { get; set; }
        [DataMember(Name = "subComponentsAdded", Order = 2)]
        public string[] SubComponentsAdded { get; set; }
        [DataMember(Name = "subComponentsRemoved", Order = 3)]
        public string[] SubComponentsRemoved { get; set; }
        [DataMember(Name = "authorContributorName", Order = 4)]
        public string AuthorContributorName { get; set; }
        [DataMember(Name = "changeSetComment", Order = 5)]
        public string ChangeSetComment { get; set; }
        [DataMember(Name = "plannedFor", Order = 6)]
        public string[] PlannedFor { get; set; }
        [DataMember(Name = "changeSetItemId", Order = 7)]
        public string ChangeSetItemId { get; set; }
        /// <summary>
        /// Changes are grouped by folder rather than held as a flat list; reaching an individual
        /// ChangeSyncDTO takes two levels of iteration.
        /// </summary>
        [DataMember(Name = "changes", Order = 8)]
        public ChangeFolderSyncDTO[] Changes { get; set; }
        [DataMember(Name = "componentItemId", Order = 9)]
        public string ComponentItemId { get; set; }
        [DataMember(Name = "componentName", Order = 10)]
        public string ComponentName { get; set; }
        /// <summary>
        /// Plain ints that default to 0 when absent. Nothing in this class ties them to the length
        /// of Changes.
        /// </summary>
        [DataMember(Name = "hiddenChanges", Order = 11)]
        public int HiddenChanges { get; set; }
        [DataMember(Name = "id", Order = 12)]
        public int Id { get; set; }
        [DataMember(Name = "inaccessibleChanges", Order = 13)]
        public int InaccessibleChanges { get; set; }
        [DataMember(Name = "isActive", Order = 14)]
        public bool IsActive { get; set; }
        /// <summary>
        /// Carried as a long alongside a preformatted string; the class keeps no link between the
        /// two, so updating one does not update the other.
        /// </summary>
        [DataMember(Name = "lastChangeDate", Order = 15)]
        public long LastChangeDate { get; set; }
        [DataMember(Name = "lastChangeFormattedDate", Order = 16)]
        public string LastChangeFormattedDate { get; set; }
        [DataMember(Name = "oslcLinks", Order = 17)]
        public OslcLinkDTO[] OslcLinks { get; set; }
        [DataMember(Name = "repositoryId", Order = 18)]
        public string RepositoryId { get; set; }
        [DataMember(Name = "repositoryUrl", Order = 19)]
        public string RepositoryUrl { get; set; }
        [DataMember(Name = "workItems", Order = 20)]
        public WorkItemSyncDTO[] WorkItems { get; set; }
        /// <summary>
        /// Source and OriginalSource share one type and are serialized independently; either may be
        /// null when the key is missing.
        /// </summary>
        [DataMember(Name = "source", Order = 21)]
        public ChangeSetSourceDTO Source { get; set; }
        [DataMember(Name = "originalSource", Order = 22)]
        public ChangeSetSourceDTO OriginalSource { get; set; }
        [DataMember(Name = "linkedToChangeSetInOtherDirection", Order = 23)]
        public bool LinkedToChangeSetInOtherDirection { get; set; }
        /// <summary>
        /// An array of objects that sits alongside the string arrays SubComponentsAdded and
        /// SubComponentsRemoved; the class does not keep them in step.
        /// </summary>
        [DataMember(Name = "subComponentInfo", Order = 24)]
        public SubComponentSyncDTO[] SubComponentInfo { get; set; }
    }
    /// <summary>
    /// Describes one change to one item. The boolean kind flags are separate members, so the type
    /// itself does not enforce that only one is true.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class ChangeSyncDTO : Value
    {
        [DataMember(Name = "addType", Order = 1)]
        public bool AddType { get; set; }
        [DataMember(Name = "afterStateId", Order = 2)]
        public string AfterStateId { get; set; }
        [DataMember(Name = "beforeStateId", Order = 3)]
        public string BeforeStateId { get; set; }
        [DataMember(Name = "contentChange", Order = 4)]
        public bool ContentChange { get; set; }
        [DataMember(Name = "deleteType", Order = 5)]
        public bool DeleteType { get; set; }
        [DataMember(Name = "id", Order = 6)]
        public int Id { get; set; }
        /// <summary>
        /// Both a single string and a string array are carried for merge state; the serializer
        /// treats them as unrelated members.
        /// </summary>
        [DataMember(Name = "lastMergeState", Order = 7)]
        public string LastMergeState { get; set; }
        [DataMember(Name = "missingDetails", Order = 8)]
        public bool MissingDetails { get; set; }
        [DataMember(Name = "modifyType", Order = 9)]
        public bool ModifyType { get; set; }
        [DataMember(Name = "moveType", Order = 10)]
        public bool MoveType { get; set; }
        [DataMember(Name = "newPathHint", Order = 11)]
        public string NewPathHint { get; set; }
        [DataMember(Name = "noopType", Order = 12)]
        public bool NoopType { get; set; }
        [DataMember(Name = "pathHint", Order = 13)]
        public string PathHint { get; set; }
        [DataMember(Name = "potentialConflict", Order = 14)]
        public bool PotentialConflict { get; set; }
        [DataMember(Name = "propertyChange", Order = 15)]
        public bool PropertyChange { get; set; }
        /// <summary>
        /// An int that is 0 both when the payload sends zero and when the key is missing, so the
        /// two cases cannot be told apart after reading.
        /// </summary>
        [DataMember(Name = "startLine", Order = 16)]
        public int StartLine { get; set; }
        [DataMember(Name = "versionableItemId", Order = 17)]
        public string VersionableItemId { get; set; }
        [DataMember(Name = "versionableItemType", Order = 18)]
        public string VersionableItemType { get; set; }
        [DataMember(Name = "versionableName", Order = 19)]
        public string VersionableName { get; set; }
        [DataMember(Name = "beforeParentItemId", Order = 20)]
        public string BeforeParentItemId { get; set; }
        [DataMember(Name = "afterParentItemId", Order = 21)]
        public string AfterParentItemId { get; set; }
        [DataMember(Name = "mergeStates", Order = 22)]
        public string[] MergeStates { get; set; }
    }
    /// <summary>
    /// The widest contract in the file, at 50 members. It pairs incoming and outgoing sides, each
    /// with repository id, URL, login flag, workspace id, workspace name and stream flag, and holds
    /// nested change-set and baseline arrays. Adding a member needs a new Name and an Order value
    /// above 50 to keep the existing sequence.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class ComponentSyncDTO : Value
    {
        [DataMember(Name = "local", Order = 1)]
        public bool Local { get; set; }
        [DataMember(Name = "componentName", Order = 2)]
        public string ComponentName { get; set; }
        [DataMember(Name = "componentItemId", Order = 3)]
        public string ComponentItemId { get; set; }
        [DataMember(Name = "currentOutgoingChangeSetItemId", Order = 4)]
        public string CurrentOutgoingChangeSetItemId { get; set; }
        [DataMember(Name = "id", Order = 5)]
        public int Id { get; set; }
        /// <summary>
        /// Incoming and outgoing baselines and change sets are four independent arrays, and any of
        /// them may be null rather than empty when the key is absent.
        /// </summary>
        [DataMember(Name = "incomingBaselines", Order = 6)]
        public BaselineSyncDTO[] IncomingBaselines { get; set; }
        [DataMember(Name = "incomingChangeSetsAfterBasis", Order = 7)]
        public ChangeSetSyncDTO[] IncomingChangeSetsAfterBasis { get; set; }
        [DataMember(Name = "outgoingBaselines", Order = 8)]
        public BaselineSyncDTO[] OutgoingBaselines { get; set; }
        [DataMember(Name = "outgoingChangeSetsAfterBasis", Order = 9)]
        public ChangeSetSyncDTO[] OutgoingChangeSetsAfterBasis { get; set; }
        [DataMember(Name = "loaded", Order = 10)]
        public bool Loaded { get; set; }
        [DataMember(Name = "privateType", Order = 11)]
        public bool PrivateType { get; set; }
        [DataMember(Name = "replaced", Order = 12)]
        public bool Replaced { get; set; }
        [DataMember(Name = "replacedLocal", Order = 13)]
        public bool ReplacedLocal { get; set; }
        /// <summary>
        /// Uses the same ChangeSetSyncDTO type as the incoming and outgoing arrays, so one consumer
        /// routine can render all three.
        /// </summary>
        [DataMember(Name = "suspended", Order = 14)]
        public ChangeSetSyncDTO[] Suspended { get; set; }
        [DataMember(Name = "localRepositoryId", Order = 15)]
        public string LocalRepositoryId { get; set; }
        [DataMember(Name = "localRepositoryUrl", Order = 16)]
        public string LocalRepositoryUrl { get; set; }
        [DataMember(Name = "localRepositoryLoggedIn", Order = 17)]
        public bool LocalRepositoryLoggedIn { get; set; }
        [DataMember(Name = "localWorkspaceItemId", Order = 18)]
        public string LocalWorkspaceItemId { get; set; }
        [DataMember(Name = "localWorkspaceName", Order = 19)]
        public string LocalWorkspaceName { get; set; }
        [DataMember(Name = "localAddedType", Order = 20)]
        public bool LocalAddedType { get; set; }
        [DataMember(Name = "localRemovedType", Order = 21)]
        public bool LocalRemovedType { get; set; }
        /// <summary>
        /// The wire name has a lowercase l, and the property copies it. Correcting the spelling in
        /// Name would stop matching existing payloads.
        /// </summary>
        [DataMember(Name = "islocalStream", Order = 22)]
        public bool IslocalStream { get; set; }
        [DataMember(Name = "targetIncomingRepositoryId", Order = 23)]
        public string TargetIncomingRepositoryId { get; set; }
        [DataMember(Name = "targetIncomingRepositoryUrl", Order = 24)]
        public string TargetIncomingRepositoryUrl { get; set; }
        [DataMember(Name = "targetIncomingRepositoryLoggedIn", Order = 25)]
        public bool TargetIncomingRepositoryLoggedIn { get; set; }
        [DataMember(Name = "targetIncomingWorkspaceItemId", Order = 26)]
        public string TargetIncomingWorkspaceItemId { get; set; }
        [DataMember(Name = "targetIncomingWorkspaceName", Order = 27)]
        public string TargetIncomingWorkspaceName { get; set; }
        [DataMember(Name = "targetAddedType", Order = 28)]
        public bool TargetAddedType { get; set; }
        [DataMember(Name = "targetRemovedType", Order = 29)]
        public bool TargetRemovedType { get; set; }
        [DataMember(Name = "isTargetIncomingStream", Order = 30)]
        public bool IsTargetIncomingStream { get; set; }
        [DataMember(Name = "unresolved", Order = 31)]
        public UnresolvedFolderSyncDTO[] Unresolved { get; set; }
        [DataMember(Name = "currentPatch", Order = 32)]
        public CurrentPatchDTO CurrentPatch { get; set; }
        /// <summary>
        /// A long, unlike the int Id fields, so large values fit without overflow.
        /// </summary>
        [DataMember(Name = "acceptQueueSize", Order = 33)]
        public long AcceptQueueSize { get; set; }
        [DataMember(Name = "localBaseline", Order = 34)]
        public BaselineSyncDTO LocalBaseline { get; set; }
        [DataMember(Name = "remoteIncomingBaseline", Order = 35)]
        public BaselineSyncDTO RemoteIncomingBaseline { get; set; }
        [DataMember(Name = "targetIncoming", Order = 36)]
        public bool TargetIncoming { get; set; }
        [DataMember(Name = "targetOutgoing", Order = 37)]
        public bool TargetOutgoing { get; set; }
        [DataMember(Name = "targetOutgoingRepositoryId", Order = 38)]
        public string TargetOutgoingRepositoryId { get; set; }
        [DataMember(Name = "targetOutgoingRepositoryUrl", Order = 39)]
        public string TargetOutgoingRepositoryUrl { get; set; }
        [DataMember(Name = "targetOutgoingRepositoryLoggedIn", Order = 40)]
        public bool TargetOutgoingRepositoryLoggedIn { get; set; }
        [DataMember(Name = "targetOutgoingWorkspaceItemId", Order = 41)]
        public string TargetOutgoingWorkspaceItemId { get; set; }
        [DataMember(Name = "targetOutgoingWorkspaceName", Order = 42)]
        public string TargetOutgoingWorkspaceName { get; set; }
        /// <summary>
        /// The only member of this class typed as a contributor name rather than a string or flag;
        /// it is null when the key is absent.
        /// </summary>
        [DataMember(Name = "targetOutgoingLockedBy", Order = 43)]
        public ContributorNameDTO TargetOutgoingLockedBy { get; set; }
        [DataMember(Name = "isTargetOutgoingStream", Order = 44)]
        public bool IsTargetOutgoingStream { get; set; }
        [DataMember(Name = "remoteOutgoingBaseline", Order = 45)]
        public BaselineSyncDTO RemoteOutgoingBaseline { get; set; }
        /// <summary>
        /// The three baseline-alignment flags and two scope flags are plain booleans that read as
        /// false when missing, which matches an explicit false in the payload.
        /// </summary>
        [DataMember(Name = "atLocalBaseline", Order = 46)]
        public bool AtLocalBaseline { get; set; }
        [DataMember(Name = "incomingTargetAtIncomingBaseline", Order = 47)]
        public bool IncomingTargetAtIncomingBaseline { get; set; }
        [DataMember(Name = "outgoingTargetAtOutgoingBaseline", Order = 48)]
        public bool OutgoingTargetAtOutgoingBaseline { get; set; }
        [DataMember(Name = "isScopedToCurrentIncomingTarget", Order = 49)]
        public bool IsScopedToCurrentIncomingTarget { get; set; }
        [DataMember(Name = "isScopedToCurrentOutgoingTarget", Order = 50)]
        public bool IsScopedToCurrentOutgoingTarget { get; set; }
    }
    /// <summary>
    /// Describes one conflicted item. It carries conflict types for three sides (general, outgoing
    /// and proposed) as strings, and versionable state ids for ancestor, selected,
    /// original-selected and proposed contributors.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class ConflictSyncDTO : Value
    {
        [DataMember(Name = "commonAncestorVersionableStateId", Order = 1)]
        public string CommonAncestorVersionableStateId { get; set; }
        /// <summary>
        /// Conflict types are free strings, not enums, so unknown values from a peer deserialize
        /// without error and must be handled by the consumer.
        /// </summary>
        [DataMember(Name = "conflictType", Order = 2)]
        public string ConflictType { get; set; }
        [DataMember(Name = "conflictTypeOutgoing", Order = 3)]
        public string ConflictTypeOutgoing { get; set; }
        [DataMember(Name = "conflictTypeProposed", Order = 4)]
        public string ConflictTypeProposed { get; set; }
        [DataMember(Name = "contentConflict", Order = 5)]
        public bool ContentConflict { get; set; }
        [DataMember(Name = "id", Order = 6)]
        public int Id { get; set; }
        [DataMember(Name = "kind", Order = 7)]
        public string Kind { get; set; }
        [DataMember(Name = "name", Order = 8)]
        public string Name { get; set; }
        [DataMember(Name = "newPathHint", Order = 9)]
        public string NewPathHint { get; set; }
        [DataMember(Name = "originalSelectedContributorVersionableStateId", Order = 10)]
        public string OriginalSelectedContributorVersionableStateId { get; set; }
        [DataMember(Name = "pathHint", Order = 11)]
        public string PathHint { get; set; }
        [DataMember(Name = "propertyConflict", Order = 12)]
        public bool PropertyConflict { get; set; }
        [DataMember(Name = "proposedContributorVersionableStateId", Order = 13)]
        public string ProposedContributorVersionableStateId { get; set; }
        [DataMember(Name = "selectedContributorVersionableStateId", Order = 14)]
        public string SelectedContributorVersionableStateId { get; set; }
        [DataMember(Name = "versionableItemId", Order = 15)]
        public string VersionableItemId { get; set; }
        [DataMember(Name = "versionableItemType", Order = 16)]
        public string VersionableItemType { get; set; }
        [DataMember(Name = "parentItemId", Order = 17)]
        public string ParentItemId { get; set; }
    }
    /// <summary>
    /// Inside this class the simple name Value resolves to the string property, not to the base
    /// type, because member lookup finds the property first. Code added to this class that needs
    /// the base type must qualify it.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class DescriptionItemSyncDTO : Value
    {
        [DataMember(Name = "category", Order = 1)]
        public string Category { get; set; }
        [DataMember(Name = "value", Order = 2)]
        public string Value { get; set; }
    }
    /// <summary>
    /// A wrapper around one array of category/value items; Items stays null when the payload omits
    /// it.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class DescriptionSyncDTO : Value
    {
        [DataMember(Name = "items", Order = 1)]
        public DescriptionItemSyncDTO[] Items { get; set; }
    }
    /// <summary>
    /// Workspace history entries and repository baselines are separate arrays of different types.
    /// TotalEntries is its own member and is not computed from their lengths here.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class GetBaselinesDTO : Value
    {
        [DataMember(Name = "baselineHistoryEntriesInWorkspace", Order = 1)]
        public BaselineHistoryEntryDTO[] BaselineHistoryEntriesInWorkspace { get; set; }
        [DataMember(Name = "baselinesInRepository", Order = 2)]
        public BaselineDTO[] BaselinesInRepository { get; set; }
        /// <summary>
        /// Defaults to 0 when absent, which a consumer cannot tell from an explicit zero.
        /// </summary>
        [DataMember(Name = "totalEntries", Order = 3)]
        public long TotalEntries { get; set; }
    }
    /// <summary>
    /// A single-member wrapper, so the payload has an object holding baselineSets rather than a
    /// bare array.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class GetBaselineSetsDTO : Value
    {
        [DataMember(Name = "baselineSets", Order = 1)]
        public BaselineSetDTO[] BaselineSets { get; set; }
    }
    /// <summary>
    /// Describes one local change. Path information is split across four strings (original,
    /// current, resulting and sandbox), and the kind of change is set by independent boolean flags.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class LocalChangeSyncDTO : Value
    {
        [DataMember(Name = "additionType", Order = 1)]
        public bool AdditionType { get; set; }
        [DataMember(Name = "attributesType", Order = 2)]
        public bool AttributesType { get; set; }
        [DataMember(Name = "contentType", Order = 3)]
        public bool ContentType { get; set; }
        [DataMember(Name = "deletionType", Order = 4)]
        public bool DeletionType { get; set; }
        [DataMember(Name = "id", Order = 5)]
        public int Id { get; set; }
        [DataMember(Name = "moveType", Order = 6)]
        public bool MoveType { get; set; }
        [DataMember(Name = "name", Order = 7)]
        public string Name { get; set; }
        [DataMember(Name = "originalPath", Order = 8)]
        public string OriginalPath { get; set; }
        [DataMember(Name = "path", Order = 9)]
        public string Path { get; set; }
        [DataMember(Name = "resultingPath", Order = 10)]
        public string ResultingPath { get; set; }
        [DataMember(Name = "sandboxPath", Order = 11)]
        public string SandboxPath { get; set; }
        [DataMember(Name = "targetVersionableItemId", Order = 12)]
        public string TargetVersionableItemId { get; set; }
        [DataMember(Name = "targetVersionableStateId", Order = 13)]
        public string TargetVersionableStateId { get; set; }
        [DataMember(Name = "versionableItemType", Order = 14)]
        public string VersionableItemType { get; set; }
    }
    /// <summary>
    /// Shares several member names with ConflictSyncDTO but is a separate contract with its own
    /// Order sequence, so its wire shape differs and the two are not interchangeable in
    /// serialization.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class LocalConflictSyncDTO : Value
    {
        [DataMember(Name = "name", Order = 1)]
        public string Name { get; set; }
        [DataMember(Name = "localPath", Order = 2)]
        public string LocalPath { get; set; }
        [DataMember(Name = "versionableItemId", Order = 3)]
        public string VersionableItemId { get; set; }
        [DataMember(Name = "versionableItemType", Order = 4)]
        public string VersionableItemType { get; set; }
        [DataMember(Name = "attributesType", Order = 5)]
        public bool AttributesType { get; set; }
        [DataMember(Name = "contentType", Order = 6)]
        public bool ContentType { get; set; }
        [DataMember(Name = "deletionType", Order = 7)]
        public bool DeletionType { get; set; }
        [DataMember(Name = "moveType", Order = 8)]
        public bool MoveType { get; set; }
        [DataMember(Name = "sandboxPath", Order = 9)]
        public string SandboxPath { get; set; }
        [DataMember(Name = "pathHint", Order = 10)]
        public string PathHint { get; set; }
        [DataMember(Name = "commonAncestorVersionableStateId", Order = 11)]
        public string CommonAncestorVersionableStateId { get; set; }
        [DataMember(Name = "proposedContributorVersionableStateId", Order = 12)]
        public string ProposedContributorVersionableStateId { get; set; }
        [DataMember(Name = "id", Order = 13)]
        public int Id { get; set; }
        [DataMember(Name = "conflictTypeOutgoing", Order = 14)]
        public string ConflictTypeOutgoing { get; set; }
        [DataMember(Name = "conflictTypeProposed", Order = 15)]
        public string ConflictTypeProposed { get; set; }
        /// <summary>
        /// The last member in Order, so it is written after every other member of this class.
        /// </summary>
        [DataMember(Name = "deletedDuringReplayVersionableItemId", Order = 16)]
        public string DeletedDuringReplayVersionableItemId { get; set; }
    }
    /// <summary>
    /// Holds only two booleans, so both being true, both false, or either one are all
    /// representable. Any meaning given to those combinations lives with the consumer.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class MergePatchDTO : Value
    {
        [DataMember(Name = "someHunksFailed", Order = 1)]
        public bool SomeHunksFailed { get; set; }
        [DataMember(Name = "someHunksMatched", Order = 2)]
        public bool SomeHunksMatched { get; set; }
    }
}
