/*
 * Carries an array of Property values as customAttributes, matching BaselineCustomAttributesDTO
 * member for member while staying a distinct contract type.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.filesystem.rest.client.workspace
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.workspace")] 
	public class ComponentCustomAttributesDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "customAttributes", Order = 1)] 
		public com.ibm.team.scm.Property[] CustomAttributes { get; set; }
		
		public ComponentCustomAttributesDTO() {}
	}
}
