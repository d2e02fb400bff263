/*
 * Pairs an integer kind code with a component handle in a serialized report, and the Order values
 * put kind before component on the wire.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;


namespace com.ibm.team.scm.dto {

    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ComponentUpdateReport : Value {

        [DataMember(Name = "kind", Order = 1)]
        public int Kind { get; set; }

        [DataMember(Name = "component", Order = 2)]
        public IComponentHandle Component { get; set; }
	}
}
