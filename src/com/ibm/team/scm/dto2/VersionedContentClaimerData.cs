/*
 * Identifies one claimer of versioned content by an approximate path, a component name, a
 * versionable handle and a state id. This is the claimer type that
 * VersionedContentClaimedInMultipleItemsData holds.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class VersionedContentClaimerData : Value
	{ 
		[DataMember(Name="approximatePath", Order=1)]
		public string ApproximatePath
		{
			get;
			set;
		}
			
		[DataMember(Name="componentName", Order=2)]
		public string ComponentName
		{
			get;
			set;
		}
			
		[DataMember(Name="itemHandle", Order=3)]
		public IVersionableHandle ItemHandle
		{
			get;
			set;
		}
			
		[DataMember(Name="stateId", Order=4)]
		public string StateId
		{
			get;
			set;
		}
					
		public VersionedContentClaimerData()
		{
		}
	}
}
