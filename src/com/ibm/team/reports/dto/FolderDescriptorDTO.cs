/*
 * Describes a report folder as eight serialized members: UUIDs held as plain strings, a name and
 * description, two boolean markers and a project area link. A folder points to its parent through
 * ParentUUID, so a flat list of folders can be rebuilt into a tree.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.reports.dto;


namespace com.ibm.team.reports.dto
{
	[DataContract(Namespace="com.ibm.team.reports.dto")]
	public class FolderDescriptorDTO : Value
	{ 
		[DataMember(Name="folderUUID", Order=1)]
		public string FolderUUID
		{
			get;
			set;
		}
			
		[DataMember(Name="name", Order=2)]
		public string Name
		{
			get;
			set;
		}
			
		[DataMember(Name="description", Order=3)]
		public string Description
		{
			get;
			set;
		}
			
		[DataMember(Name="parentUUID", Order=4)]
		public string ParentUUID
		{
			get;
			set;
		}
			
		[DataMember(Name="processAreaUUID", Order=5)]
		public string ProcessAreaUUID
		{
			get;
			set;
		}
			
		[DataMember(Name="shared", Order=6)]
		public bool Shared
		{
			get;
			set;
		}
			
		/// <summary>
		/// Inside this class the simple name System now binds to this bool, so any namespace
		/// reference in the class body needs global::System.
		/// </summary>
		[DataMember(Name="system", Order=7)]
		public bool System
		{
			get;
			set;
		}
			
		[DataMember(Name="projectAreaUUID", Order=8)]
		public string ProjectAreaUUID
		{
			get;
			set;
		}
					
		public FolderDescriptorDTO()
		{
		}
	}
}
