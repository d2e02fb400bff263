/*
 * Stored query item: a name, description, Auditable owner, integer type and read-permission mode,
 * plus a QueryCriteria that holds the root of the filter tree. Through Criteria this item reaches
 * the QueryFilter types, which can nest by way of QueryFilterSet.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class QueryItem : SimpleItem
    {

        [DataMember(Name="name", Order=1)]
        public string Name
        {
            get;
            set;
        }


        [DataMember(Name="description", Order=2)]
        public string Description
        {
            get;
            set;
        }


        [DataMember(Name="owner", Order=3)]
        public Auditable Owner
        {
            get;
            set;
        }


        [DataMember(Name="type", Order=4)]
        public int Type
        {
            get;
            set;
        }


        [DataMember(Name="criteria", Order=5)]
        public QueryCriteria Criteria
        {
            get;
            set;
        }


        [DataMember(Name="customContext", Order=6)]
        public string CustomContext
        {
            get;
            set;
        }


        [DataMember(Name="readPermissionMode", Order=7)]
        public int ReadPermissionMode
        {
            get;
            set;
        }


        /// <summary>
        /// Carried separately from Name and set by whoever fills the object; nothing here derives
        /// it from Name, so the two can differ.
        /// </summary>
        [DataMember(Name="normalizedName", Order=8)]
        public string NormalizedName
        {
            get;
            set;
        }

    }

}
