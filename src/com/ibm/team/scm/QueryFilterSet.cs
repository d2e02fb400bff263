/*
 * Filter that holds child filters, so filters can nest into a tree of any depth.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class QueryFilterSet : QueryFilter
    {

        [DataMember(Name="children", Order=1)]
        public QueryFilter[] Children
        {
            get;
            set;
        }

    }

}
