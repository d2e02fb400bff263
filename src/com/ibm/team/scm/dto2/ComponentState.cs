/*
 * Pairs a component with its change history and a basis baseline. Renaming the properties does not
 * change the wire names, which are fixed by the DataMember attributes.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ComponentState : Value
    {
        [DataMember(Name = "component", Order = 1)]
        public Component Component { get; set; }
        [DataMember(Name = "changeHistory", Order = 2)]
        public ChangeHistory ChangeHistory { get; set; }
        [DataMember(Name = "basis", Order = 3)]
        public Baseline Basis { get; set; }
    }
}
