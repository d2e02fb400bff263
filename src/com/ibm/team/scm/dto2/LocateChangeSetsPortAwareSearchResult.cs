/*
 * Returns a located change set together with its port data and the workspaces and snapshots that
 * hold it, using full item types rather than handles.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class LocateChangeSetsPortAwareSearchResult : Value
	{ 
		[DataMember(Name="changeSet", Order=1)]
		public ChangeSet ChangeSet
		{
			get;
			set;
		}
			
		[DataMember(Name="portData", Order=2)]
		public PortData PortData
		{
			get;
			set;
		}
			
		[DataMember(Name="foundInWorkspaces", Order=3)]
		public Workspace[] FoundInWorkspaces
		{
			get;
			set;
		}
			
		[DataMember(Name="foundInSnapshots", Order=4)]
		public BaselineSet[] FoundInSnapshots
		{
			get;
			set;
		}
			
		/// <summary>
		/// Lists equivalent change sets as EquivalentChangeSetResult entries; this type has no
		/// baseline array, unlike LocateChangeSetResult.
		/// </summary>
		[DataMember(Name="equivalentChangeSets", Order=5)]
		public EquivalentChangeSetResult[] EquivalentChangeSets
		{
			get;
			set;
		}
					
		public LocateChangeSetsPortAwareSearchResult()
		{
		}
	}
}
