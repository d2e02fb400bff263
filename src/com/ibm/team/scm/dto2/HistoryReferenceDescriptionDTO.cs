/*
 * Describes a named history reference with its component states, an untyped reference object and a
 * date held as a long.
 */
using com.ibm.team.repository.dtos;
using System;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class HistoryReferenceDescriptionDTO : Value
    {
        [DataMember(Name = "name", Order = 1)]
        public string Name { get; set; }
        [DataMember(Name = "componentStates", Order = 2)]
        public ComponentState[] ComponentStates { get; set; }
        /// <summary>
        /// Typed as Object, so the data contract serializer can only handle a runtime type it
        /// knows; any other type makes serialization fail.
        /// </summary>
        [DataMember(Name = "reference", Order = 3)]
        public Object Reference { get; set; }
        [DataMember(Name = "date", Order = 4)]
        public long Date { get; set; }
    }
}
