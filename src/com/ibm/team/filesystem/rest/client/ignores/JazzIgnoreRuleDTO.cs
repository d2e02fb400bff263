using System.Runtime.Serialization;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.rest.client.ignores
{
    /// <summary>Daemon reply: an ignore rule read from a .jazzignore file (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.ignores")]
    public class JazzIgnoreRuleDTO : IgnoreRuleDTO
    {
        /// <summary>The file name pattern of the rule.</summary>
        [DataMember(Name = "pattern", Order = 1)]
        public string Pattern { get; set; }

        /// <summary>"project-global", "directory-recursive" or a local scope.</summary>
        [DataMember(Name = "scope", Order = 2)]
        public string Scope { get; set; }

        /// <summary>The directory (in the component) whose .jazzignore holds the rule.</summary>
        [DataMember(Name = "path", Order = 3)]
        public PathDTO Path { get; set; }
    }
}
