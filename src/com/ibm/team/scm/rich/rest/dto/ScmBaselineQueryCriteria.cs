/*
 * Baseline query criteria that extend the empty ScmQueryCriteria with a component item id, a name
 * filter, a creator item id, modified-after and modified-before strings, and custom attribute
 * filters. This type does not say how the fields combine or whether null means no filter.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmBaselineQueryCriteria : ScmQueryCriteria
    {

        [DataMember(Name="componentItemId", Order=1)]
        /* item id */ public string ComponentItemId
        {
            get;
            set;
        }


        [DataMember(Name="nameFilter", Order=2)]
        public ScmNameFilter NameFilter
        {
            get;
            set;
        }


        [DataMember(Name="creatorItemId", Order=3)]
        /* creator contributor item id */ public string CreatorItemId
        {
            get;
            set;
        }


        /// <summary>
        /// Kept as a string; no date parsing happens here, and nothing checks it against
        /// ModifiedBeforeFilter.
        /// </summary>
        [DataMember(Name="modifiedAfterFilter", Order=4)]
        public string ModifiedAfterFilter
        {
            get;
            set;
        }


        [DataMember(Name="modifiedBeforeFilter", Order=5)]
        public string ModifiedBeforeFilter
        {
            get;
            set;
        }


        [DataMember(Name="customAttributeFilters", Order=6)]
        public ScmCustomAttributeFilter[] CustomAttributeFilters
        {
            get;
            set;
        }

    }

}
