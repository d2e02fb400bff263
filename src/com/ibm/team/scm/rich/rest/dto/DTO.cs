/*
 * Declares the data contracts for the rich SCM REST payloads in their own XML namespace, separate
 * from the plain REST DTOs. Most types extend Value. ScmIntermediateChangeNode2, ScmProcessArea
 * and ScmWorkspaceQueryCriteria instead extend ScmIntermediateChangeNode, ScmHandle or
 * ScmQueryCriteria, and their own members are written after the inherited ones. Result types nest
 * inside one another: a workspace history holds entries, each entry holds an operation
 * description, and that description holds a snapshot and component descriptions. No type validates
 * or converts anything, and an absent member stays null, 0 or false after deserialization.
 */
namespace com.ibm.team.scm.rich.rest.dto
{
    using System.Runtime.Serialization;

    /// <summary>
    /// One node of an intermediate change history. Links to other nodes are int arrays, unlike the
    /// string StateId and ChangeSetId, and both arrays stay null when absent.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmIntermediateChangeNode : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "stateId", Order = 1)]
        public string StateId { get; set; }

        /// <summary>
        /// Type is a plain int, so a node sent without a type reads as 0.
        /// </summary>
        [DataMember(Name = "type", Order = 2)]
        public int Type { get; set; }

        [DataMember(Name = "changeSetId", Order = 3)]
        public string ChangeSetId { get; set; }

        [DataMember(Name = "date", Order = 4)]
        public string Date { get; set; }

        [DataMember(Name = "successors", Order = 5)]
        public int[] Successors { get; set; }

