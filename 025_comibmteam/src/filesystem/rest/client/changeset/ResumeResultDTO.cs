using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.changeset
{
    /// <summary>
    /// Result of suspending or resuming change sets.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.changeset")]
    public class ResumeResultDTO : Value
    {
        [DataMember(Name = "cancelled", Order = 1)]
        public bool Cancelled { get; set; }
    }
}
