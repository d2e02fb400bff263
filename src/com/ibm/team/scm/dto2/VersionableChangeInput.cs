/*
 * Names a Versionable and its state ids before and after a change. It is a subset of what
 * VersionableChange carries, without flags, paths or details.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class VersionableChangeInput : Value
	{ 
		[DataMember(Name="versionable", Order=1)]
		public Versionable Versionable
		{
			get;
			set;
		}
			
		[DataMember(Name="beforeStateId", Order=2)]
		public string BeforeStateId
		{
			get;
			set;
		}
			
		[DataMember(Name="afterStateId", Order=3)]
		public string AfterStateId
		{
			get;
			set;
		}
					
		public VersionableChangeInput()
		{
		}
	}
}
