/*
 * Data contract for one component entry as the daemon sends it. Each DataMember name must match
 * the daemon's key exactly, because a misspelt name leaves the property at its default instead of
 * failing the read.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// A component in a workspace or stream: its owner, visibility, root folder and current baseline.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class WorkspaceComponentDTO : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }

        [DataMember(Name = "name", Order = 2)]
        public string Name { get; set; }

        [DataMember(Name = "owner", Order = 3)]
        public com.ibm.team.repository.IAuditableHandle Owner { get; set; }

        [DataMember(Name = "readScope", Order = 4)]
        public ReadScopeDTO ReadScope { get; set; }

        [DataMember(Name = "rootFolder", Order = 5)]
        public string RootFolder { get; set; }

        [DataMember(Name = "baseline", Order = 6)]
        public BaselineDTO Baseline { get; set; }

        /// <summary>
        /// When the reply leaves this member out it reads false, the same as an explicit false.
        /// </summary>
        [DataMember(Name = "atBaseline", Order = 7)]
        public bool AtBaseline { get; set; }
    }
}
