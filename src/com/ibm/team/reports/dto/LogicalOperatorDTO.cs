/*
 * Combines FilterDTO operands under an operator string. Each operand is itself a FilterDTO, so one
 * node can nest others to form a filter tree of any depth.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.reports.dto;


namespace com.ibm.team.reports.dto
{
	[DataContract(Namespace="com.ibm.team.reports.dto")]
	public class LogicalOperatorDTO : FilterDTO
	{ 
		[DataMember(Name="operator", Order=1)]
		public string Operator
		{
			get;
			set;
		}
			
		[DataMember(Name="operands", Order=2)]
		public FilterDTO[] Operands
		{
			get;
			set;
		}
					
		public LogicalOperatorDTO()
		{
		}
	}
}
