/*
 * Item linking a contributor handle to a change-set handle, the same two fields as Pending, but it
 * implements ISuspendedHandle instead of IPendingHandle.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class Suspended : SimpleItem, ISuspendedHandle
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
