/*
 * Describes one page request over lock entries. It gives a page size and page number, three string
 * offsets keyed by versionable, component and workspace, a direction string and a
 * ComponentEntryLockState.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class LockPageFetchDescriptor : Value
	{ 
		[DataMember(Name="pageSize", Order=1)]
		public int PageSize
		{
			get;
			set;
		}
			
		[DataMember(Name="pageToFetch", Order=2)]
		public int PageToFetch
		{
			get;
			set;
		}
			
		/// <summary>
		/// The three offsets are plain strings, so an unset offset deserializes as null. They
		/// serialize at Order 3 to 5, after the two page counters.
		/// </summary>
		[DataMember(Name="versionableOffset", Order=3)]
		public string VersionableOffset
		{
			get;
			set;
		}
			
		[DataMember(Name="componentOffset", Order=4)]
		public string ComponentOffset
		{
			get;
			set;
		}
			
		[DataMember(Name="workspaceOffset", Order=5)]
		public string WorkspaceOffset
		{
			get;
			set;
		}
			
		[DataMember(Name="fetchDirection", Order=6)]
		public string FetchDirection
		{
			get;
			set;
		}
			
		[DataMember(Name="componentEntryLockState", Order=7)]
		public ComponentEntryLockState ComponentEntryLockState
		{
			get;
			set;
		}
					
		public LockPageFetchDescriptor()
		{
		}
	}
}