        [DataMember(Name = "predecessors", Order = 6)]
        public int[] Predecessors { get; set; }

    }

    /// <summary>
    /// Order = 1 here does not clash with the base class's Order = 1, because
    /// DataContractSerializer writes every base member first. For example, versionIdentifier
    /// follows predecessors on the wire.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmIntermediateChangeNode2 : ScmIntermediateChangeNode
    {
        [DataMember(Name = "versionIdentifier", Order = 1)]
        public ScmVersionableIdentifier VersionIdentifier { get; set; }

    }

    /// <summary>
    /// History is declared with the base node type, so a ScmIntermediateChangeNode2 placed in it is
    /// serialized with its extra member only if the serializer knows the derived type.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmIntermediateHistory : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "history", Order = 1)]
        public ScmIntermediateChangeNode[] History { get; set; }

    }

    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmItemHistory : com.ibm.team.repository.dtos.Value
    {
        /// <summary>
        /// CurrentPath is a string array, unlike the single-string Path in ScmVersionable. Context
        /// and VersionableItem are handles, not full objects.
        /// </summary>
        [DataMember(Name = "currentPath", Order = 1)]
        public string[] CurrentPath { get; set; }

        [DataMember(Name = "componentItemId", Order = 2)]
        public string ComponentItemId { get; set; }

        [DataMember(Name = "context", Order = 3)]
        public ScmHandle Context { get; set; }

        [DataMember(Name = "versionableItem", Order = 4)]
        public ScmHandle VersionableItem { get; set; }

        [DataMember(Name = "historyEntries", Order = 5)]
        public ScmHistoryEntry[] HistoryEntries { get; set; }

    }

    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmLocateChangeSetResult : com.ibm.team.repository.dtos.Value
    {
        /// <summary>
        /// Contains defaults to false when the member is absent, so a payload without it reads the
        /// same as an explicit false.
        /// </summary>
        [DataMember(Name = "contains", Order = 1)]
        public bool Contains { get; set; }

        /// <summary>
        /// Stays null, not empty, when the payload omits it.
        /// </summary>
        [DataMember(Name = "foundInFlowWorkspaceItemIds", Order = 2)]
        public string[] FoundInFlowWorkspaceItemIds { get; set; }

    }

    /// <summary>
    /// Carries a proposed name plus read scope settings. ReadScope is free text, and ReadDefersTo
    /// is a handle that stays null when omitted.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmNewWorkspaceConfigurationData : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "proposedName", Order = 1)]
        public string ProposedName { get; set; }

        [DataMember(Name = "readScope", Order = 2)]
        public string ReadScope { get; set; }

        [DataMember(Name = "readDefersTo", Order = 3)]
        public ScmHandle ReadDefersTo { get; set; }

    }

    /// <summary>
    /// Every member of this link is a string and is passed through as sent, with no parsing of the
    /// URI or content type.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmOslcLink : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "targetComment", Order = 1)]
        public string TargetComment { get; set; }

        [DataMember(Name = "targetUri", Order = 2)]
        public string TargetUri { get; set; }

        [DataMember(Name = "linkTypeId", Order = 3)]
        public string LinkTypeId { get; set; }

        [DataMember(Name = "targetExtraInfo", Order = 4)]
        public string TargetExtraInfo { get; set; }

        [DataMember(Name = "targetContentType", Order = 5)]
        public string TargetContentType { get; set; }

    }

    /// <summary>
    /// Has the same wire names as ScmVersionablePath, segments and versionable. The two differ only
    /// in the C# type of Versionable: ScmHandle here, and an interface type there.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmPath : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "segments", Order = 1)]
        public string[] Segments { get; set; }

        [DataMember(Name = "versionable", Order = 2)]
        public ScmHandle Versionable { get; set; }

    }

    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmPathList : com.ibm.team.repository.dtos.Value
    {
        /// <summary>
        /// Wraps the path array under paths, so the list travels as an object with one member.
        /// </summary>
        [DataMember(Name = "paths", Order = 1)]
        public ScmPath[] Paths { get; set; }

    }

    /// <summary>
    /// Holds three ids as plain strings, each null when absent.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmPortInfo : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "originalPortId", Order = 1)]
        public string OriginalPortId { get; set; }

        [DataMember(Name = "sourcePortId", Order = 2)]
        public string SourcePortId { get; set; }

        [DataMember(Name = "portTypeId", Order = 3)]
        public string PortTypeId { get; set; }

    }

    /// <summary>
    /// Extends ScmHandle, so any data members ScmHandle declares are written before these, and
    /// Order restarts at 1 here.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmProcessArea : ScmHandle
    {
        [DataMember(Name = "projectAreaId", Order = 1)]
        public string ProjectAreaId { get; set; }

        [DataMember(Name = "name", Order = 2)]
        public string Name { get; set; }

        [DataMember(Name = "dateModified", Order = 3)]
        public string DateModified { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmProcessAreaList : com.ibm.team.repository.dtos.Value
    {
        /// <summary>
        /// Uses the same processAreas wire name as ScmProcessAreaResult but has no member for
        /// unreadable areas.
        /// </summary>
        [DataMember(Name = "processAreas", Order = 1)]
        public ScmProcessArea[] ProcessAreas { get; set; }

    }

    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmProcessAreaResult : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "processAreas", Order = 1)]
        public ScmProcessArea[] ProcessAreas { get; set; }

        /// <summary>
        /// Unreadable process areas are plain strings, not ScmProcessArea objects, so they carry no
        /// name or project area id.
        /// </summary>
        [DataMember(Name = "unreadableProcessAreas", Order = 2)]
        public string[] UnreadableProcessAreas { get; set; }

    }

    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmReason : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "label", Order = 1)]
        public string Label { get; set; }

        [DataMember(Name = "location", Order = 2)]
        public string Location { get; set; }

    }

    /// <summary>
    /// Snapshot dates are strings here, while the history types in this file carry dates as long.
    /// Owner nests a full ScmWorkspace, and baselines are referenced only by item id.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmSnapshot : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "name", Order = 1)]
        public string Name { get; set; }

        [DataMember(Name = "comment", Order = 2)]
        public string Comment { get; set; }

        [DataMember(Name = "creator", Order = 3)]
        public ScmContributor Creator { get; set; }

        [DataMember(Name = "creationDate", Order = 4)]
        public string CreationDate { get; set; }

        [DataMember(Name = "modificationDate", Order = 5)]
        public string ModificationDate { get; set; }

        [DataMember(Name = "baselineItemIds", Order = 6)]
        public string[] BaselineItemIds { get; set; }

        [DataMember(Name = "itemId", Order = 7)]
        public string ItemId { get; set; }

        [DataMember(Name = "owner", Order = 8)]
        public ScmWorkspace Owner { get; set; }

    }

    /// <summary>
    /// Versionable and Children use the Versionable type, and ChildrenVersionIdentifiers is a
    /// separate array. Nothing in this type ties the identifier entries to Children by position or
    /// count.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmVersionable : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "versionIdentifier", Order = 1)]
        public ScmVersionableIdentifier VersionIdentifier { get; set; }

        [DataMember(Name = "context", Order = 2)]
        public ScmHandle Context { get; set; }

        [DataMember(Name = "component", Order = 3)]
        public ScmHandle Component { get; set; }

        [DataMember(Name = "creator", Order = 4)]
        public ScmContributor Creator { get; set; }

        [DataMember(Name = "label", Order = 5)]
        public string Label { get; set; }

        [DataMember(Name = "path", Order = 6)]
        public string Path { get; set; }

        [DataMember(Name = "versionable", Order = 7)]
        public Versionable Versionable { get; set; }

        [DataMember(Name = "children", Order = 8)]
        public Versionable[] Children { get; set; }

        [DataMember(Name = "childrenVersionIdentifiers", Order = 9)]
        public ScmVersionableIdentifier[] ChildrenVersionIdentifiers { get; set; }
    }

    /// <summary>
    /// All three identifiers are strings and are sent and received unchanged.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmVersionableIdentifier : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "stateId", Order = 1)]
        public string StateId { get; set; }

        [DataMember(Name = "shortVersionId", Order = 2)]
        public string ShortVersionId { get; set; }

        [DataMember(Name = "longVersionId", Order = 3)]
        public string LongVersionId { get; set; }

    }

    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmVersionableIdentifierList : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "versionableIdentifiers", Order = 1)]
        public ScmVersionableIdentifier[] VersionableIdentifiers { get; set; }

    }

    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmVersionablePath : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "segments", Order = 1)]
        public string[] Segments { get; set; }

        /// <summary>
        /// An interface-typed member, so the concrete object assigned here is serialized only if
        /// the serializer knows its type.
        /// </summary>
        [DataMember(Name = "versionable", Order = 2)]
        public IVersionableHandle Versionable { get; set; }

    }

    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmVersionablePathList : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "paths", Order = 1)]
        public ScmVersionablePath[] Paths { get; set; }

    }

    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmVersionablePermissionsReport : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "items", Order = 1)]
        public string[] Items { get; set; }

        [DataMember(Name = "readContext", Order = 2)]
        public ScmHandle ReadContext { get; set; }

        [DataMember(Name = "readContextLabel", Order = 3)]
        public string ReadContextLabel { get; set; }

        /// <summary>
        /// This is carried as a string, so its value passes through as text, and an absent member
        /// reads as null rather than false.
        /// </summary>
        [DataMember(Name = "isReportOfInaccessible", Order = 4)]
        public string IsReportOfInaccessible { get; set; }

    }

    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmVersionablePermissionsResult : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "reports", Order = 1)]
        public ScmVersionablePermissionsReport[] Reports { get; set; }

    }

    /// <summary>
    /// Stream is a bool and reads as false when the member is absent. DateModified here is a
    /// string.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmWorkspace : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "name", Order = 1)]
        public string Name { get; set; }

        [DataMember(Name = "owner", Order = 2)]
        public ScmHandle Owner { get; set; }

        [DataMember(Name = "dateModified", Order = 3)]
        public string DateModified { get; set; }

        [DataMember(Name = "description", Order = 4)]
        public string Description { get; set; }

        [DataMember(Name = "itemId", Order = 5)]
        public string ItemId { get; set; }

        [DataMember(Name = "stream", Order = 6)]
        public bool Stream { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmWorkspaceHistory : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "historyEntries", Order = 1)]
        public ScmWorkspaceHistoryEntry[] HistoryEntries { get; set; }

        /// <summary>
        /// The page members are strings that this type does not interpret, and both stay null when
        /// the payload omits them.
        /// </summary>
        [DataMember(Name = "nextPage", Order = 2)]
        public string NextPage { get; set; }

        [DataMember(Name = "previousPage", Order = 3)]
        public string PreviousPage { get; set; }

    }

    /// <summary>
    /// DateModified is a long here, unlike the string DateModified in ScmWorkspace and
    /// ScmProcessArea.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmWorkspaceHistoryChangeSet : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "reasons", Order = 1)]
        public ScmReason[] Reasons { get; set; }

        [DataMember(Name = "comment", Order = 2)]
        public string Comment { get; set; }

        [DataMember(Name = "authorName", Order = 3)]
        public string AuthorName { get; set; }

        [DataMember(Name = "dateModified", Order = 4)]
        public long DateModified { get; set; }

        [DataMember(Name = "itemId", Order = 5)]
        public string ItemId { get; set; }

        [DataMember(Name = "workspaceItemId", Order = 6)]
        public string WorkspaceItemId { get; set; }

        [DataMember(Name = "parentBaselineId", Order = 7)]
        public string ParentBaselineId { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmWorkspaceHistoryEntry : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "contributor", Order = 1)]
        public ScmContributor Contributor { get; set; }

        /// <summary>
        /// Date is a long, and AffectedComponentCount is an int, so each reads as 0 when omitted.
        /// </summary>
        [DataMember(Name = "date", Order = 2)]
        public long Date { get; set; }

        [DataMember(Name = "affectedComponentCount", Order = 3)]
        public int AffectedComponentCount { get; set; }

        [DataMember(Name = "operation", Order = 4)]
        public string Operation { get; set; }

        [DataMember(Name = "details", Order = 5)]
        public string[] Details { get; set; }

        [DataMember(Name = "workspaceComponentStateId", Order = 6)]
        public string WorkspaceComponentStateId { get; set; }

        /// <summary>
        /// Nests the full operation description, which can itself carry a snapshot, so one entry
        /// may serialize a deep object graph.
        /// </summary>
        [DataMember(Name = "description", Order = 7)]
        public ScmWorkspaceOperationDescription Description { get; set; }

    }

    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmWorkspaceList : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "workspaces", Order = 1)]
        public ScmWorkspace[] Workspaces { get; set; }

    }

    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmWorkspaceLocks : com.ibm.team.repository.dtos.Value
    {
        /// <summary>
        /// Workspace is interface-typed, so its concrete type must be known to the serializer.
        /// </summary>
        [DataMember(Name = "workspace", Order = 1)]
        public IWorkspaceHandle Workspace { get; set; }

        /// <summary>
        /// This member is a List rather than an array. Data contract collections of either kind
        /// share the same wire form, so switching between them does not change the payload.
        /// </summary>
        [DataMember(Name = "componentLocks", Order = 2)]
        public  System.Collections.Generic.List<ScmComponentLocks> ComponentLocks { get; set; }  
        
    }

    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmWorkspaceLocksResult : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "workspaceLocksList", Order = 1)]
        public System.Collections.Generic.List<ScmWorkspaceLocks> WorkspaceLocksList { get; set; }

        /// <summary>
        /// IsStale reads as false when the payload omits it.
        /// </summary>
        [DataMember(Name = "isStale", Order = 2)]
        public bool IsStale { get; set; }

    }

    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmWorkspaceOperationDescription : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "componentDescriptions", Order = 1)]
        public ScmComponentOperationDescription[] ComponentDescriptions { get; set; }

        [DataMember(Name = "contributor", Order = 2)]
        public ScmContributor Contributor { get; set; }

        /// <summary>
        /// InaccessibleComponents is only a count. Those components have no entries of their own,
        /// so it can be nonzero while ComponentDescriptions is short or empty.
        /// </summary>
        [DataMember(Name = "inaccessibleComponents", Order = 3)]
        public int InaccessibleComponents { get; set; }

        /// <summary>
        /// OperationDate is a long and reads as 0 when omitted.
        /// </summary>
        [DataMember(Name = "operationDate", Order = 4)]
        public long OperationDate { get; set; }

        [DataMember(Name = "workspaceId", Order = 5)]
        public string WorkspaceId { get; set; }

        [DataMember(Name = "snapshot", Order = 6)]
        public ScmSnapshot Snapshot { get; set; }
    }

    /// <summary>
    /// Extends ScmQueryCriteria, so inherited members are written before these filters. Every
    /// filter here is optional and stays null when unset.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmWorkspaceQueryCriteria : ScmQueryCriteria
    {
        [DataMember(Name = "nameFilter", Order = 1)]
        public ScmNameFilter NameFilter { get; set; }

        [DataMember(Name = "componentFilter", Order = 2)]
        public ScmComponentFilter ComponentFilter { get; set; }

        /// <summary>
        /// The filter arrays stay null, not empty, when omitted, so code building a query from them
        /// must handle both cases.
        /// </summary>
        [DataMember(Name = "customAttributeFilters", Order = 3)]
        public ScmCustomAttributeFilter[] CustomAttributeFilters { get; set; }

        [DataMember(Name = "ownerFilters", Order = 4)]
        public ScmHandle[] OwnerFilters { get; set; }

        /// <summary>
        /// KindFilter is a free-form string, and this type places no limit on its values.
        /// </summary>
        [DataMember(Name = "kindFilter", Order = 5)]
        public string KindFilter { get; set; }

    }
}
