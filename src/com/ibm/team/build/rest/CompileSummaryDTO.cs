/*
 * Build-wide compile summary with the same error, warning and class counts as CompileComponentDTO,
 * but with a componentCount where that type has a name. Both types point at the build result by
 * handle and put it last, at Order 5.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;

namespace com.ibm.team.build.rest
{
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class CompileSummaryDTO : Virtual
    {

        [DataMember(Name = "componentCount", Order = 1)]
        public int ComponentCount { get; set; }

        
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
