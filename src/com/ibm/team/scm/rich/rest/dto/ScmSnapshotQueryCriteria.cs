/*
 * Query criteria variant that adds a name filter, a list of owner handles and custom attribute
 * filters; these serialize after any members the base criteria class declares.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmSnapshotQueryCriteria : ScmQueryCriteria
    {
        [DataMember(Name = "nameFilter", Order = 1)]
        public ScmNameFilter NameFilter { get; set; }
        [DataMember(Name = "ownerFilters", Order = 2)]
        public ScmHandle[] OwnerFilters { get; set; }
        [DataMember(Name = "customAttributeFilters", Order = 3)]
        public ScmCustomAttributeFilter[] CustomAttributeFilters { get; set; }

        public ScmSnapshotQueryCriteria()
            : base()
        {
        }
    }
}
