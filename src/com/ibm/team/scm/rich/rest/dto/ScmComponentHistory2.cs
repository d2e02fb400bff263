/*
 * Adds a next-page token string to ScmComponentHistory, serialized after the members inherited
 * from it.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmComponentHistory2 : ScmComponentHistory
    {

        [DataMember(Name="nextPageToken", Order=1)]
        public string NextPageToken
        {
            get;
            set;
        }

    }

}
