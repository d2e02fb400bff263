/*
 * Extends ScmConsolidatedItemChanges with two flags on whether the starting and ending states are
 * unique, and an array of merge state strings.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmConsolidatedItemChanges2 : ScmConsolidatedItemChanges
    {

        [DataMember(Name="hasUniqueStartingState", Order=1)]
        public bool HasUniqueStartingState
        {
            get;
            set;
        }


        [DataMember(Name="hasUniqueEndingState", Order=2)]
        public bool HasUniqueEndingState
        {
            get;
            set;
        }


        /// <summary>
        /// Plain strings; the MergeState value type is not used here.
        /// </summary>
        [DataMember(Name="mergeStates", Order=3)]
        public string[] MergeStates
        {
            get;
            set;
        }

    }

}
