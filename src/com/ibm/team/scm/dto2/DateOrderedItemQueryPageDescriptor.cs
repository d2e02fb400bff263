/*
 * Adds an item id to the timestamp-based page descriptor it extends.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class DateOrderedItemQueryPageDescriptor : DateOrderedQueryPageDescriptor
    {
        /// <summary>
        /// Order 1 here doesn't clash with the base type's members, because data contract
        /// serializers write base-type members first.
        /// </summary>
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }
    }
}
