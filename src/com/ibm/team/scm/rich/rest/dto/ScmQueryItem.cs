/*
 * Data contract for a query item: name, ids, owner handle, read scope and readDefersTo handle,
 * result type, criteria and description, sent in declared order from name to description.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmQueryItem : Value
    {
        [DataMember(Name = "name", Order = 1)]
        public String Name { get; set; }
        [DataMember(Name = "itemId", Order = 2)]
        public String ItemId { get; set; }
        [DataMember(Name = "stateId", Order = 3)]
        public String StateId { get; set; }
        [DataMember(Name = "owner", Order = 4)]
        public ScmHandle Owner { get; set; }
        [DataMember(Name = "dateModified", Order = 5)]
        public String DateModified { get; set; }
        [DataMember(Name = "readScope", Order = 6)]
        public String ReadScope { get; set; }
        [DataMember(Name = "readDefersTo", Order = 7)]
        public ScmHandle ReadDefersTo { get; set; }
        [DataMember(Name = "resultType", Order = 8)]
        public String ResultType { get; set; }
        /// <summary>
        /// Typed as the base criteria class, so a derived criteria object such as the snapshot
        /// criteria serializes only if the serializer knows its type.
        /// </summary>
        [DataMember(Name = "criteria", Order = 9)]
        public ScmQueryCriteria Criteria { get; set; }
        [DataMember(Name = "description", Order = 10)]
        public String Description { get; set; }

        public ScmQueryItem()
            : base()
        {
        }
    }
}
