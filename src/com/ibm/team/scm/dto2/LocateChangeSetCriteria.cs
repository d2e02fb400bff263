/*
 * Gathers the inputs of a change set search: which change sets to find, and which workspaces,
 * snapshots and baselines to look in, plus two boolean switches.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class LocateChangeSetCriteria : Value
	{ 
		[DataMember(Name="changeSetsToLocate", Order=1)]
		public IChangeSetHandle[] ChangeSetsToLocate
		{
			get;
			set;
		}
			
		[DataMember(Name="workspacesToSearch", Order=2)]
		public IWorkspaceHandle[] WorkspacesToSearch
		{
			get;
			set;
		}
			
		[DataMember(Name="snapshotsToSearch", Order=3)]
		public IBaselineSetHandle[] SnapshotsToSearch
		{
			get;
			set;
		}
			
		[DataMember(Name="baselinesToSearch", Order=4)]
		public Baseline[] BaselinesToSearch
		{
			get;
			set;
		}
			
		/// <summary>
		/// Both switches deserialize as false when they are absent from the payload, and arrays
		/// that are left out stay null rather than empty.
		/// </summary>
		[DataMember(Name="searchAllStreams", Order=5)]
		public bool SearchAllStreams
		{
			get;
			set;
		}
			
		[DataMember(Name="includeCopies", Order=6)]
		public bool IncludeCopies
		{
			get;
			set;
		}
					
		public LocateChangeSetCriteria()
		{
		}
	}
}
