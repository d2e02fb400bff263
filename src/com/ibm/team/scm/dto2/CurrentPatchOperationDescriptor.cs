/*
 * Identifies one operation on a current patch by change id and change detail id, together with an
 * int kind and int flags.
 */
using com.ibm.team.repository.dtos;
using System;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class CurrentPatchOperationDescriptor : Value
    {
        [DataMember(Name = "changeId", Order = 1)]
        public string ChangeId { get; set; }
        [DataMember(Name = "changeDetailId", Order = 2)]
        public string ChangeDetailId { get; set; }
        [DataMember(Name = "kind", Order = 3)]
        public int Kind { get; set; }
        /// <summary>
        /// Kind and Flags are plain ints, so a value missing from the payload deserializes as 0.
        /// </summary>
        [DataMember(Name = "flags", Order = 4)]
        public int Flags { get; set; }
    }
}
