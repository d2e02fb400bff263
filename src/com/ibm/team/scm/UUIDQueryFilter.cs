/*
 * Query filter whose value is kept as a plain string; its format is not checked here.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class UUIDQueryFilter : QueryFilter
    {

        [DataMember(Name="value", Order=1)]
        public string Value
        {
            get;
            set;
        }

    }

}
