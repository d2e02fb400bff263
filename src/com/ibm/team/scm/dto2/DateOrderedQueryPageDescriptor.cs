/*
 * Extends QueryPageDescriptor with a timestamp kept as a string, written after any members of the
 * base type.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class DateOrderedQueryPageDescriptor : QueryPageDescriptor
    {
        [DataMember(Name = "timestamp", Order = 1)]
        public string Timestamp { get; set; }
    }
}
