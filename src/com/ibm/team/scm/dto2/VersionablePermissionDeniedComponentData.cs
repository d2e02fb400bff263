/*
 * Lists versionable handles under one component handle. VersionablePermissionDeniedExceptionData
 * carries an array of these, with one group of denied versionables per entry.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class VersionablePermissionDeniedComponentData : Value
	{ 
		[DataMember(Name="component", Order=1)]
		public IComponentHandle Component
		{
			get;
			set;
		}
			
		[DataMember(Name="versionables", Order=2)]
		public IVersionableHandle[] Versionables
		{
			get;
			set;
		}
					
		public VersionablePermissionDeniedComponentData()
		{
		}
	}
}
