/*
 * Describes a subcomponent in sync data by item id, name, change type string, an int id and three
 * status flags.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")] 
	public class SubComponentSyncDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "itemId", Order = 1)] 
		public string ItemId { get; set; }
		[DataMember(Name = "name", Order = 2)] 
		public string Name { get; set; }
		[DataMember(Name = "changeType", Order = 3)] 
		public string ChangeType { get; set; }
		/// <summary>
		/// The three flags default to false, so an entry that never has them set reads as
		/// accessible, in a workspace or stream, and not loaded.
		/// </summary>
		[DataMember(Name = "isInaccessible", Order = 4)] 
		public bool IsInaccessible { get; set; }
		[DataMember(Name = "isNotInWorkspaceOrStream", Order = 5)] 
		public bool IsNotInWorkspaceOrStream { get; set; }
		[DataMember(Name = "isLoaded", Order = 6)] 
		public bool IsLoaded { get; set; }
		[DataMember(Name = "id", Order = 7)] 
		public int Id { get; set; }
		
		public SubComponentSyncDTO() {}
	}
}
