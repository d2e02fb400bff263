/*
 * Describes one baseline in sync data: two int ids, item ids and names for it and its predecessor,
 * its change sets and a creation date string.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")] 
	public class BaselineSyncDTO : com.ibm.team.repository.dtos.Value {
		/// <summary>
		/// The two int members, baselineId and id, are separate, and nothing in the type ties one
		/// to the other.
		/// </summary>
		[DataMember(Name = "baselineId", Order = 1)] 
		public int BaselineId { get; set; }
		[DataMember(Name = "baselineItemId", Order = 2)] 
		public string BaselineItemId { get; set; }
		[DataMember(Name = "baselineName", Order = 3)] 
		public string BaselineName { get; set; }
		[DataMember(Name = "changeSets", Order = 4)] 
		public com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO[] ChangeSets { get; set; }
		/// <summary>
		/// ChangeSetsResolved is kept apart from the ChangeSets array and defaults to false, and
		/// nothing here sets it from the array's contents.
		/// </summary>
		[DataMember(Name = "changeSetsResolved", Order = 5)] 
		public bool ChangeSetsResolved { get; set; }
		[DataMember(Name = "creationDate", Order = 6)] 
		public string CreationDate { get; set; }
		[DataMember(Name = "id", Order = 7)] 
		public int Id { get; set; }
		[DataMember(Name = "previousBaselineItemId", Order = 8)] 
		public string PreviousBaselineItemId { get; set; }
		[DataMember(Name = "previousBaselineName", Order = 9)] 
		public string PreviousBaselineName { get; set; }
		
		public BaselineSyncDTO() {}
	}
}
