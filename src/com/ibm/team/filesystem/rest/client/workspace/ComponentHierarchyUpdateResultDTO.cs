/*
 * Reports one affected change set item id and an array of updated child item ids, all as plain
 * strings.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.workspace
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.workspace")] 
	public class ComponentHierarchyUpdateResultDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "affectedChangeSetItemId", Order = 1)] 
		public string AffectedChangeSetItemId { get; set; }
		/// <summary>
		/// An unset array is null, which is not the same as an empty list of children.
		/// </summary>
		[DataMember(Name = "updatedChildrenItemIds", Order = 2)] 
		public string[] UpdatedChildrenItemIds { get; set; }
		
		public ComponentHierarchyUpdateResultDTO() {}
	}
}
