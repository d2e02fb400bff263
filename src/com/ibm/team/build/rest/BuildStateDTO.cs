/*
 * Carries a build result handle with its state and status as plain strings, so the serializer
 * writes them without checking them against any set of allowed values.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;

namespace com.ibm.team.build.rest
{
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildStateDTO : Virtual
    {

        [DataMember(Name = "buildResult", Order = 1)]
        public IBuildResultHandle BuildResult { get; set; }

        
        [DataMember(Name = "buildState", Order = 2)]
        public string BuildState { get; set; }

        
        [DataMember(Name = "buildStatus", Order = 3)]
        public string BuildStatus { get; set; }
    }
}
