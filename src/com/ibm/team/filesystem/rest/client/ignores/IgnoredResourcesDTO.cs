/*
 * Lists ignored files and ignored folders separately as PathDTO arrays. A caller wanting every
 * ignored path must join both, and either may be null when the reply omits it.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.rest.client.ignores
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.ignores")]
    public class IgnoredResourcesDTO : Value
    {
        [DataMember(Name = "ignoredFiles", Order = 1)]
        public PathDTO[] IgnoredFiles { get; set; }

        [DataMember(Name = "ignoredFolders", Order = 2)]
        public PathDTO[] IgnoredFolders { get; set; }
    }
}
