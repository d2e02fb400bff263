/*
 * Pairs a PermissionContextProvider with an array of item ids, which are given as plain strings
 * rather than handles.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class VersionablePermissionsReport : Value
	{ 
		[DataMember(Name="context", Order=1)]
		public PermissionContextProvider Context
		{
			get;
			set;
		}
			
		[DataMember(Name="itemsIds", Order=2)]
		public string[] ItemsIds
		{
			get;
			set;
		}
					
		public VersionablePermissionsReport()
		{
		}
	}
}
