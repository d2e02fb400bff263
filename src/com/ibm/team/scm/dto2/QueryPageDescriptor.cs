/*
 * Holds only a maximum page size, the single paging member of this request, which defaults to zero
 * when absent.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class QueryPageDescriptor : Value
	{ 
		[DataMember(Name="maxPageSize", Order=1)]
		public int MaxPageSize
		{
			get;
			set;
		}
					
		public QueryPageDescriptor()
		{
		}
	}
}
