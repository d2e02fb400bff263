/*
 * Four strings describing one link type, taken from the reply exactly as sent. The id, instance,
 * icon and label are independent members, and any missing one is left null.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.resource
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.resource")]
    public class FileLinkTypeDTO : Value
    {
        [DataMember(Name = "linkTypeID", Order = 1)]
        public string LinkTypeID { get; set; }

        [DataMember(Name = "linkTypeInstance", Order = 2)]
        public string LinkTypeInstance { get; set; }

        [DataMember(Name = "linkTypeIcon", Order = 3)]
        public string LinkTypeIcon { get; set; }

        [DataMember(Name = "linkTypeLabel", Order = 4)]
        public string LinkTypeLabel { get; set; }
    }
}
