/*
 * Holds an int of flags and a read context handle; VersionablePermissionsReport embeds this type
 * as the context for its item ids.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{

	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class PermissionContextProvider : Value
	{ 
		[DataMember(Name="flags", Order=1)]
		public int Flags
		{
			get;
			set;
		}
			
		[DataMember(Name="readContext", Order=2)]
		public IAuditableHandle ReadContext
		{
			get;
			set;
		}
					
		public PermissionContextProvider()
		{
		}
	}
}
