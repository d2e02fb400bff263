/*
 * Groups a port id with two PortSource values, the current Source and an OriginalSource, so that
 * both survive serialization. LocateChangeSetsPortAwareSearchResult carries one of these.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class PortData : Value
	{ 
		[DataMember(Name="portId", Order=1)]
		public string PortId
		{
			get;
			set;
		}
			
		[DataMember(Name="source", Order=2)]
		public PortSource Source
		{
			get;
			set;
		}
			
		[DataMember(Name="originalSource", Order=3)]
		public PortSource OriginalSource
		{
			get;
			set;
		}
					
		public PortData()
		{
		}
	}
}
