/*
 * Per-component JUnit counts for one build result: a name with error, failure and test counts,
 * laid out like CompileComponentDTO but with failures and tests in place of warnings and classes.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;

namespace com.ibm.team.build.rest
{
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class JUnitComponentDTO : Virtual
    {

        [DataMember(Name = "name", Order = 1)]
        public string Name { get; set; }

        
        [DataMember(Name = "errorCount", Order = 2)]
        public int ErrorCount { get; set; }

        
        [DataMember(Name = "failureCount", Order = 3)]
        public int FailureCount { get; set; }

        
        [DataMember(Name = "testCount", Order = 4)]
        public int TestCount { get; set; }

        
        [DataMember(Name = "buildResult", Order = 5)]
        public IBuildResultHandle BuildResult { get; set; }
    }
}
