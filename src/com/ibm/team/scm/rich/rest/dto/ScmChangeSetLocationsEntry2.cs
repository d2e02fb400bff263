/*
 * Extends the location entry with a port info member; base members serialize first, so the wire
 * order is changeSetItemId, workspaceItemIds, snapshotItemIds, portInfo.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmChangeSetLocationsEntry2 : ScmChangeSetLocationsEntry
    {
        [DataMember(Name = "portInfo", Order = 1)]
        public ScmPortInfo PortInfo { get; set; }

        public ScmChangeSetLocationsEntry2()
            : base()
        {
        }
    }
}
