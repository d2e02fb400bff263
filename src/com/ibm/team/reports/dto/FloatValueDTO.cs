/*
 * Holds one single-precision float as "value"; DoubleValueDTO uses the same wire name and layout
 * but with double precision.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.reports.dto;


namespace com.ibm.team.reports.dto
{
	[DataContract(Namespace="com.ibm.team.reports.dto")]
	public class FloatValueDTO : ValueDTO
	{ 
		[DataMember(Name="value", Order=1)]
		public float Value
		{
			get;
			set;
		}
					
		public FloatValueDTO()
		{
		}
	}
}
