/*
 * Records one baseline as a BaselineDTO together with a delivering item id string and a delivery
 * date held as a long.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")] 
	public class BaselineHistoryEntryDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "baseline", Order = 1)] 
		public com.ibm.team.filesystem.rest.client.core.BaselineDTO Baseline { get; set; }
		[DataMember(Name = "deliveredByItemId", Order = 2)] 
		public string DeliveredByItemId { get; set; }
		/// <summary>
		/// DeliveryDate is a plain long that stays 0 when not set.
		/// </summary>
		[DataMember(Name = "deliveryDate", Order = 3)] 
		public long DeliveryDate { get; set; }
		
		public BaselineHistoryEntryDTO() {}
	}
}
