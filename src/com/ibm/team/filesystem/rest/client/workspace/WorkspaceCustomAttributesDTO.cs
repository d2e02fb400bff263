/*
 * Pairs one WorkspaceDetailsDTO with an array of Property values, the same customAttributes member
 * that the baseline and component variants carry on its own.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.filesystem.rest.client.workspace
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.workspace")] 
	public class WorkspaceCustomAttributesDTO : com.ibm.team.repository.dtos.Value {
		/// <summary>
		/// Workspace comes first at Order 1, so customAttributes is Order 2 here but Order 1 in
		/// those variants.
		/// </summary>
		[DataMember(Name = "workspace", Order = 1)] 
		public com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO Workspace { get; set; }
		[DataMember(Name = "customAttributes", Order = 2)] 
		public com.ibm.team.scm.Property[] CustomAttributes { get; set; }
		
		public WorkspaceCustomAttributesDTO() {}
	}
}
