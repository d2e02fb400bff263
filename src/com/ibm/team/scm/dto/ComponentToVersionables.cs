using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;


namespace com.ibm.team.scm.dto {

    /// <summary>
    /// Groups versionables under the component that owns them. Callers must not rely on the order
    /// of Items.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ComponentToVersionables : Value {

        /// <summary>
        ///  Not guaranteed to be in any particular order.
        /// </summary>

        [DataMember(Name = "items", Order = 1)]
        public IVersionableHandle[] Items { get; set; }

        /// <summary>
        /// The owning component, shared by every entry in Items.
        /// </summary>
        [DataMember(Name = "component", Order = 2)]
        public IComponentHandle Component { get; set; }
	}
}
