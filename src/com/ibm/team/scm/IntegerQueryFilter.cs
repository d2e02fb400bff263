/*
 * Query filter that adds one integer value, serialized after the identifier inherited from
 * QueryFilter.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class IntegerQueryFilter : QueryFilter
    {

        [DataMember(Name="value", Order=1)]
        public int Value
        {
            get;
            set;
        }

    }

}
