/*
 * Wraps the load rules that the daemon generates for a sandbox, with one SandboxLoadRuleDTO per
 * rule.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.load
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
    public class SandboxLoadRulesResultDTO : Value
    {
        /// <summary>
        /// This stays null when "loadRules" is absent from the reply.
        /// </summary>
        [DataMember(Name = "loadRules", Order = 1)]
        public SandboxLoadRuleDTO[] LoadRules { get; set; }
    }
}
