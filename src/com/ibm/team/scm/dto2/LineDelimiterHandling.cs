/*
 * Carries a single int of flags for line delimiter handling; a missing value reads as 0.
 */
using com.ibm.team.repository.dtos;
using System;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class LineDelimiterHandling : Value
    {
        [DataMember(Name = "flags", Order = 1)]
        public int Flags { get; set; }
    }
}
