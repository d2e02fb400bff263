/*
 * Declares no members of its own and is the base type that LogicalOperatorDTO extends to build
 * filter trees.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.reports.dto;


namespace com.ibm.team.reports.dto
{
	[DataContract(Namespace="com.ibm.team.reports.dto")]
	public class FilterDTO : Value
	{ 
					
		public FilterDTO()
		{
		}
	}
}
