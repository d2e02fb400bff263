/*
 * Data contract wrapping an array of snapshots under snapshots; the array is null when that member
 * is absent.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmSnapshotList : Value
    {
        [DataMember(Name = "snapshots", Order = 1)]
        public ScmSnapshot[] Snapshots { get; set; }

        public ScmSnapshotList()
            : base()
        {
        }
    }
}
