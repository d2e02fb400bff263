/*
 * Data contract pairing an array of full access group objects with a separate string array sent as
 * unreadableAccessGroups; either array stays null when its member is absent from the payload.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmAccessGroupList : Value
    {
        [DataMember(Name = "accessGroups", Order = 1)]
        public ScmAccessGroup[] AccessGroups { get; set; }
        [DataMember(Name = "unreadableAccessGroups", Order = 2)]
        public String[] UnreadableAccessGroups { get; set; }

        public ScmAccessGroupList()
            : base()
        {
        }
    }
}
