using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto
{
    /// <summary>
    /// One page of item ids found by a query; HasMore tells whether another page follows.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.rest.dto")]
    public class ItemQueryPageDTO : com.ibm.team.repository.Virtual
    {
        [DataMember(Name = "resultItemIds", Order = 1)]
        public string[] ResultItemIds { get; set; }

        [DataMember(Name = "hasMore", Order = 2)]
        public bool HasMore { get; set; }
    }
}
