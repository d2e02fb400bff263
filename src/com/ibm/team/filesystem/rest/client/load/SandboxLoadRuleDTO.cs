using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.load
{
    /// <summary>Daemon reply: one load rule generated for a sandbox (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
    public class SandboxLoadRuleDTO : Value
    {
        [DataMember(Name = "rule", Order = 1)]
        public string Rule { get; set; }
    }
}
