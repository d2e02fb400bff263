/*
 * Wraps one PortSource and is the element type that PendingPortFetchedPage pages through alongside
 * a PageDescriptor.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class PendingPort : Value
	{ 
		[DataMember(Name="source", Order=1)]
		public PortSource Source
		{
			get;
			set;
		}
					
		public PendingPort()
		{
		}
	}
}
