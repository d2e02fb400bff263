/*
 * Ties a workspace, baseline, component and versionable handle to a copy file area string and a
 * relative path, all serialized as one value.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.filesystem.dto
{
    [DataContract(Namespace = "com.ibm.team.filesystem.dto")] 
	public class SharePoint : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "workspace", Order = 1)] 
		public com.ibm.team.scm.IWorkspaceHandle Workspace { get; set; }
		[DataMember(Name = "baseline", Order = 2)] 
		public com.ibm.team.scm.IBaselineHandle Baseline { get; set; }
		[DataMember(Name = "component", Order = 3)] 
		public com.ibm.team.scm.IComponentHandle Component { get; set; }
		[DataMember(Name = "versionable", Order = 4)] 
		public com.ibm.team.scm.IVersionableHandle Versionable { get; set; }
		[DataMember(Name = "copyFileArea", Order = 5)] 
		public string CopyFileArea { get; set; }
		/// <summary>
		/// The relative path travels as an array of strings rather than one joined string, and a
		/// null array and an empty array are distinct values.
		/// </summary>
		[DataMember(Name = "relativePath", Order = 6)] 
		public string[] RelativePath { get; set; }
		
		public SharePoint() {}
	}
}
