using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// Who may read an item: the scope, and the item the scope defers to (a process area or access group), if any.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class ReadScopeDTO : Value
    {
        [DataMember(Name = "readScope", Order = 1)]
        public string ReadScope { get; set; }

        [DataMember(Name = "defersTo", Order = 2)]
        public com.ibm.team.repository.IAuditableHandle DefersTo { get; set; }
    }
}
