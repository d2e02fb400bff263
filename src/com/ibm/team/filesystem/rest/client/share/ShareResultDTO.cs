using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.share
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.share")]
    public class ShareResultDTO : Value
    {
        /// <summary>Shares that overlap existing ones (a share with any is undone by the callers).</summary>
        [DataMember(Name = "shareOverlaps", Order = 1)]
        public ShareOverlapDTO[] ShareOverlaps { get; set; }

        /// <summary>The symbolic links the check-in of the share found broken or not interoperable.</summary>
        [DataMember(Name = "commitDilemma", Order = 2)]
        public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }
    }

    /// <summary>One overlap of a requested share with an existing share (callers only count them).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.share")]
    public class ShareOverlapDTO : Value
    {
    }
}
