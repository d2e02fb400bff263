/*
 * Lists change sets for one component and carries both the component and its name. The name is a
 * separate member and is not derived from Component.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class GapFillingChangeSetsReport : Value
    {
        [DataMember(Name = "componentName", Order = 1)]
        public string ComponentName { get; set; }
        [DataMember(Name = "changeSets", Order = 2)]
        public ChangeSet[] ChangeSets { get; set; }
        [DataMember(Name = "component", Order = 3)]
        public Component Component { get; set; }
    }
}
