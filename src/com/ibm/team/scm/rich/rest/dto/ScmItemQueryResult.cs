/*
 * One page of query results plus the descriptor for the next page; Items is an object array, so
 * this class does not fix its element types.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmItemQueryResult : Value
    {

        [DataMember(Name="items", Order=1)]
        public object[] Items
        {
            get;
            set;
        }


        [DataMember(Name="nextPage", Order=2)]
        public ScmItemQueryPageDescriptor NextPage
        {
            get;
            set;
        }

    }

}
