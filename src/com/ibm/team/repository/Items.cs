using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository
{
    /// <summary>
    /// Base of the full item DTOs: the identity of IItemHandle.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.repository")]
    public class Item : Value, IItemHandle
    {
        [DataMember(Name = "stateId", Order = 1)]
        public string StateId { get; set; }

        [DataMember(Name = "itemId", Order = 2)]
        public string ItemId { get; set; }

        /// <summary>
        /// The item's type, e.g. "com.ibm.team.process.ProjectArea": read from the same key the
        /// deserializer takes its type hint from.
        /// </summary>
        [DataMember(Name = "com.ibm.team.repository.typeName", Order = 3)]
        public string TypeName { get; set; }
    }

    /// <summary>Items with a history of states (components, workspaces, builds…).</summary>
    [DataContract(Namespace = "com.ibm.team.repository")]
    public class Auditable : Item, IAuditableHandle
    {
    }

    /// <summary>Items kept in one state only.</summary>
    [DataContract(Namespace = "com.ibm.team.repository")]
    public class SimpleItem : Item, ISimpleItemHandle
    {
    }

    /// <summary>Items whose states are managed by their owner (versionables).</summary>
    [DataContract(Namespace = "com.ibm.team.repository")]
    public class UnmanagedItem : Item, IUnmanagedItemHandle
    {
    }

    /// <summary>
    /// Base of the handle DTOs: only the identity of an item.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.repository")]
    public class ItemHandle : Value, IItemHandle
    {
        [DataMember(Name = "stateId", Order = 1)]
        public string StateId { get; set; }

        [DataMember(Name = "itemId", Order = 2)]
        public string ItemId { get; set; }

        /// <summary>
        /// The item's type, e.g. "com.ibm.team.process.ProjectArea": read from the same key the
        /// deserializer takes its type hint from.
        /// </summary>
        [DataMember(Name = "com.ibm.team.repository.typeName", Order = 3)]
        public string TypeName { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.repository")]
    public class AuditableHandle : ItemHandle, IAuditableHandle
    {
    }

    [DataContract(Namespace = "com.ibm.team.repository")]
    public class SimpleItemHandle : ItemHandle, ISimpleItemHandle
    {
    }

    [DataContract(Namespace = "com.ibm.team.repository")]
    public class UnmanagedItemHandle : ItemHandle, IUnmanagedItemHandle
    {
    }

    /// <summary>
    /// Values that are not items but computed views the REST services return.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.repository")]
    public class Virtual : Value
    {
    }

    /// <summary>
    /// A reference to stored content (build logs, errors, warnings), fetched separately.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.repository")]
    public class Content : Value
    {
        /// <summary>The id the content is fetched by (resource/content/&lt;id&gt;).</summary>
        [DataMember(Name = "contentId", Order = 1)]
        public string ContentId { get; set; }
    }
}
