/*
 * Wraps one root QueryFilter; putting a QueryFilterSet here lets a single criteria object hold
 * nested filters.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class QueryCriteria : Value {

        [DataMember(Name="query", Order=1)]
        public QueryFilter Query
        {
            get;
            set;
        }

    }

}
