/*
 * Describes one compile contribution: its handle, component name, label, error, warning and
 * package counts, and two flags telling whether error or warning detail exists.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;

namespace com.ibm.team.build.rest
{
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class CompileContributionDTO : Virtual
    {

        [DataMember(Name = "compileContribution", Order = 1)]
        public ICompileContributionHandle CompileContribution { get; set; }

        
        [DataMember(Name = "componentName", Order = 2)]
        public string ComponentName { get; set; }

        
        [DataMember(Name = "label", Order = 3)]
        public string Label { get; set; }

        
        [DataMember(Name = "errorCount", Order = 4)]
        public int ErrorCount { get; set; }

        
        [DataMember(Name = "warningCount", Order = 5)]
        public int WarningCount { get; set; }

        
        [DataMember(Name = "packageCount", Order = 6)]
        public int PackageCount { get; set; }

        
        /// <summary>
        /// HasErrorData and HasWarningData are set apart from the counts, so a nonzero ErrorCount
        /// does not by itself make HasErrorData true here.
        /// </summary>
        [DataMember(Name = "hasErrorData", Order = 7)]
        public bool HasErrorData { get; set; }

        
        [DataMember(Name = "hasWarningData", Order = 8)]
        public bool HasWarningData { get; set; }
    }
}
