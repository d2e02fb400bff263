/*
 * Value object describing stored content: a hash string, a 64-bit size, a predecessor hint string
 * and a versionable handle.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class VersionedContent : Value {

        /// <summary>
        /// Hash kept as text; this type does not compute it from any content.
        /// </summary>
        [DataMember(Name="stringHash", Order=1)]
        public string StringHash
        {
            get;
            set;
        }


        /// <summary>
        /// A long, so sizes beyond the int range fit.
        /// </summary>
        [DataMember(Name="size", Order=2)]
        public long Size
        {
            get;
            set;
        }


        [DataMember(Name="predecessorHint", Order=3)]
        public string PredecessorHint
        {
            get;
            set;
        }


        [DataMember(Name="originalContainingState", Order=4)]
        public IVersionableHandle OriginalContainingState
        {
            get;
            set;
        }

    }

}
