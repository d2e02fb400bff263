/*
 * Groups, for one component, its keyed equivalents entries and two arrays of change sets. The
 * arrays are written in the declared Order, under the attribute names rather than the property
 * names.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ComponentEquivalentsEntry : Value
    {
        [DataMember(Name = "component", Order = 1)]
        public Component Component { get; set; }
        /// <summary>
        /// Each element is a key/value pair holding an EquivalentsSet of ids, so this array acts as
        /// a keyed list.
        /// </summary>
        [DataMember(Name = "equivalents", Order = 2)]
        public EquivalentsEntry[] Equivalents { get; set; }
        [DataMember(Name = "outgoingChangeSets", Order = 3)]
        public ChangeSet[] OutgoingChangeSets { get; set; }
        [DataMember(Name = "incomingChangeSets", Order = 4)]
        public ChangeSet[] IncomingChangeSets { get; set; }
    }
}
