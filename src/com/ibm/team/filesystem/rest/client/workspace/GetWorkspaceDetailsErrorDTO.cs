/*
 * Describes one error as four strings: a message plus a repository id, a repository URL and a
 * workspace id.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.workspace
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.workspace")] 
	public class GetWorkspaceDetailsErrorDTO : com.ibm.team.repository.dtos.Value {
		/// <summary>
		/// All four are String, the same type as string, and any of them is null when not set.
		/// </summary>
		[DataMember(Name = "message", Order = 1)] 
		public String Message { get; set; }
		[DataMember(Name = "repositoryId", Order = 2)] 
		public String RepositoryId { get; set; }
		[DataMember(Name = "repositoryUrl", Order = 3)] 
		public String RepositoryUrl { get; set; }
		[DataMember(Name = "workspaceId", Order = 4)] 
		public String WorkspaceId { get; set; }
		
		public GetWorkspaceDetailsErrorDTO() {}
	}
}
