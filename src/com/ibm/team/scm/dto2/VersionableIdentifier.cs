/*
 * Holds a short and a long form of a version id as two strings; nothing in this type relates the
 * two or checks either one.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class VersionableIdentifier : Value
	{ 
		[DataMember(Name="shortVersionId", Order=1)]
		public string ShortVersionId
		{
			get;
			set;
		}
			
		[DataMember(Name="longVersionId", Order=2)]
		public string LongVersionId
		{
			get;
			set;
		}
					
		public VersionableIdentifier()
		{
		}
	}
}
