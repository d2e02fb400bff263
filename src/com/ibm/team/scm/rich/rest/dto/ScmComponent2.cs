/*
 * Extends the component with a read scope string and a readDefersTo handle, which serialize after
 * the six inherited members despite their Order values of 1 and 2.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmComponent2 : ScmComponent
    {
        [DataMember(Name = "readScope", Order = 1)]
        public String ReadScope { get; set; }
        [DataMember(Name = "readDefersTo", Order = 2)]
        public ScmHandle ReadDefersTo { get; set; }

        public ScmComponent2()
            : base()
        {
        }
    }
}
