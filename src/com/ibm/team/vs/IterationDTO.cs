using System.Runtime.Serialization;

namespace com.ibm.team.vs.@internal.service.dto
{
    /// <summary>
    /// An iteration of a development line, with its child iterations.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class IterationDTO : RepoItemDTO
    {
        [DataMember(Name = "label", Order = 1)]
        public string Label { get; set; }

        [DataMember(Name = "iterations", Order = 2)]
        public IterationDTO[] Iterations { get; set; }
    }
}
