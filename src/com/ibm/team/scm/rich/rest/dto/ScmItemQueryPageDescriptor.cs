/*
 * Page position for item queries: a last timestamp kept as a string and a page size;
 * ScmItemQueryResult returns one of these as its next page.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmItemQueryPageDescriptor : Value
    {

        [DataMember(Name="lastTimestamp", Order=1)]
        public string LastTimestamp
        {
            get;
            set;
        }


        [DataMember(Name="pageSize", Order=2)]
        public int PageSize
        {
            get;
            set;
        }

    }

}
