/*
 * Bundles the settings for a new workspace configuration: an int of flags, a proposed name, an
 * Auditable read context and a source Workspace exposed as Stream.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{

	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class NewWorkspaceConfigurationData : Value
	{ 
		/// <summary>
		/// Travels as a raw int; this type does not define what the individual bits mean.
		/// </summary>
		[DataMember(Name="flags", Order=1)]
		public int Flags
		{
			get;
			set;
		}
			
		[DataMember(Name="proposedName", Order=2)]
		public string ProposedName
		{
			get;
			set;
		}
			
		[DataMember(Name="readContext", Order=3)]
		public Auditable ReadContext
		{
			get;
			set;
		}
			
		[DataMember(Name="stream", Order=4)]
		public Workspace Stream
		{
			get;
			set;
		}
					
		public NewWorkspaceConfigurationData()
		{
		}
	}
}
