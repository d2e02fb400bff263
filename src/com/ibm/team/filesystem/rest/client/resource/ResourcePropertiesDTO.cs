/*
 * Everything the daemon reports about one local resource, returned in arrays by ResourcesDTO. It
 * nests FilePropertiesDTO, SymlinkPropertiesDTO, PermissionsContextDTO and an ignore rules
 * contract, each null when the reply omits it. The bool flags default to false, so a resource the
 * reply says nothing about reads as not shared, not ignored, not dirty, not local and not remote.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.rest.client.resource
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.resource")]
    public class ResourcePropertiesDTO : Value
    {
        [DataMember(Name = "fullPath", Order = 1)]
        public string FullPath { get; set; }

        [DataMember(Name = "shared", Order = 2)]
        public bool Shared { get; set; }

        [DataMember(Name = "ignored", Order = 3)]
        public bool Ignored { get; set; }

        [DataMember(Name = "share", Order = 4)]
        public ShareDTO Share { get; set; }

        [DataMember(Name = "itemId", Order = 5)]
        public string ItemId { get; set; }

        [DataMember(Name = "stateId", Order = 6)]
        public string StateId { get; set; }

        [DataMember(Name = "versionableItemType", Order = 7)]
        public string VersionableItemType { get; set; }

        /// <summary>
        /// Path is a ShareableDTO while RemotePath below is a PathDTO, so the two are not
        /// interchangeable.
        /// </summary>
        [DataMember(Name = "path", Order = 8)]
        public ShareableDTO Path { get; set; }
        [DataMember(Name = "dirty", Order = 9)]
        public bool Dirty { get; set; }

        [DataMember(Name = "local", Order = 10)]
        public bool Local { get; set; }

        [DataMember(Name = "remote", Order = 11)]
        public bool Remote { get; set; }

        /// <summary>
        /// User properties use the shared Property contract from the repository DTO namespace, kept
        /// as the array the daemon sends.
        /// </summary>
        [DataMember(Name = "userProperties", Order = 12)]
        public com.ibm.team.repository.dtos.Property[] UserProperties { get; set; }

        [DataMember(Name = "symlinkProperties", Order = 13)]
        public SymlinkPropertiesDTO SymlinkProperties { get; set; }

        [DataMember(Name = "fileProperties", Order = 14)]
        public FilePropertiesDTO FileProperties { get; set; }

        [DataMember(Name = "remotePath", Order = 15)]
        public com.ibm.team.filesystem.rest.client.core.PathDTO RemotePath { get; set; }

        [DataMember(Name = "permissionsContext", Order = 16)]
        public PermissionsContextDTO PermissionsContext { get; set; }

        /// <summary>
        /// Holds an IgnoreRulesDTO under the JSON name ignoreReason; it is null whenever the reply
        /// leaves it out.
        /// </summary>
        [DataMember(Name = "ignoreReason", Order = 17)]
        public com.ibm.team.filesystem.rest.client.ignores.IgnoreRulesDTO IgnoreReason { get; set; }
    }
}
