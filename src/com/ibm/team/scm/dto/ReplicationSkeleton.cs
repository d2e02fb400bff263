/*
 * Bundles three arrays of repository handles, split by handle kind, with a LiveDataCollection,
 * history graph nodes as strings and a component configuration string.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ReplicationSkeleton : com.ibm.team.repository.dtos.Value {
		/// <summary>
		/// The three handle arrays are independent of each other. Any of them may be null or empty,
		/// and this class does not compare their lengths.
		/// </summary>
		[DataMember(Name = "unmanagedItemHandles", Order = 1)]
		public com.ibm.team.repository.IUnmanagedItemHandle[] UnmanagedItemHandles { get; set; }
		
		[DataMember(Name = "simpleItemHandles", Order = 2)]
		public com.ibm.team.repository.ISimpleItemHandle[] SimpleItemHandles { get; set; }
		
		[DataMember(Name = "auditableItemHandles", Order = 3)]
		public com.ibm.team.repository.IAuditableHandle[] AuditableItemHandles { get; set; }
		
		[DataMember(Name = "liveData", Order = 4)]
		public com.ibm.team.scm.dto.LiveDataCollection LiveData { get; set; }
		
		/// <summary>
		/// Node data is kept as plain strings, and this class does not parse them.
		/// </summary>
		[DataMember(Name = "historyGraphNodes", Order = 5)]
		public string[] HistoryGraphNodes { get; set; }
		
		[DataMember(Name = "componentConfiguration", Order = 6)]
		public string ComponentConfiguration { get; set; }
		
		public ReplicationSkeleton() { }
	}
}
