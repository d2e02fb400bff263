using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.changeset
{
    /// <summary>
    /// Result of a check-in: the ids of the change sets the changes went into.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.changeset")]
    public class CheckInResultDTO : Value
    {
        [DataMember(Name = "cancelled", Order = 1)]
        public bool Cancelled { get; set; }

        [DataMember(Name = "changeSetsCommitted", Order = 2)]
        public string[] ChangeSetsCommitted { get; set; }
    }
}
