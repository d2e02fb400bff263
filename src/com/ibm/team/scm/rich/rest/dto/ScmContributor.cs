/*
 * Data contract for a contributor record: item id, user id, name, email address and a modification
 * date, all kept as strings with no parsing or validation in this class.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmContributor : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public String ItemId { get; set; }
        [DataMember(Name = "userId", Order = 2)]
        public String UserId { get; set; }
        [DataMember(Name = "name", Order = 3)]
        public String Name { get; set; }
        [DataMember(Name = "emailAddress", Order = 4)]
        public String EmailAddress { get; set; }
        [DataMember(Name = "dateModified", Order = 5)]
        public String DateModified { get; set; }

        public ScmContributor()
            : base()
        {
        }
    }
}
