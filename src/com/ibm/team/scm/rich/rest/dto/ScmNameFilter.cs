/*
 * Name filter used by ScmBaselineQueryCriteria: a pattern and a match kind, both strings, unlike
 * PatternQueryFilter, which stores its match kind as an int.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmNameFilter : Value
    {

        [DataMember(Name="pattern", Order=1)]
        public string Pattern
        {
            get;
            set;
        }


        [DataMember(Name="matchKind", Order=2)]
        public string MatchKind
        {
            get;
            set;
        }

    }

}
