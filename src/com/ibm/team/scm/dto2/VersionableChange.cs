/*
 * Describes a change to one Versionable. It holds flags and a resolved marker, the before, after
 * and configuration state ids, a name and parent path, the ids of child changes, one dependency id
 * and the detailed changes.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{

	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class VersionableChange : Value
	{ 
		[DataMember(Name="flags", Order=1)]
		public int Flags
		{
			get;
			set;
		}
			
		[DataMember(Name="resolved", Order=2)]
		public bool Resolved
		{
			get;
			set;
		}
			
		[DataMember(Name="versionable", Order=3)]
		public Versionable Versionable
		{
			get;
			set;
		}
			
		[DataMember(Name="beforeStateId", Order=4)]
		public string BeforeStateId
		{
			get;
			set;
		}
			
		[DataMember(Name="afterStateId", Order=5)]
		public string AfterStateId
		{
			get;
			set;
		}
			
		[DataMember(Name="configurationStateId", Order=6)]
		public string ConfigurationStateId
		{
			get;
			set;
		}
			
		[DataMember(Name="name", Order=7)]
		public string Name
		{
			get;
			set;
		}
			
		/// <summary>
		/// Fully qualified because NameItemPair lives in com.ibm.team.scm.dto, which this file does
		/// not import.
		/// </summary>
		[DataMember(Name="parentPath", Order=8)]
		public com.ibm.team.scm.dto.NameItemPair[] ParentPath
		{
			get;
			set;
		}
			
		/// <summary>
		/// Child changes and the dependency are referred to by string id, not by nested
		/// VersionableChange objects.
		/// </summary>
		[DataMember(Name="childChanges", Order=9)]
		public string[] ChildChanges
		{
			get;
			set;
		}
			
		[DataMember(Name="dependsOnId", Order=10)]
		public string DependsOnId
		{
			get;
			set;
		}
			
		[DataMember(Name="detailedChanges", Order=11)]
		public ChangeDetailEntry[] DetailedChanges
		{
			get;
			set;
		}
					
		public VersionableChange()
		{
		}
	}
}
