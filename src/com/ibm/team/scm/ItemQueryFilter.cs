/*
 * Query filter that carries an array of Item objects alongside the identifier inherited from
 * QueryFilter.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class ItemQueryFilter : QueryFilter
    {

        [DataMember(Name="items", Order=1)]
        public Item[] Items
        {
            get;
            set;
        }

    }

}
