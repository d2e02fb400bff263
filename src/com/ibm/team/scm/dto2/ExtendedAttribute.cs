/*
 * Holds one extended attribute keyed by AttributeKey, with the same value members as
 * CustomAttributeEntry.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ExtendedAttribute : Value
    {
        [DataMember(Name = "stringValue", Order = 1)]
        public string StringValue { get; set; }
        [DataMember(Name = "booleanValue", Order = 2)]
        public bool? BooleanValue { get; set; }
        [DataMember(Name = "timeValue", Order = 3)]
        public string TimeValue { get; set; }
        /// <summary>
        /// IntValue is non-nullable, so it is always written and reads as 0 when missing, unlike
        /// BooleanValue.
        /// </summary>
        [DataMember(Name = "intValue", Order = 4)]
        public int IntValue { get; set; }
        [DataMember(Name = "attributeKey", Order = 5)]
        public string AttributeKey { get; set; }
    }
}
