/*
 * Pairs a PageDescriptor with the PendingPort entries on that page, so the paging position and
 * total size travel together with the page's entries.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class PendingPortFetchedPage : Value
	{ 
		[DataMember(Name="pageDescriptor", Order=1)]
		public PageDescriptor PageDescriptor
		{
			get;
			set;
		}
			
		[DataMember(Name="pendingPorts", Order=2)]
		public PendingPort[] PendingPorts
		{
			get;
			set;
		}
					
		public PendingPortFetchedPage()
		{
		}
	}
}
