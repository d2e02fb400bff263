/*
 * Item that links a contributor handle to a change-set handle; because it implements
 * IPendingHandle, it can be used wherever that interface is accepted, just as the empty
 * PendingHandle can.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class Pending : SimpleItem, IPendingHandle
    {

        [DataMember(Name="contributor", Order=1)]
        public IContributorHandle Contributor
        {
            get;
            set;
        }


        [DataMember(Name="changeSet", Order=2)]
        public IChangeSetHandle ChangeSet
        {
            get;
            set;
        }

    }

}
