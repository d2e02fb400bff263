/*
 * Adds no members to ValueDTO, so its serialized form carries only what the base type defines.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.reports.dto;


namespace com.ibm.team.reports.dto
{
	[DataContract(Namespace="com.ibm.team.reports.dto")]
	public class NullValueDTO : ValueDTO
	{ 
					
		public NullValueDTO()
		{
		}
	}
}
