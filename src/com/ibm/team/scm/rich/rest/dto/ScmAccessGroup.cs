/*
 * Data contract holding an access group's name, description and group context id as plain strings;
 * the serializer writes them as name, description and groupContextId, in that order.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmAccessGroup : Value
    {
        [DataMember(Name = "name", Order = 1)]
        public String Name { get; set; }
        [DataMember(Name = "description", Order = 2)]
        public String Description { get; set; }
        [DataMember(Name = "groupContextId", Order = 3)]
        public String GroupContextId { get; set; }

        public ScmAccessGroup()
            : base()
        {
        }
    }
}
