using System.Runtime.Serialization;

namespace com.ibm.team.vs.@internal.service.dto
{
    /// <summary>
    /// A project or team area with its name, archived flag, its child team areas and its members.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class ProcessAreaDTO : RepoItemDTO
    {
        [DataMember(Name = "name", Order = 1)]
        public string Name { get; set; }

        [DataMember(Name = "archived", Order = 2)]
        public bool Archived { get; set; }

        [DataMember(Name = "children", Order = 3)]
        public ProcessAreaDTO[] Children { get; set; }

        [DataMember(Name = "members", Order = 4)]
        public ContributorDTO[] Members { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class ProjectAreaDTO : ProcessAreaDTO
    {
    }

    [DataContract(Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class TeamAreaDTO : ProcessAreaDTO
    {
    }
}
