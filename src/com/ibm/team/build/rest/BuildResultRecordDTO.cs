/*
 * Data contract for one build result record, bundling the definition, engine, requestor, requests,
 * result, averages and progress of a build into one serializable object. Each property is a
 * DataMember whose Name sets the wire key and whose Order fixes the element sequence, from
 * buildDefinition at 1 to scheduledBuild at 13. Requestor and Abandoner share the repository
 * Contributor type, and ProjectArea is held as a handle interface rather than a full item.
 */
using com.ibm.team.repository;
using com.ibm.team.process;
using System.Runtime.Serialization;

namespace com.ibm.team.build.rest
{
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildResultRecordDTO : Virtual
    {

        [DataMember(Name = "buildDefinition", Order = 1)]
        public BuildDefinition BuildDefinition { get; set; }

        
        [DataMember(Name = "buildEngine", Order = 2)]
        public BuildEngine BuildEngine { get; set; }

        
        [DataMember(Name = "requestor", Order = 3)]
        public com.ibm.team.repository.Contributor Requestor { get; set; }

        
        [DataMember(Name = "buildRequests", Order = 4)]
        public BuildRequest[] BuildRequests { get; set; }

        
        [DataMember(Name = "buildResult", Order = 5)]
        public BuildResult BuildResult { get; set; }

        
        [DataMember(Name = "buildAverageData", Order = 6)]
        public BuildAverageData BuildAverageData { get; set; }

        
        [DataMember(Name = "buildCount", Order = 7)]
        public int BuildCount { get; set; }

        
        [DataMember(Name = "abandoner", Order = 8)]
        public com.ibm.team.repository.Contributor Abandoner { get; set; }

        
        /// <summary>
        /// PercentComplete is a plain int, and nothing here clamps it to the range 0 to 100.
        /// </summary>
        [DataMember(Name = "percentComplete", Order = 9)]
        public int PercentComplete { get; set; }

        
        [DataMember(Name = "currentBuildActivities", Order = 10)]
        public BuildActivity[] CurrentBuildActivities { get; set; }

        
        [DataMember(Name = "projectArea", Order = 11)]
        public com.ibm.team.process.IProjectAreaHandle ProjectArea { get; set; }

        
        /// <summary>
        /// LastModified is a long with no unit stated here, and the serializer writes the number as
        /// it is.
        /// </summary>
        [DataMember(Name = "lastModified", Order = 12)]
        public long LastModified { get; set; }

        
        [DataMember(Name = "scheduledBuild", Order = 13)]
        public bool ScheduledBuild { get; set; }
    }
}
