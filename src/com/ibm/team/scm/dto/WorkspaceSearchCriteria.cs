/*
 * Collects the filters of a workspace search: a kind, name and owner-name NameFilters, a date
 * range, a flow filter, owner handles, read scopes, custom attribute filters and a component
 * filter. It also carries two flags, nameUnion and oldestFirst.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class WorkspaceSearchCriteria : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "kind", Order = 1)]
		public com.ibm.team.scm.dto.WorkspaceEnum Kind { get; set; }
		
		/// <summary>
		/// Members prefixed optional are references that stay null unless set, and the two bools
		/// default to false.
		/// </summary>
		[DataMember(Name = "optionalNameFilter", Order = 2)]
		public com.ibm.team.scm.dto.NameFilter OptionalNameFilter { get; set; }
		
		[DataMember(Name = "optionalDateRange", Order = 3)]
		public com.ibm.team.scm.dto.DateRange OptionalDateRange { get; set; }
		
		[DataMember(Name = "optionalFlowFilter", Order = 4)]
		public com.ibm.team.scm.dto.FlowFilter OptionalFlowFilter { get; set; }
		
		[DataMember(Name = "optionalOwnerFilters", Order = 5)]
		public com.ibm.team.repository.IAuditableHandle[] OptionalOwnerFilters { get; set; }
		
		[DataMember(Name = "optionalOwnerNameFilter", Order = 6)]
		public com.ibm.team.scm.dto.NameFilter OptionalOwnerNameFilter { get; set; }
		
		[DataMember(Name = "nameUnion", Order = 7)]
		public bool NameUnion { get; set; }
		
		[DataMember(Name = "oldestFirst", Order = 8)]
		public bool OldestFirst { get; set; }
		
		/// <summary>
		/// Because this is typed as object, each element's runtime type must be known to the
		/// serializer before it can be written or read.
		/// </summary>
		[DataMember(Name = "optionalReadScopeFilters", Order = 9)]
		public object[] OptionalReadScopeFilters { get; set; }
		
		[DataMember(Name = "optionalCustomAttributeFilters", Order = 10)]
		public com.ibm.team.scm.dto2.CustomAttributeSearchFilter[] OptionalCustomAttributeFilters { get; set; }
		
		[DataMember(Name = "optionalComponentFilter", Order = 11)]
		public com.ibm.team.scm.dto2.ComponentFilter OptionalComponentFilter { get; set; }
		
		public WorkspaceSearchCriteria() { }
	}
}
