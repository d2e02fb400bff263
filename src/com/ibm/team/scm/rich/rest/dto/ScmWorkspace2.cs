/*
 * Extends the workspace contract with a read scope, a readDefersTo handle and a lock owner string,
 * serialized after the inherited members whatever their Order values.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmWorkspace2 : ScmWorkspace
    {
        [DataMember(Name = "readScope", Order = 1)]
        public String ReadScope { get; set; }
        [DataMember(Name = "readDefersTo", Order = 2)]
        public ScmHandle ReadDefersTo { get; set; }
        [DataMember(Name = "lockOwner", Order = 3)]
        public String LockOwner { get; set; }

        public ScmWorkspace2()
            : base()
        {
        }
    }
}
