/*
 * Summarizes a build that is still running: its full definition, a handle to its result, its
 * label, the label of the activity now under way and its status string. The definition is embedded
 * whole, while the result is only a handle.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;

namespace com.ibm.team.build.rest
{
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class InProgressBuildDTO : Virtual
    {

        [DataMember(Name = "buildDefinition", Order = 1)]
        public BuildDefinition BuildDefinition { get; set; }

        
        [DataMember(Name = "buildResult", Order = 2)]
        public IBuildResultHandle BuildResult { get; set; }

        
        [DataMember(Name = "label", Order = 3)]
        public string Label { get; set; }

        
        [DataMember(Name = "currentBuildActivityLabel", Order = 4)]
        public string CurrentBuildActivityLabel { get; set; }

        
        [DataMember(Name = "buildStatus", Order = 5)]
        public string BuildStatus { get; set; }
    }
}
