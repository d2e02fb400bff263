using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.patch
{
    /// <summary>
    /// The change sets waiting to be ported into a workspace, and the one being ported now.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
    public class AcceptQueueDTO : Value
    {
        [DataMember(Name = "acceptQueue", Order = 1)]
        public ChangeSetSourceDTO[] AcceptQueue { get; set; }

        [DataMember(Name = "currentPatch", Order = 2)]
        public CurrentPatchDTO CurrentPatch { get; set; }
    }
}
