/*
 * Reports a content hash together with a total count of claimers and the data of one claimer.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class VersionedContentClaimedInMultipleItemsData : Value
	{ 
		[DataMember(Name="contentHash", Order=1)]
		public string ContentHash
		{
			get;
			set;
		}
			
		[DataMember(Name="totalClaimers", Order=2)]
		public int TotalClaimers
		{
			get;
			set;
		}
			
		/// <summary>
		/// Holds a single VersionedContentClaimerData, not an array, so the full count lives only
		/// in TotalClaimers.
		/// </summary>
		[DataMember(Name="claimerData", Order=3)]
		public VersionedContentClaimerData ClaimerData
		{
			get;
			set;
		}
					
		public VersionedContentClaimedInMultipleItemsData()
		{
		}
	}
}
