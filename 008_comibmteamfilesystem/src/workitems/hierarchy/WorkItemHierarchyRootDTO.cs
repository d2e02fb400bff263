using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.workitems.hierarchy
{
    /// <summary>Daemon reply: the work items and change sets asked about, as a hierarchy.</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.workitems.hierarchy")]
    public class WorkItemHierarchyRootDTO : Value
    {
    }
}
