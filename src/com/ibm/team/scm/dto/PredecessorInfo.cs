/*
 * Records an item id string with two versionable handles, written in the order mergePredecessor
 * then predecessor. Any of the three may be null, since the empty constructor sets nothing.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.repository;
using com.ibm.team.scm.dto;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class PredecessorInfo : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="itemId", Order=1)] 
		public string ItemId { get; set; }

		[DataMember(Name="mergePredecessor", Order=2)] 
		public com.ibm.team.scm.IVersionableHandle MergePredecessor { get; set; }

		[DataMember(Name="predecessor", Order=3)] 
		public com.ibm.team.scm.IVersionableHandle Predecessor { get; set; }

		public PredecessorInfo() {}
	}
}
