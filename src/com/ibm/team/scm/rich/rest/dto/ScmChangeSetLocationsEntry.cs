/*
 * Data contract listing, for one change set id, the workspace ids and snapshot ids tied to it;
 * Entry2 extends it, and Entry3 extends Entry2, each appending members.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmChangeSetLocationsEntry : Value
    {
        [DataMember(Name = "changeSetItemId", Order = 1)]
        public String ChangeSetItemId { get; set; }
        [DataMember(Name = "workspaceItemIds", Order = 2)]
        public String[] WorkspaceItemIds { get; set; }
        [DataMember(Name = "snapshotItemIds", Order = 3)]
        public String[] SnapshotItemIds { get; set; }

        public ScmChangeSetLocationsEntry()
            : base()
        {
        }
    }
}
