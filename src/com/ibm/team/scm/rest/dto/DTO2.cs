/*
 * Declares the data contracts for the SCM REST payloads. A history holds change sets, each change
 * set holds its changes, contributors and reasons, and a component list holds component entries.
 * The types hold no logic. DataContractSerializer maps each property marked DataMember to the wire
 * name given in Name, and writes members in ascending Order after any members the base type
 * contributes. Renaming a C# property leaves the payload unchanged, but changing a Name or Order
 * changes what peers send and expect.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rest.dto
{
    using com.ibm.team.process;
    using com.ibm.team.repository;

    /// <summary>
    /// One changed item within a change set, with its before and after state ids, its paths and an
    /// optional diff text.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rest.dto")]
    public class ChangeDTO : com.ibm.team.repository.dtos.Value
    {
        /// <summary>
        /// This is a plain int, so a payload without changeType deserializes to 0 and cannot be
        /// told apart from an explicit 0.
        /// </summary>
        [DataMember(Name = "changeType", Order = 1)]
        public int ChangeType { get; set; }

        [DataMember(Name = "itemType", Order = 2)]
        public string ItemType { get; set; }

        [DataMember(Name = "itemId", Order = 3)]
        public string ItemId { get; set; }

        [DataMember(Name = "beforeStateId", Order = 4)]
        public string BeforeStateId { get; set; }

        [DataMember(Name = "afterStateId", Order = 5)]
        public string AfterStateId { get; set; }

        /// <summary>
        /// Path and AfterPath are independent members, and either stays null when the payload omits
        /// it, so code reading one must not assume the other is set.
        /// </summary>
        [DataMember(Name = "path", Order = 6)]
        public string Path { get; set; }

        [DataMember(Name = "afterPath", Order = 7)]
        public string AfterPath { get; set; }

        [DataMember(Name = "diff", Order = 8)]
        public string Diff { get; set; }
    }

    /// <summary>
    /// Nests the full contributor and change objects rather than their ids, so one serialized
    /// change set carries its whole ChangeDTO array and both contributor records.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rest.dto")]
    public class ChangeSetDTO : com.ibm.team.repository.Virtual
    {
        [DataMember(Name = "workspace", Order = 1)]
        public Workspace Workspace { get; set; }

        [DataMember(Name = "component", Order = 2)]
        public Component Component { get; set; }

        [DataMember(Name = "itemId", Order = 3)]
        public string ItemId { get; set; }

        [DataMember(Name = "comment", Order = 4)]
        public string Comment { get; set; }

        [DataMember(Name = "author", Order = 5)]
        public ContributorDTO Author { get; set; }

        /// <summary>
        /// DateModified and DateAdded are strings, so any parsing or format check happens in the
        /// code that reads them, not here.
        /// </summary>
        [DataMember(Name = "dateModified", Order = 6)]
        public string DateModified { get; set; }

        [DataMember(Name = "addedBy", Order = 7)]
        public ContributorDTO AddedBy { get; set; }

        [DataMember(Name = "dateAdded", Order = 8)]
        public string DateAdded { get; set; }

        /// <summary>
        /// Reasons and Changes stay null, not empty, when the payload omits them, because the
        /// serializer does not run constructors or initialize arrays.
        /// </summary>
        [DataMember(Name = "reasons", Order = 9)]
        public ReasonDTO[] Reasons { get; set; }

        [DataMember(Name = "changes", Order = 10)]
        public ChangeDTO[] Changes { get; set; }

    }

    [DataContract(Namespace = "com.ibm.team.scm.rest.dto")]
    public class ComponentDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "component", Order = 1)]
        public Component Component { get; set; }

        /// <summary>
        /// Owner is declared as Auditable, so an instance of a derived type is serialized only if
        /// the serializer knows that type.
        /// </summary>
        [DataMember(Name = "owner", Order = 2)]
        public com.ibm.team.repository.Auditable Owner { get; set; }

        [DataMember(Name = "optionalProjectArea", Order = 3)]
        public ProjectArea OptionalProjectArea { get; set; }

        [DataMember(Name = "optionalVisibility", Order = 4)]
        public string OptionalVisibility { get; set; }
    }

    /// <summary>
    /// Wraps the array under the name items, so the list travels as an object with one member
    /// rather than as a bare array.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rest.dto")]
    public class ComponentListDTO : com.ibm.team.repository.Virtual
    {
        [DataMember(Name = "items", Order = 1)]
        public ComponentDTO[] Items { get; set; }

    }

    [DataContract(Namespace = "com.ibm.team.scm.rest.dto")]
    public class ContributorDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }

        [DataMember(Name = "userId", Order = 2)]
        public string UserId { get; set; }

        [DataMember(Name = "name", Order = 3)]
        public string Name { get; set; }

        [DataMember(Name = "emailAddress", Order = 4)]
        public string EmailAddress { get; set; }

        [DataMember(Name = "photo", Order = 5)]
        public string Photo { get; set; }

    }

    /// <summary>
    /// Pairs a workspace and a component with an array of ChangeSetDTO and with the path, item type
    /// and item id of one item.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rest.dto")]
    public class HistoryDTO : com.ibm.team.repository.Virtual
    {
        [DataMember(Name = "workspace", Order = 1)]
        public Workspace Workspace { get; set; }

        [DataMember(Name = "component", Order = 2)]
        public Component Component { get; set; }

        [DataMember(Name = "changeSets", Order = 3)]
        public ChangeSetDTO[] ChangeSets { get; set; }

        [DataMember(Name = "path", Order = 4)]
        public string Path { get; set; }

        [DataMember(Name = "itemType", Order = 5)]
        public string ItemType { get; set; }

        [DataMember(Name = "itemId", Order = 6)]
        public string ItemId { get; set; }

    }
}
