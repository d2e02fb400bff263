/*
 * Asks for one page by a maximum count, a page number and a page offset. All three are 32-bit ints
 * that default to zero when absent.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class PagedFetchDescriptor : Value
	{ 
		[DataMember(Name="maxToFetch", Order=1)]
		public int MaxToFetch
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
			
		[DataMember(Name="pageOffset", Order=3)]
		public int PageOffset
		{
			get;
			set;
		}
					
		public PagedFetchDescriptor()
		{
		}
	}
}
