/*
 * Empty data contract derived from Value; it declares no serialized members of its own.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;


namespace com.ibm.team.scm.dto {

    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ComponentOperationDescriptorOption : Value {
	}
}
