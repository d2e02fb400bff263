/*
 * Bundles a workspace, baseline and component handle with a group of versionable handles into one
 * serializable request value.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.filesystem.dto
{
    [DataContract(Namespace = "com.ibm.team.filesystem.dto")] 
	public class OverlapRequest : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "workspace", Order = 1)] 
		public com.ibm.team.scm.IWorkspaceHandle Workspace { get; set; }
		[DataMember(Name = "baseline", Order = 2)] 
		public com.ibm.team.scm.IBaselineHandle Baseline { get; set; }
		[DataMember(Name = "component", Order = 3)] 
		public com.ibm.team.scm.IComponentHandle Component { get; set; }
		/// <summary>
		/// Group is the only array member, and it stays null unless the caller assigns an array,
		/// even an empty one.
		/// </summary>
		[DataMember(Name = "group", Order = 4)] 
		public com.ibm.team.scm.IVersionableHandle[] Group { get; set; }
		
		public OverlapRequest() {}
	}
}
