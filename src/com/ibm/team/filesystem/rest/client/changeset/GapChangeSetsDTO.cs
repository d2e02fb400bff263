using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.changeset
{
    /// <summary>Daemon reply: the change sets that leave a gap in a component when accepted.</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.changeset")]
    public class GapChangeSetsDTO : Value
    {
        [DataMember(Name = "changeSetItemIds", Order = 1)]
        public string[] ChangeSetItemIds { get; set; }
    }
}
