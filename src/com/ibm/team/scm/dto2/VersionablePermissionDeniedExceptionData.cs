/*
 * Carries the data for a permission denial on versionables: a SubtreeRoots marker, per-component
 * groups of versionables, an Aml string, a managed item context and a repository id.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class VersionablePermissionDeniedExceptionData : Value
	{ 
		[DataMember(Name="subtreeRoots", Order=1)]
		public bool SubtreeRoots
		{
			get;
			set;
		}
			
		/// <summary>
		/// Each entry groups the affected versionables under their component.
		/// </summary>
		[DataMember(Name="componentData", Order=2)]
		public VersionablePermissionDeniedComponentData[] ComponentData
		{
			get;
			set;
		}
			
		[DataMember(Name="aml", Order=3)]
		public string Aml
		{
			get;
			set;
		}
			
		[DataMember(Name="context", Order=4)]
		public IManagedItemHandle Context
		{
			get;
			set;
		}
			
		[DataMember(Name="repoId", Order=5)]
		public string RepoId
		{
			get;
			set;
		}
					
		public VersionablePermissionDeniedExceptionData()
		{
		}
	}
}
