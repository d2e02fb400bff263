/*
 * Declares no members; PendingPort and PortData both use it as their source type.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class PortSource : Value
	{ 
					
		public PortSource()
		{
		}
	}
}
