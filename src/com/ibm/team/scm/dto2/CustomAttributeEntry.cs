/*
 * Holds one named custom attribute whose value may be a string, a nullable bool, a time string or
 * an int.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class CustomAttributeEntry : Value
    {
        [DataMember(Name = "stringValue", Order = 1)]
        public string StringValue { get; set; }
        /// <summary>
        /// Only the bool is nullable. An unset bool can therefore be told apart from false, while
        /// an unset IntValue always looks like 0.
        /// </summary>
        [DataMember(Name = "booleanValue", Order = 2)]
        public bool? BooleanValue { get; set; }
        [DataMember(Name = "timeValue", Order = 3)]
        public string TimeValue { get; set; }
        [DataMember(Name = "intValue", Order = 4)]
        public int IntValue { get; set; }
        [DataMember(Name = "attributeName", Order = 5)]
        public string AttributeName { get; set; }
    }
}
