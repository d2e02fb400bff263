/*
 * Wraps one 32-bit int under the wire name "value"; LongValueDTO has the same layout with a 64-bit
 * range.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.reports.dto;


namespace com.ibm.team.reports.dto
{
	[DataContract(Namespace="com.ibm.team.reports.dto")]
	public class IntegerValueDTO : ValueDTO
	{ 
		[DataMember(Name="value", Order=1)]
		public int Value
		{
			get;
			set;
		}
					
		public IntegerValueDTO()
		{
		}
	}
}
