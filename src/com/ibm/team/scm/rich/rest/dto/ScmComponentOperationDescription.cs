/*
 * Describes one operation on a component: the operation name string, the component with its
 * baseline and backup baseline, the change sets added and removed, the removed baselines, and the
 * source workspace it came from. Baselines are embedded ScmBaseline objects and change sets are
 * ScmWorkspaceHistoryChangeSet entries.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmComponentOperationDescription : Value
    {

        [DataMember(Name="addedChangeSets", Order=1)]
        public ScmWorkspaceHistoryChangeSet[] AddedChangeSets
        {
            get;
            set;
        }


        [DataMember(Name="backupBaseline", Order=2)]
        public ScmBaseline BackupBaseline
        {
            get;
            set;
        }


        [DataMember(Name="baseline", Order=3)]
        public ScmBaseline Baseline
        {
            get;
            set;
        }


        [DataMember(Name="component", Order=4)]
        public ScmComponent Component
        {
            get;
            set;
        }


        /// <summary>
        /// Plain string; this type does not restrict it to a fixed set of operation names.
        /// </summary>
        [DataMember(Name="operation", Order=5)]
        public string Operation
        {
            get;
            set;
        }


        [DataMember(Name="removedBaselines", Order=6)]
        public ScmBaseline[] RemovedBaselines
        {
            get;
            set;
        }


        [DataMember(Name="removedChangeSets", Order=7)]
        public ScmWorkspaceHistoryChangeSet[] RemovedChangeSets
        {
            get;
            set;
        }


        /// <summary>
        /// Item id as a string; SourceIsStream and SourceName describe the same source, and nothing
        /// here keeps the three consistent.
        /// </summary>
        [DataMember(Name="sourceWorkspaceItemId", Order=8)]
        public string SourceWorkspaceItemId
        {
            get;
            set;
        }


        [DataMember(Name="sourceIsStream", Order=9)]
        public bool SourceIsStream
        {
            get;
            set;
        }


        [DataMember(Name="sourceName", Order=10)]
        /* workspace name */ public string SourceName
        {
            get;
            set;
        }


        [DataMember(Name="basisChanged", Order=11)]
        public bool BasisChanged
        {
            get;
            set;
        }


        /// <summary>
        /// Holds JSON text as an opaque string, so its inner structure is not checked or parsed by
        /// this type.
        /// </summary>
        [DataMember(Name="additionalDetailsJSON", Order=12)]
        public string AdditionalDetailsJSON
        {
            get;
            set;
        }

    }

}
