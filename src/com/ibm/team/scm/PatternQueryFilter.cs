/*
 * Query filter holding a match pattern string and an integer match kind; the pattern is stored as
 * given and is not compiled or checked here.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class PatternQueryFilter : QueryFilter
    {

        [DataMember(Name="matchPattern", Order=1)]
        public string MatchPattern
        {
            get;
            set;
        }


        [DataMember(Name="matchKind", Order=2)]
        public int MatchKind
        {
            get;
            set;
        }

    }

}
