/*
 * Per-component compile counts for one build result: a name plus error, warning and class counts,
 * with the result referenced by handle.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;

namespace com.ibm.team.build.rest
{
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class CompileComponentDTO : Virtual
    {

        [DataMember(Name = "name", Order = 1)]
        public string Name { get; set; }

        
        /// <summary>
        /// The counts are plain ints, and zero is both a real count and the value left when the key
        /// is missing on deserialization.
        /// </summary>
        [DataMember(Name = "errorCount", Order = 2)]
        public int ErrorCount { get; set; }

        
        [DataMember(Name = "warningCount", Order = 3)]
        public int WarningCount { get; set; }

        
        [DataMember(Name = "classCount", Order = 4)]
        public int ClassCount { get; set; }

        
        [DataMember(Name = "buildResult", Order = 5)]
        public IBuildResultHandle BuildResult { get; set; }
    }
}
