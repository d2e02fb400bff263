/*
 * Value object pairing a state string with an integer kind; this type gives the kind codes no
 * meaning and checks neither field.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class MergeState : Value {

        [DataMember(Name="state", Order=1)]
        public string State
        {
            get;
            set;
        }


        [DataMember(Name="kind", Order=2)]
        public int Kind
        {
            get;
            set;
        }

    }

}
