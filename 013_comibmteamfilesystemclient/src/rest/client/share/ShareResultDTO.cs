using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.share
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.share")]
    public class ShareResultDTO : Value
    {
        /// <summary>The shareables that overlap a share already in the sandbox (none were shared then).</summary>
        [DataMember(Name = "shareOverlaps", Order = 1)]
        public com.ibm.team.filesystem.rest.client.core.ShareableDTO[] ShareOverlaps { get; set; }
    }
}
