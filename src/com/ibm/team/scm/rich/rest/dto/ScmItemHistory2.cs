/*
 * Adds a next-page token string to ScmItemHistory, written after the inherited members when
 * serialized.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmItemHistory2 : ScmItemHistory
    {

        [DataMember(Name="nextPageToken", Order=1)]
        public string NextPageToken
        {
            get;
            set;
        }

    }

}
