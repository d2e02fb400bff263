/*
 * Pairs an attribute name with a string value for searching. Unlike CustomAttributeEntry, it
 * carries only the string form of a value.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class CustomAttributeSearchFilter : Value
    {
        [DataMember(Name = "attributeName", Order = 1)]
        public string AttributeName { get; set; }
        [DataMember(Name = "stringValue", Order = 2)]
        public string StringValue { get; set; }
    }
}
