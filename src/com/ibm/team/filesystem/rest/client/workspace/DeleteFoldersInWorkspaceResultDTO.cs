/*
 * Reports a folder delete outcome as a cancelled flag, an array of out-of-sync shares and an
 * optional sandbox update dilemma.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.workspace
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.workspace")] 
	public class DeleteFoldersInWorkspaceResultDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "cancelled", Order = 1)] 
		public bool Cancelled { get; set; }
		[DataMember(Name = "outOfSyncShares", Order = 2)] 
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
		/// <summary>
		/// Unlike the move and put results, this type carries only the sandbox update dilemma and
		/// has no commit or update dilemmas.
		/// </summary>
		[DataMember(Name = "sandboxUpdateDilemma", Order = 3)] 
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
		
		public DeleteFoldersInWorkspaceResultDTO() {}
	}
}
