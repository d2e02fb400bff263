/*
 * Describes a range whose start and end bounds are strings, each paired with a flag saying whether
 * that bound is included. Flags that are not set default to false, so both bounds are then
 * exclusive.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class DateRange : Value
    {
        [DataMember(Name = "start", Order = 1)]
        public string Start { get; set; }

        [DataMember(Name = "startInclusive", Order = 2)]
        public bool StartInclusive { get; set; }

        [DataMember(Name = "end", Order = 3)]
        public string End { get; set; }

        [DataMember(Name = "endInclusive", Order = 4)]
        public bool EndInclusive { get; set; }
    }
}
