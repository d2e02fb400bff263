/*
 * Reports a change set together with the workspaces and snapshots it was found in, plus its port
 * data.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class EquivalentChangeSetResult : Value
    {
        [DataMember(Name = "changeSet", Order = 1)]
        public ChangeSet ChangeSet { get; set; }
        [DataMember(Name = "foundInWorkspaces", Order = 2)]
        public Workspace[] FoundInWorkspaces { get; set; }
        /// <summary>
        /// The property is named for snapshots, but its elements are BaselineSet values.
        /// </summary>
        [DataMember(Name = "foundInSnapshots", Order = 3)]
        public BaselineSet[] FoundInSnapshots { get; set; }
        [DataMember(Name = "portData", Order = 4)]
        public PortData PortData { get; set; }
    }
}
