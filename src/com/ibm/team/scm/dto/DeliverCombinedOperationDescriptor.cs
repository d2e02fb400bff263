/*
 * Extends the workspace operation descriptor with arrays of baseline handles and change set
 * handles. The inherited members serialize before baselines and changeSets.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class DeliverCombinedOperationDescriptor : WorkspaceOperationDescriptor
    {
        [DataMember(Name = "baselines", Order = 1)]
        public IBaselineHandle[] Baselines { get; set; }

        [DataMember(Name = "changeSets", Order = 2)]
        public IChangeSetHandle[] ChangeSets { get; set; }
    }
}
