/*
 * Pairs a string key with a VersionableChange, so a keyed collection of changes can travel as an
 * array, the same shape as PortChangeEntry.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class VersionableChangeEntry : Value
	{ 
		[DataMember(Name="key", Order=1)]
		public string Key
		{
			get;
			set;
		}
			
		[DataMember(Name="value", Order=2)]
		public VersionableChange Value
		{
			get;
			set;
		}
					
		public VersionableChangeEntry()
		{
		}
	}
}
