/*
 * Reports where one located change set was found, split across workspaces, snapshots and
 * baselines, with copy data alongside. Its three arrays mirror the three search targets of
 * LocateChangeSetCriteria.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class LocateChangeSetResult : Value
	{ 
		/// <summary>
		/// Held as a handle rather than a full ChangeSet, unlike
		/// LocateChangeSetsPortAwareSearchResult.
		/// </summary>
		[DataMember(Name="changeSet", Order=1)]
		public IChangeSetHandle ChangeSet
		{
			get;
			set;
		}
			
		[DataMember(Name="foundInWorkspaces", Order=2)]
		public IWorkspaceHandle[] FoundInWorkspaces
		{
			get;
			set;
		}
			
		[DataMember(Name="foundInSnapshots", Order=3)]
		public IBaselineSetHandle[] FoundInSnapshots
		{
			get;
			set;
		}
			
		[DataMember(Name="foundInBaselines", Order=4)]
		public Baseline[] FoundInBaselines
		{
			get;
			set;
		}
			
		[DataMember(Name="copyData", Order=5)]
		public ChangeSetCopyData CopyData
		{
			get;
			set;
		}
					
		public LocateChangeSetResult()
		{
		}
	}
}
