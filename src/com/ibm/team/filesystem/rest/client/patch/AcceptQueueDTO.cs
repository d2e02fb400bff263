/*
 * The current patch plus an array of ChangeSetSourceDTO entries. The array keeps the daemon's
 * order, and CurrentPatch stays null when the reply has no such member.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.rest.client.patch
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
    public class AcceptQueueDTO : Value
    {
        [DataMember(Name = "currentPatch", Order = 1)]
        public CurrentPatchDTO CurrentPatch { get; set; }

        [DataMember(Name = "acceptQueue", Order = 2)]
        public ChangeSetSourceDTO[] AcceptQueue { get; set; }
    }
}
