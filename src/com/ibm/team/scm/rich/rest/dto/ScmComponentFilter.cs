/*
 * Filter value naming a component by item id together with an array of baseline item ids; the ids
 * are plain strings and are not checked for duplicates here.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmComponentFilter : Value
    {

        [DataMember(Name="componentItemId", Order=1)]
        public string ComponentItemId
        {
            get;
            set;
        }


        [DataMember(Name="baselineItemIds", Order=2)]
        public string[] BaselineItemIds
        {
            get;
            set;
        }

    }

}
