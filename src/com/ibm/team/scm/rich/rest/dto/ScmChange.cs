/*
 * Data contract for one change: an integer change type, the before and after state ids as strings,
 * and a handle to the changed item.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmChange : Value
    {
        /// <summary>
        /// Plain int with no enum mapping here; a missing changeType deserializes as 0.
        /// </summary>
        [DataMember(Name = "changeType", Order = 1)]
        public int ChangeType { get; set; }
        [DataMember(Name = "beforeStateId", Order = 2)]
        public String BeforeStateId { get; set; }
        [DataMember(Name = "afterStateId", Order = 3)]
        public String AfterStateId { get; set; }
        [DataMember(Name = "item", Order = 4)]
        public ScmHandle Item { get; set; }

        public ScmChange()
            : base()
        {
        }
    }
}
