/*
 * Wraps one 64-bit long under the wire name "value", matching IntegerValueDTO's layout but with
 * the wider range.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.reports.dto;


namespace com.ibm.team.reports.dto
{
	[DataContract(Namespace="com.ibm.team.reports.dto")]
	public class LongValueDTO : ValueDTO
	{ 
		[DataMember(Name="value", Order=1)]
		public long Value
		{
			get;
			set;
		}
					
		public LongValueDTO()
		{
		}
	}
}
