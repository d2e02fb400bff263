/*
 * Base of the filter types in this package; its identifier is serialized before any member that a
 * subclass adds.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class QueryFilter : Value {

        [DataMember(Name="identifier", Order=1)]
        public string Identifier
        {
            get;
            set;
        }

    }

}
