/*
 * Extends ScmChangeSet with a plannedFor array of strings.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmChangeSet2 : ScmChangeSet
    {

        [DataMember(Name="plannedFor", Order=1)]
#pragma warning disable 0108
        /* item id */ public string[] plannedFor
#pragma warning restore 0108
        {
            get;
            set;
        }

    }

}
