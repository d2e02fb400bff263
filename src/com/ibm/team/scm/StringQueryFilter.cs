/*
 * Query filter carrying one string value, written after the inherited identifier when serialized.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class StringQueryFilter : QueryFilter
    {

        [DataMember(Name="value", Order=1)]
        public string Value
        {
            get;
            set;
        }

    }

}
