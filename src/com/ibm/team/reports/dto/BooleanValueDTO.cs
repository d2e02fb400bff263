/*
 * Carries a single boolean under the wire name "value" as a ValueDTO subtype in the reports data
 * contract namespace.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.reports.dto;


namespace com.ibm.team.reports.dto
{
	[DataContract(Namespace="com.ibm.team.reports.dto")]
	public class BooleanValueDTO : ValueDTO
	{ 
		[DataMember(Name="value", Order=1)]
		public bool Value
		{
			get;
			set;
		}
					
		public BooleanValueDTO()
		{
		}
	}
}
