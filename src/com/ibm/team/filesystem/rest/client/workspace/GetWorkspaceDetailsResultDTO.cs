/*
 * Returns workspace details and errors side by side as two separate arrays, one of
 * WorkspaceDetailsDTO and one of GetWorkspaceDetailsErrorDTO.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.workspace
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.workspace")] 
	public class GetWorkspaceDetailsResultDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "workspaceDetails", Order = 1)] 
		public com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO[] WorkspaceDetails { get; set; }
		/// <summary>
		/// Nothing here links an error to a details entry by index, and each error carries its own
		/// repository and workspace ids.
		/// </summary>
		[DataMember(Name = "errors", Order = 2)] 
		public com.ibm.team.filesystem.rest.client.workspace.GetWorkspaceDetailsErrorDTO[] Errors { get; set; }
		
		public GetWorkspaceDetailsResultDTO() {}
	}
}
