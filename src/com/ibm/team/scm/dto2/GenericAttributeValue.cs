/*
 * Holds one attribute value in any of several typed slots: string, nullable bool, time string,
 * int, uuid string, identifier string or item handle.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class GenericAttributeValue : Value
    {
        [DataMember(Name = "stringValue", Order = 1)]
        public string StringValue { get; set; }
        [DataMember(Name = "booleanValue", Order = 2)]
        public bool? BooleanValue { get; set; }
        [DataMember(Name = "timeValue", Order = 3)]
        public string TimeValue { get; set; }
        /// <summary>
        /// IntValue is the only non-nullable slot, so it is always serialized, as 0 when unused.
        /// This member alone can't show whether the value was unused or zero.
        /// </summary>
        [DataMember(Name = "intValue", Order = 4)]
        public int IntValue { get; set; }
        [DataMember(Name = "uuidValue", Order = 5)]
        public string UuidValue { get; set; }
        [DataMember(Name = "identifierValue", Order = 6)]
        public string IdentifierValue { get; set; }
        [DataMember(Name = "itemHandleValue", Order = 7)]
        public com.ibm.team.repository.Item ItemHandleValue { get; set; }
    }
}
