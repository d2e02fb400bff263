using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// A snapshot (baseline set).
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class BaselineSetDTO : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }

        [DataMember(Name = "name", Order = 2)]
        public string Name { get; set; }

        [DataMember(Name = "baselineItemIds", Order = 3)]
        public string[] BaselineItemIds { get; set; }
    }
}
