/*
 * Value object wrapping one free-text detail string, written under the wire name detail.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class MergeDetail : Value {

        [DataMember(Name="detail", Order=1)]
        public string Detail
        {
            get;
            set;
        }

    }

}
