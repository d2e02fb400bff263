/*
 * Holds either a nested GenericQueryNode or a GenericAttributeValue argument. Both members are
 * serialized, and nothing in this type enforces that only one is set.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class SubQueryOrArgument : Value
	{ 
		[DataMember(Name="subquery", Order=1)]
		public GenericQueryNode Subquery
		{
			get;
			set;
		}
			
		[DataMember(Name="argument", Order=2)]
		public GenericAttributeValue Argument
		{
			get;
			set;
		}
					
		public SubQueryOrArgument()
		{
		}
	}
}
