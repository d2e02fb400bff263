/*
 * Describes a page of results: the maximum page size, the start index and total size as longs, a
 * sync time, and the workspace and component being paged over.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class PageDescriptor : Value
	{ 
		[DataMember(Name="maxPageSize", Order=1)]
		public int MaxPageSize
		{
			get;
			set;
		}
			
		/// <summary>
		/// The start index and total size are long while MaxPageSize is int, so totals beyond the
		/// int range still fit.
		/// </summary>
		[DataMember(Name="startIndex", Order=2)]
		public long StartIndex
		{
			get;
			set;
		}
			
		[DataMember(Name="totalSize", Order=3)]
		public long TotalSize
		{
			get;
			set;
		}
			
		[DataMember(Name="syncTime", Order=4)]
		public long SyncTime
		{
			get;
			set;
		}
			
		[DataMember(Name="workspace", Order=5)]
		public Workspace Workspace
		{
			get;
			set;
		}
			
		[DataMember(Name="component", Order=6)]
		public Component Component
		{
			get;
			set;
		}
					
		public PageDescriptor()
		{
		}
	}
}
