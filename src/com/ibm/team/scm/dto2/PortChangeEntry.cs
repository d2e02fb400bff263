/*
 * Pairs a string key with a PortChange. This key-value shape lets a map of changes travel as an
 * array of entries.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class PortChangeEntry : Value
	{ 
		[DataMember(Name="key", Order=1)]
		public string Key
		{
			get;
			set;
		}
			
		[DataMember(Name="value", Order=2)]
		public PortChange Value
		{
			get;
			set;
		}
					
		public PortChangeEntry()
		{
		}
	}
}
